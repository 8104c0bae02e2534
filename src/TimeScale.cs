/*
 * Concrete timeline scales for years, quarters, months, weeks, days and work days. The static
 * constructor of each one replaces the default Caption with a localized name. When no display
 * formats are set, each scale falls back to its own built-in formats and hands the cell-range
 * calculation for a date to TimeScaleImplementor. The week and work-day scales read settings from
 * the scheduler of the owning view, and fall back to culture or dependency-property defaults when
 * there is no owner.
 */
using System;
using System.Collections.Generic;
using Dependency = DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Common;
namespace DevExpress.Xpf.Scheduling {
	public class TimeScaleYear : TimeScaleBase {
		/// <summary>
		/// Overriding the Caption default means a scale without an explicit caption shows the
		/// localized name.
		/// </summary>
		static TimeScaleYear() {
			Dependency.DependencyPropertyRegistrator<TimeScaleYear>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleYear));
		}
		/// <summary>
		/// Formats set on the scale win; the built-in year formats are used only when the base
		/// returns null.
		/// </summary>
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.TimelineYear; } }
		protected override DevExpress.Mvvm.DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			return TimeScaleImplementor.Year_GetTimeRange(date, out visible);
		}
	}
	public class TimeScaleQuarter : TimeScaleBase {
		static TimeScaleQuarter() {
			Dependency.DependencyPropertyRegistrator<TimeScaleQuarter>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleQuarter));
		}
		/// <summary>
		/// The fallback quarter formats are built from a localized pattern string.
		/// </summary>
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? 
					FormatHelper.GetTimelineQuarterFormats(SchedulerLocalizer.GetString(SchedulerStringId.DisplayFormat_TimeScaleQuarter)); } }
		protected override DevExpress.Mvvm.DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			return TimeScaleImplementor.Quarter_GetTimeRange(date, out visible);
		}
		/// <summary>
		/// The only scale here that builds its own display texts, by passing the range and the
		/// resolved formats to the implementor.
		/// </summary>
		protected override IEnumerable<string> GetDisplayTexts(DevExpress.Mvvm.DateTimeRange timeRange) {
			return TimeScaleImplementor.Quarter_GetDisplayTexts(timeRange, ActualDisplayFormats);
		}
	}
	public class TimeScaleMonth : TimeScaleBase {
		static TimeScaleMonth() {
			Dependency.DependencyPropertyRegistrator<TimeScaleMonth>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleMonth));
		}
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineMonthFormats(); } }
		protected override DevExpress.Mvvm.DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			return TimeScaleImplementor.Month_GetTimeRange(date, out visible);
		}
	}
	public class TimeScaleWeek : TimeScaleBase {
		static TimeScaleWeek() {
			Dependency.DependencyPropertyRegistrator<TimeScaleWeek>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleWeek));
		}
		/// <summary>
		/// Assumes the owner is a ViewBase, and returns null when the scale has no owner.
		/// </summary>
		SchedulerControl Scheduler {
			get {
				if (Owner != null)
					return ((ViewBase)Owner).Scheduler;
				return null;
			}
		}
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineWeekFormats(); } }
		protected override DevExpress.Mvvm.DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			// Weeks start on the scheduler's FirstDayOfWeek, or on the current UI culture's first
			// day when no scheduler is reachable.
			DayOfWeek firstDayOfWeek = Scheduler == null ? System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek : Scheduler.FirstDayOfWeek;
			return TimeScaleImplementor.Week_GetTimeRange(date, out visible, firstDayOfWeek);
		}
	}
	public class TimeScaleDay : TimeScaleBase {
		static TimeScaleDay() {
			Dependency.DependencyPropertyRegistrator<TimeScaleDay>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleDay));
		}
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineDayFormats(); } }
		protected override DevExpress.Mvvm.DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			return TimeScaleImplementor.Day_GetTimeRange(date, out visible);
		}
	}
	public class TimeScaleWorkDay : TimeScaleBase {
		static TimeScaleWorkDay() {
			Dependency.DependencyPropertyRegistrator<TimeScaleWorkDay>.New()
				.OverrideMetadata(CaptionProperty, SchedulerLocalizer.GetString(SchedulerStringId.Caption_TimeScaleWorkDay));
		}
		/// <summary>
		/// Uses the same fallback formats as TimeScaleDay.
		/// </summary>
		protected override IEnumerable<string> ActualDisplayFormats { get { return base.ActualDisplayFormats ?? FormatHelper.GetTimelineDayFormats(); } }
		protected override DevExpress.Mvvm.DateTimeRange GetTimeRange(DateTime date, out bool visible) {
			// IsWorkDay is passed as a predicate, so the work-day set is read each time the
			// implementor checks a day.
			return TimeScaleImplementor.WorkDay_GetTimeRange(date, out visible, IsWorkDay);
		}
		SchedulerControl Scheduler {
			get {
				if (Owner != null)
					return ((ViewBase)Owner).Scheduler;
				return null;
			}
		}
		/// <summary>
		/// Without a scheduler, the default value of the WorkDays dependency property is used.
		/// </summary>
		DevExpress.XtraScheduler.WeekDays GetWorkDays() {
			if (Scheduler == null)
				return (DevExpress.XtraScheduler.WeekDays)SchedulerControl.WorkDaysProperty.DefaultMetadata.DefaultValue;
			return Scheduler.WorkDays;
		}
		/// <summary>
		/// Converts the day into its WeekDays flag and tests it against the work-day mask. With a
		/// Monday-to-Friday mask, Saturday returns false.
		/// </summary>
		bool IsWorkDay(DayOfWeek day) {
			DevExpress.XtraScheduler.WeekDays workDays = GetWorkDays();
			DevExpress.XtraScheduler.WeekDays dayOfWeek = DevExpress.XtraScheduler.Native.DateTimeHelper.ToWeekDays(day);
			return workDays.HasFlag(dayOfWeek);
		}
	}
}
