/*
 * Defines two timeline scales that cut time into one-hour ranges through
 * TimeScaleImplementor.Fixed_GetTimeRange; each sets a localized caption as its default in its
 * static constructor and falls back to minute display formats when none are set. The work-hour
 * scale keeps the same range but marks it visible only when its start falls on a work day and
 * within the scheduler's work time, taking the dependency-property defaults when the scale has no
 * owner.
 */
using System;
using System.Collections.Generic;
using Dependency = DevExpress.Mvvm.UI.Native;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A timeline scale of hours.
	/// </summary>
	public class TimeScaleHour : TimeScaleBase {
		static TimeScaleHour() {
			Dependency.DependencyPropertyRegistrator<TimeScaleHour>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleHour));
		}
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineMinuteFormats(); } }
		protected override DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			return TimeScaleImplementor.Fixed_GetTimeRange(date, out visible, TimeSpan.FromHours(1));
		}
	}
	/// <summary>
	/// A timeline scale of the hours of the scheduler's work time on its work days; the other
	/// hours are not shown.
	/// </summary>
	public class TimeScaleWorkHour : TimeScaleBase {
		static TimeScaleWorkHour() {
			Dependency.DependencyPropertyRegistrator<TimeScaleWorkHour>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleWorkHour));
		}
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineMinuteFormats(); } }
		protected override DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			DateTimeRange result = TimeScaleImplementor.Fixed_GetTimeRange(date, out visible, TimeSpan.FromHours(1));
			SchedulerControl scheduler = Owner == null ? null : ((ViewBase)Owner).Scheduler;
			WeekDays workDays = scheduler == null ? (WeekDays)SchedulerControl.WorkDaysProperty.DefaultMetadata.DefaultValue : scheduler.WorkDays;
			TimeSpanRange workTime = scheduler == null ? (TimeSpanRange)SchedulerControl.WorkTimeProperty.DefaultMetadata.DefaultValue : scheduler.WorkTime;
			TimeSpan time = result.Start.TimeOfDay;
			// Work time is half-open: with work time 9:00–17:00, the 16:00 range shows and the
			// 17:00 range does not; the day checked is that of the range start.
			visible = DaysHelper.IsWorkDay(result.Start.DayOfWeek, workDays) && time >= workTime.Start && time < workTime.End;
			return result;
		}
	}
}
