/*
 * Forms the base of the scheduler's time scales. A subclass supplies the date range a date falls
 * into, and this class turns that range into header texts using its display formats or, lacking
 * those, its caption. IsEnabled and ShowHeaders changes are passed on through private events that
 * are reachable only via the explicit ITimeScale members. Those members also forward range and
 * text requests to the overridable protected methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	public abstract class TimeScaleBase : SchedulerFrameworkComponent, ITimeScale {
		public static readonly DependencyProperty CaptionProperty;
		public static readonly DependencyProperty DescriptionProperty;
		public static readonly DependencyProperty ShowHeadersProperty;
		public static readonly DependencyProperty DisplayFormatProperty;
		public static readonly DependencyProperty DisplayFormatsProperty;
		[EditorBrowsable(EditorBrowsableState.Always)]
		public static readonly DependencyProperty IsEnabledProperty;
		static TimeScaleBase() {
			// IsEnabled and ShowHeaders default to true and get change callbacks. Caption,
			// Description, DisplayFormat and DisplayFormats default to null and notify no one.
			var dProps = DependencyPropertyRegistrator<TimeScaleBase>.New()
			.Register(x => x.IsEnabled, out IsEnabledProperty, true, (x, oldValue, newValue) => x.OnIsEnabledChanged(oldValue, newValue));
			dProps.Register(x => x.Caption, out CaptionProperty, null);
			dProps.Register(x => x.Description, out DescriptionProperty, null);
			dProps.Register(x => x.ShowHeaders, out ShowHeadersProperty, true, (x, oldValue, newValue) => x.OnShowHeadersChanged(oldValue, newValue));
			dProps.Register(x => x.DisplayFormat, out DisplayFormatProperty, null);
			dProps.Register(x => x.DisplayFormats, out DisplayFormatsProperty, null);
		}

		public string Caption {
			get { return (string)GetValue(CaptionProperty); }
			set { SetValue(CaptionProperty, value); }
		}
		public string Description {
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}
		public bool ShowHeaders {
			get { return (bool)GetValue(ShowHeadersProperty); }
			set { SetValue(ShowHeadersProperty, value); }
		}
		public string DisplayFormat {
			get { return (string)GetValue(DisplayFormatProperty); }
			set { SetValue(DisplayFormatProperty, value); }
		}
		public IEnumerable<string> DisplayFormats {
			get { return (IEnumerable<string>)GetValue(DisplayFormatsProperty); }
			set { SetValue(DisplayFormatsProperty, value); }
		}

		/// <summary>
		/// Subscribed only through ITimeScale.IsEnabledChanged and ShowHeadersChanged below. While
		/// a field is null there are no subscribers and raising is skipped.
		/// </summary>
		private event ValueChangedEventHandler<bool> isEnabledChanged;
		private event ValueChangedEventHandler<bool> showHeadersChanged;

		protected TimeScaleBase() {
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool IsEnabled {
			get { return (bool)GetValue(IsEnabledProperty); }
			set { SetValue(IsEnabledProperty, value); }
		}
		/// <summary>
		/// DisplayFormats wins when set. Otherwise a lone DisplayFormat is wrapped in a one-item
		/// array, and with neither the result is null.
		/// </summary>
		protected virtual IEnumerable<string> ActualDisplayFormats {
			get { return DisplayFormats ?? (DisplayFormat == null ? null : new string[] { DisplayFormat }); }
		}

		/// <summary>
		/// Subclasses return the range for date and set visible for it.
		/// </summary>
		protected abstract DateTimeRange GetTimeRange(DateTime date, out bool visible);

		/// <summary>
		/// Each format gets the start as {0} and the end less one tick as {1}, so with
		/// "{0:HH:mm}-{1:HH:mm}" a 10:00–10:15 range reads "10:00-10:14". With no formats, the
		/// single text is Caption, which may be null.
		/// </summary>
		protected virtual IEnumerable<string> GetDisplayTexts(DateTimeRange timeRange) {
			return ActualDisplayFormats == null ? new[] { Caption } : ActualDisplayFormats.Select(x => string.Format(x, timeRange.Start, timeRange.End.AddTicks(-1)));
		}
		void OnIsEnabledChanged(bool oldValue, bool newValue) {
			if(isEnabledChanged != null)
				isEnabledChanged(this, new ValueChangedEventArgs<bool>(oldValue, newValue));
		}
		void OnShowHeadersChanged(bool oldValue, bool newValue) {
			if(showHeadersChanged != null)
				showHeadersChanged(this, new ValueChangedEventArgs<bool>(oldValue, newValue));
		}
		bool ITimeScale.IsEnabled { get { return IsEnabled; } }
		event ValueChangedEventHandler<bool> ITimeScale.IsEnabledChanged { add { isEnabledChanged += value; } remove { isEnabledChanged -= value; } }
		event ValueChangedEventHandler<bool> ITimeScale.ShowHeadersChanged { add { showHeadersChanged += value; } remove { showHeadersChanged -= value; } }
		/// <summary>
		/// These explicit members forward to the protected methods, so a subclass override also
		/// serves callers that hold the scale as ITimeScale.
		/// </summary>
		DateTimeRange ITimeScale.GetTimeRange(DateTime date, out bool visible) {
			return GetTimeRange(date, out visible);
		}
		IEnumerable<string> ITimeScale.GetDisplayTexts(DateTimeRange timeRange) {
			return GetDisplayTexts(timeRange);
		}
	}
}
