/*
 * Defines a time scale whose cells have the fixed length given by Scale, fifteen minutes by
 * default. It delegates the range for a date to TimeScaleImplementor and keeps the caption in step
 * with Scale until a caption is set explicitly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	public class FixedTimeScale : TimeScaleBase {
		public static readonly DependencyProperty ScaleProperty;
		static FixedTimeScale() {
			// The inherited caption default is replaced with the caption for fifteen minutes, so a
			// new scale's caption matches its default Scale.
			DependencyPropertyRegistrator<FixedTimeScale>.New()
				.Register(x => x.Scale, out ScaleProperty, TimeSpan.FromMinutes(15), x => x.OnScaleChanged())
				.OverrideMetadata(CaptionProperty, GetCaption(TimeSpan.FromMinutes(15)));
		}

		public TimeSpan Scale {
			get { return (TimeSpan)GetValue(ScaleProperty); }
			set { SetValue(ScaleProperty, value); }
		}

		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineMinuteFormats(); } }
		public FixedTimeScale() {
		}
		public FixedTimeScale(TimeSpan scale) : this() {
			Scale = scale;
		}
		protected override DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			return TimeScaleImplementor.Fixed_GetTimeRange(date, out visible, Scale);
		}
		void OnScaleChanged() {
			// The caption follows Scale only while it is null, empty or still the default value.
			// A caption set by the user stays.
			if(string.IsNullOrEmpty(Caption) || DependencyPropertyHelper.GetValueSource(this, CaptionProperty).BaseValueSource == BaseValueSource.Default)
				SetCurrentValue(CaptionProperty, GetCaption(Scale));
		}
		static string GetCaption(TimeSpan scale) {
			// TotalMinutes fills the localized pattern, so a 30-minute Scale passes 30 and a
			// 450-second Scale passes 7.5.
			return string.Format(SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleMinutes), scale.TotalMinutes);
		}
	}
}
