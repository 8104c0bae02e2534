/*
 * Turns days picked in a date navigator, or a time shift, into new visible intervals and a new
 * selection for the scheduler's active view. ChangeViewAndUpdateIntervals dispatches on the active
 * view type. Its per-view overloads may set ActiveViewIndex to a week, month or day view that fits
 * the picked days better, then call that view's UpdateIntervals. Most UpdateIntervals overloads
 * build intervals from the first picked day, adapt the current selection with
 * CreateValidSelectedInterval, coerce it into LimitInterval when one is set, and push the result
 * to the view. ShiftIntervals moves the current visible intervals, coerces the new start, and
 * reapplies them only when the effective shift is non-zero. Two format providers at the end render
 * a DateTimeRange as text.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace DevExpress.Xpf.Scheduling.Internal {
	internal static class DateNavigatorOperationsHelper {
		/// <summary>
		/// Returns without any change for a null scheduler, null or empty days, or an active view
		/// with no Scheduler. View types missing from the switch are ignored. Agenda never switches
		/// to another view; it only receives the days.
		/// </summary>
		internal static void ChangeViewAndUpdateIntervals(SchedulerControl scheduler, IEnumerable<DateTime> days) {
			if (scheduler == null || days == null || days.Count() == 0)
				return;
			ViewBase view = scheduler.ActiveView;
			if (view == null || view.Scheduler == null)
				return;
			switch (view.Type)
			{
			case ViewType.WorkWeekView:
				ChangeViewAndUpdateIntervals((WorkWeekView)view, days);
				break;
			case ViewType.WeekView:
				ChangeViewAndUpdateIntervals((WeekView)view, days);
				break;
			case ViewType.MonthView:
				ChangeViewAndUpdateIntervals((MonthView)view, days);
				break;
			case ViewType.TimelineView:
				ChangeViewAndUpdateIntervals((TimelineView)view, days);
				break;
			case ViewType.DayView:
				ChangeViewAndUpdateIntervals((DayView)view, days);
				break;
			case ViewType.AgendaView:
				UpdateIntervals((AgendaView)view, days);
				break;
			}
		}
		/// <summary>
		/// A zero shift returns at once, so callers can pass a computed span without checking it
		/// first.
		/// </summary>
		internal static void ShiftIntervals(SchedulerControl scheduler, TimeSpan shift) {
			if (scheduler == null || shift == TimeSpan.Zero)
				return;
			ViewBase view = scheduler.ActiveView;
			if (view == null || view.Scheduler == null)
				return;
			switch (view.Type)
			{
			case ViewType.WorkWeekView:
				ShiftIntervals((WorkWeekView)view, shift);
				break;
			case ViewType.WeekView:
				ShiftIntervals((WeekView)view, shift);
				break;
			case ViewType.MonthView:
				ShiftIntervals((MonthView)view, shift);
				break;
			case ViewType.TimelineView:
				ShiftIntervals((TimelineView)view, shift);
				break;
			case ViewType.DayView:
				ShiftIntervals((DayView)view, shift);
				break;
			case ViewType.AgendaView:
				ShiftIntervals((AgendaView)view, shift);
				break;
			}
		}
		/// <summary>
		/// Day and timeline views measure the shift from scheduler.Start, not from the start of the
		/// visible intervals. If coercion against the limit interval pulls the start back to
		/// oldStart, realShift is zero and nothing is updated. For example, a +1 day shift at the
		/// last allowed day becomes a no-op.
		/// </summary>
		static void ShiftIntervals(DayView view, TimeSpan shift) {
			SchedulerControl scheduler = view.Scheduler;
			TimeIntervalCollection oldVisibleIntervals = scheduler.InnerVisibleIntervals;
			DateTime oldStart = scheduler.Start;
			DateTime start = UpdateDateTime(oldStart, shift);
			if (view.HasLimitInterval)
				start = new DayLimitIntervalCalculator(view).CoerceStart(start);
			TimeSpan realShift = start - oldStart;
			if (realShift != TimeSpan.Zero)
				UpdateIntervals(view, CreateShiftedDays(oldVisibleIntervals, realShift));
		}
		/// <summary>
		/// Picked days that form whole weeks move the scheduler to WeekView when they are exactly 7
		/// days starting on FirstDayOfWeek and such a view exists. Otherwise they move it to
		/// MonthView when one exists. In every other case the day view shows the days itself.
		/// ActiveViewIndex is set before the cast, because the cast reads scheduler.ActiveView back
		/// as the new view.
		/// </summary>
		static void ChangeViewAndUpdateIntervals(DayView view, IEnumerable<DateTime> days) {
			SchedulerControl scheduler = view.Scheduler;
			if (DaysHelper.IsWholeWeekDays(days, scheduler.FirstDayOfWeek)) {
				int viewIndex;
				if (days.Count() == 7 && days.First().DayOfWeek == scheduler.FirstDayOfWeek) {
					viewIndex = scheduler.Views.FindIndex(v => v is WeekView);
					if (viewIndex != -1) {
						scheduler.ActiveViewIndex = viewIndex;
						UpdateIntervals((WeekView)scheduler.ActiveView, days);
						return;
					}
				}
				viewIndex = scheduler.Views.FindIndex(v => v is MonthView);
				if (viewIndex != -1) {
					scheduler.ActiveViewIndex = viewIndex;
					UpdateIntervals((MonthView)scheduler.ActiveView, days);
					return;
				}
			}
			UpdateIntervals(view, days);
		}
		static void UpdateIntervals(DayView view, IEnumerable<DateTime> days) {
			bool hasLimitInterval = view.HasLimitInterval;
			// When the days fail the limit check, nothing is applied. Any view switch a caller has
			// already made stays in effect.
			if (hasLimitInterval && !LimitIntervalHelper.CheckValidDaysByStartDay(view.Scheduler.LimitInterval, days))
				return;
			SchedulerControl scheduler = view.Scheduler;
			ITimeScale scale = view.GetBaseTimeScale();
			// The selection is fitted to the span from the first to the last picked day. A new
			// selection is one base-scale step long.
			DateTimeRange interval = CreateValidSelectedInterval(scheduler.SelectedInterval, scale.GetDuration(), days.First(), days.Last());
			if (hasLimitInterval)
				interval = LimitIntervalHelper.CoerceDaysSelectedInterval(scale, view.Scheduler.LimitInterval, interval, scheduler.SelectedInterval);
			VisibleIntervalsHelper.Update(view, days, interval);
			// Update stores days and selection first; refreshing from Scheduler.Start afterwards
			// makes the view read the new values.
			view.UpdateVisibleIntervals(view.Scheduler.Start);
		}
		/// <summary>
		/// Week-based views start from the first visible interval. The real shift comes from
		/// DaysHelper.CreateWeekOffset with FirstDayOfWeek, not from plain subtraction of the two
		/// starts.
		/// </summary>
		static void ShiftIntervals(WorkWeekView view, TimeSpan shift) {
			SchedulerControl scheduler = view.Scheduler;
			TimeIntervalCollection oldVisibleIntervals = scheduler.InnerVisibleIntervals;
			DateTime oldStart = oldVisibleIntervals.Start;
			DateTime start = UpdateDateTime(oldStart, shift);
			DayOfWeek firstDayOfWeek = scheduler.FirstDayOfWeek;
			if (view.HasLimitInterval)
				start = new WorkWeekLimitIntervalCalculator(view).CoerceStart(start);
			TimeSpan realShift = DaysHelper.CreateWeekOffset(start, oldStart, firstDayOfWeek);
			if (realShift != TimeSpan.Zero)
				UpdateIntervals(view, CreateShiftedDays(oldVisibleIntervals, realShift));
		}
		/// <summary>
		/// A single day keeps the work week view. Otherwise the order of preference is WeekView for
		/// a 7-day week starting on FirstDayOfWeek, then MonthView for other whole weeks, then
		/// DayView, and finally this view.
		/// </summary>
		static void ChangeViewAndUpdateIntervals(WorkWeekView view, IEnumerable<DateTime> days) {
			int daysCount = days.Count();
			if (daysCount == 1) {
				UpdateIntervals(view, days);
				return;
			}
			SchedulerControl scheduler = view.Scheduler;
			int viewIndex;
			if (DaysHelper.IsWholeWeekDays(days, scheduler.FirstDayOfWeek)) {
				if (daysCount == 7 && days.First().DayOfWeek == scheduler.FirstDayOfWeek) {
					viewIndex = scheduler.Views.FindIndex(v => v is WeekView);
					if (viewIndex != -1) {
						scheduler.ActiveViewIndex = viewIndex;
						UpdateIntervals((WeekView)scheduler.ActiveView, days);
						return;
					}
				}
				viewIndex = scheduler.Views.FindIndex(v => v is MonthView);
				if (viewIndex != -1) {
					scheduler.ActiveViewIndex = viewIndex;
					UpdateIntervals((MonthView)scheduler.ActiveView, days);
					return;
				}
			}
			viewIndex = scheduler.Views.FindIndex(v => v is DayView);
			if (viewIndex != -1) {
				scheduler.ActiveViewIndex = viewIndex;
				UpdateIntervals((DayView)scheduler.ActiveView, days);
				return;
			}
			UpdateIntervals(view, days);
		}
		static void UpdateIntervals(WorkWeekView view, IEnumerable<DateTime> days) {
			bool hasLimitInterval = view.HasLimitInterval;
			SchedulerControl scheduler = view.Scheduler;
			if (hasLimitInterval && !LimitIntervalHelper.CheckValidDaysByStartDay(scheduler.LimitInterval, days))
				return;
			// Only days.First() shapes the visible range. The other picked days matter only for
			// choosing the view and for the limit check.
			DayIntervalCollection intervals = VisibleIntervalsHelper.CreateWorkWeekIntervals(days.First(), scheduler.FirstDayOfWeek, scheduler.WorkDays);
			DateTime start = intervals.Start;
			ITimeScale timeScale = view.GetBaseTimeScale();
			DateTimeRange interval = CreateValidSelectedInterval(scheduler.SelectedInterval, view.GetBaseTimeScale().GetDuration(), start, intervals.End);
			// Work-week coercion also receives WorkDays and FirstDayOfWeek, so the selection is
			// checked against work days rather than all calendar days.
			if (hasLimitInterval)
				interval = LimitIntervalHelper.CoerceWorkWeekSelectedInterval(timeScale, scheduler.LimitInterval, 
					scheduler.WorkDays, 
					scheduler.FirstDayOfWeek, 
					interval, scheduler.SelectedInterval);
			VisibleIntervalsHelper.Update(view, start, interval);
			view.UpdateVisibleIntervals(view.Scheduler.Start);
		}
		static void ShiftIntervals(WeekView view, TimeSpan shift) {
			SchedulerControl scheduler = view.Scheduler;
			TimeIntervalCollection oldVisibleIntervals = scheduler.InnerVisibleIntervals;
			DateTime oldStart = oldVisibleIntervals.Start;
			DateTime start = UpdateDateTime(oldStart, shift);
			DayOfWeek firstDayOfWeek = scheduler.FirstDayOfWeek;
			if (view.HasLimitInterval)
				start = new WeekLimitIntervalCalculator(view).CoerceStart(start);
			TimeSpan realShift = DaysHelper.CreateWeekOffset(start, oldStart, firstDayOfWeek);
			if (realShift != TimeSpan.Zero)
				UpdateIntervals(view, CreateShiftedDays(oldVisibleIntervals, realShift));
		}
		/// <summary>
		/// Unlike the other views, a 7-day week starting on FirstDayOfWeek simply stays here, with
		/// no view lookup. Other whole weeks go to MonthView, then DayView, and this view is the
		/// fallback.
		/// </summary>
		static void ChangeViewAndUpdateIntervals(WeekView view, IEnumerable<DateTime> days) {
			int daysCount = days.Count();
			if (daysCount == 1) {
				UpdateIntervals(view, days);
				return;
			}
			SchedulerControl scheduler = view.Scheduler;
			int viewIndex;
			if (DaysHelper.IsWholeWeekDays(days, scheduler.FirstDayOfWeek)) {
				if (daysCount == 7 && days.First().DayOfWeek == scheduler.FirstDayOfWeek) {
					UpdateIntervals(view, days);
					return;
				}
				viewIndex = scheduler.Views.FindIndex(v => v is MonthView);
				if (viewIndex != -1) {
					scheduler.ActiveViewIndex = viewIndex;
					UpdateIntervals((MonthView)scheduler.ActiveView, days);
					return;
				}
			}
			viewIndex = scheduler.Views.FindIndex(v => v is DayView);
			if (viewIndex != -1) {
				scheduler.ActiveViewIndex = viewIndex;
				UpdateIntervals((DayView)scheduler.ActiveView, days);
				return;
			}
			UpdateIntervals(view, days);
		}
		static void UpdateIntervals(WeekView view, IEnumerable<DateTime> days) {
			bool hasLimitInterval = view.HasLimitInterval;
			if (hasLimitInterval && !LimitIntervalHelper.CheckValidDaysByStartDay(view.Scheduler.LimitInterval, days))
				return;
			SchedulerControl scheduler = view.Scheduler;
			// The week is built from the first picked day and FirstDayOfWeek alone; the count of
			// picked days is not used.
			DayIntervalCollection intervals = VisibleIntervalsHelper.CreateWeekIntervals(days.First(), scheduler.FirstDayOfWeek);
			DateTime start = intervals.Start;
			ITimeScale scale = view.GetBaseTimeScale();
			DateTimeRange interval = CreateValidSelectedInterval(scheduler.SelectedInterval, scale.GetDuration(), start, intervals.End);
			if (hasLimitInterval)
				interval = LimitIntervalHelper.CoerceDaysSelectedInterval(scale, view.Scheduler.LimitInterval, interval, scheduler.SelectedInterval);
			VisibleIntervalsHelper.Update(view, start, interval);
			view.UpdateVisibleIntervals(view.Scheduler.Start);
		}
		static void ShiftIntervals(MonthView view, TimeSpan shift) {
			SchedulerControl scheduler = view.Scheduler;
			TimeIntervalCollection oldVisibleIntervals = scheduler.InnerVisibleIntervals;
			DateTime oldStart = oldVisibleIntervals.Start;
			DateTime start = UpdateDateTime(oldStart, shift);
			DayOfWeek firstDayOfWeek = scheduler.FirstDayOfWeek;
			// The month view decides whether to coerce by scheduler.IsCustomLimitInterval, while
			// its UpdateIntervals checks view.HasLimitInterval.
			if (scheduler.IsCustomLimitInterval)
				start = new MonthLimitIntervalCalculator(view).CoerceStart(start);
			TimeSpan realShift = DaysHelper.CreateWeekOffset(start, oldStart, firstDayOfWeek);
			if (realShift != TimeSpan.Zero)
				UpdateIntervals(view, CreateShiftedDays(oldVisibleIntervals, realShift));
		}
		static void UpdateIntervals(MonthView view, IEnumerable<DateTime> days) {
			bool hasLimitInterval = view.HasLimitInterval;
			if (hasLimitInterval && !LimitIntervalHelper.CheckValidDaysByStartDay(view.Scheduler.LimitInterval, days))
				return;
			SchedulerControl scheduler = view.Scheduler;
			// The number of picked days is passed along with the first day. The count of resulting
			// week intervals is later handed to Update.
			WeekIntervalCollection intervals = VisibleIntervalsHelper.CreateMonthIntervals(days.First(), days.Count(), scheduler.FirstDayOfWeek);
			DateTime start = intervals.Start;
			ITimeScale scale = view.GetBaseTimeScale();
			DateTimeRange interval = CreateValidSelectedInterval(scheduler.SelectedInterval, scale.GetDuration(), start, intervals.End);
			// Month coercion gets no previous selection, unlike the day, week and work-week
			// variants.
			if (hasLimitInterval)
				interval = LimitIntervalHelper.CoerceMonthSelectedInterval(scale, view.Scheduler.LimitInterval, interval);
			VisibleIntervalsHelper.Update(view, start, interval, intervals.Count);
			view.UpdateVisibleIntervals(view.Scheduler.Start);
		}
		/// <summary>
		/// There is no single-day shortcut here. Whole weeks stay in this view unless they are
		/// exactly a 7-day week starting on FirstDayOfWeek and a WeekView exists. Days that do not
		/// form whole weeks go to DayView when one exists.
		/// </summary>
		static void ChangeViewAndUpdateIntervals(MonthView view, IEnumerable<DateTime> days) {
			SchedulerControl scheduler = view.Scheduler;
			int viewIndex;
			if (DaysHelper.IsWholeWeekDays(days, scheduler.FirstDayOfWeek)) {
				if (days.Count() == 7 && days.First().DayOfWeek == scheduler.FirstDayOfWeek) {
					viewIndex = scheduler.Views.FindIndex(v => v is WeekView);
					if (viewIndex != -1) {
						scheduler.ActiveViewIndex = viewIndex;
						UpdateIntervals((WeekView)scheduler.ActiveView, days);
						return;
					}
				}
				UpdateIntervals(view, days);
				return;
			}
			viewIndex = scheduler.Views.FindIndex(v => v is DayView);
			if (viewIndex != -1) {
				scheduler.ActiveViewIndex = viewIndex;
				UpdateIntervals((DayView)scheduler.ActiveView, days);
				return;
			}
			UpdateIntervals(view, days);
		}
		static void ShiftIntervals(TimelineView view, TimeSpan shift) {
			SchedulerControl scheduler = view.Scheduler;
			TimeIntervalCollection oldVisibleIntervals = scheduler.InnerVisibleIntervals;
			DateTime oldStart = scheduler.Start;
			DateTime start = UpdateDateTime(oldStart, shift);
			if (view.HasLimitInterval)
				start = new TimelineLimitIntervalCalculator(view).CoerceStart(start);
			TimeSpan realShift = start - oldStart;
			if (realShift != TimeSpan.Zero)
				UpdateIntervals(view, CreateShiftedDays(oldVisibleIntervals, realShift));
		}
		/// <summary>
		/// Fewer than 15 consecutive days stay in the timeline. For example, 14 continuous days
		/// stay, while 15 days, or 3 days with a gap, go on to the checks below: MonthView for
		/// whole weeks, then DayView, then this view.
		/// </summary>
		static void ChangeViewAndUpdateIntervals(TimelineView view, IEnumerable<DateTime> days) {
			int daysCount = days.Count();
			if (daysCount < 15 && DaysHelper.IsContinuousDays(days)) {
				UpdateIntervals(view, days);
				return;
			}
			SchedulerControl scheduler = view.Scheduler;
			int viewIndex;
			if (DaysHelper.IsWholeWeekDays(days, scheduler.FirstDayOfWeek)) {
				viewIndex = scheduler.Views.FindIndex(v => v is MonthView);
				if (viewIndex != -1) {
					scheduler.ActiveViewIndex = viewIndex;
					UpdateIntervals((MonthView)scheduler.ActiveView, days);
					return;
				}
			}
			viewIndex = scheduler.Views.FindIndex(v => v is DayView);
			if (viewIndex != -1) {
				scheduler.ActiveViewIndex = viewIndex;
				UpdateIntervals((DayView)scheduler.ActiveView, days);
				return;
			}
			UpdateIntervals(view, days);
		}
		static void UpdateIntervals(TimelineView view, IEnumerable<DateTime> days) {
			bool hasLimitInterval = view.HasLimitInterval;
			if (hasLimitInterval && !LimitIntervalHelper.CheckValidDaysByStartDay(view.Scheduler.LimitInterval, days))
				return;
			DateTime firstDay = days.First();
			// The range comes from the base time scale for the first day. When GetTimeRange
			// reports that the start did not change, the scale controller's GetNextTimeRange for
			// that day is used instead.
			DateTimeRange interval = view.GetBaseTimeScale().GetTimeRange(firstDay, out bool startChanged);
			if (!startChanged)
				interval = view.ScaleController.GetNextTimeRange(firstDay);
			if (hasLimitInterval)
				interval = LimitIntervalHelper.CoerceTimelineSelectedInterval(view.ScaleController, view.Scheduler.LimitInterval, interval);
			// The timeline's Update gets the first day and the computed range; no selection from
			// the scheduler is consulted.
			VisibleIntervalsHelper.Update(view, firstDay, interval);
		}
		/// <summary>
		/// The agenda view takes its days directly through Days. With a limit interval, the coerced
		/// start defines the real shift, and the shifted days must also pass
		/// CheckValidDaysByStartDay before they are applied.
		/// </summary>
		static void ShiftIntervals(AgendaView view, TimeSpan shift) {
			SchedulerControl scheduler = view.Scheduler;
			TimeIntervalCollection oldVisibleIntervals = scheduler.InnerVisibleIntervals;
			DateTime oldStart = scheduler.Start;
			DateTime start = UpdateDateTime(oldStart, shift);
			if (view.HasLimitInterval) {
				AgendaLimitIntervalCalculator calculator = new AgendaLimitIntervalCalculator(view);
				TimeSpan realShift = calculator.CoerceStart(start) - oldStart;
				if (realShift != TimeSpan.Zero) {
					IEnumerable<DateTime> days = CreateShiftedDays(oldVisibleIntervals, realShift);
					if (LimitIntervalHelper.CheckValidDaysByStartDay(scheduler.LimitInterval, days)) {
						view.Days = days;
						view.UpdateVisibleIntervals();
					}
				}
			} else {
				TimeSpan realShift = start - oldStart;
				if (realShift != TimeSpan.Zero) {
					view.Days = CreateShiftedDays(oldVisibleIntervals, realShift);
					view.UpdateVisibleIntervals();
				}
			}
		}
		/// <summary>
		/// Days are assigned only when there is no limit interval or the days pass the limit check.
		/// Otherwise the view keeps its current days.
		/// </summary>
		static void UpdateIntervals(AgendaView view, IEnumerable<DateTime> days) {
			SchedulerControl scheduler = view.Scheduler;
			if (!view.HasLimitInterval || LimitIntervalHelper.CheckValidDaysByStartDay(scheduler.LimitInterval, days)) {
				view.Days = days;
				view.UpdateVisibleIntervals();
			}
		}
		/// <summary>
		/// Adds the shift only when the result stays inside the DateTime range; otherwise it
		/// returns the input unchanged rather than clamping it. For example, MaxValue minus 1 day
		/// shifted by +2 days comes back as is, so the caller's realShift is zero and nothing
		/// moves.
		/// </summary>
		static DateTime UpdateDateTime(DateTime dateTime, TimeSpan shift) {
			if ((shift > TimeSpan.Zero && DateTime.MaxValue - dateTime >= shift) ||
				(shift < TimeSpan.Zero && DateTime.MinValue - dateTime <= shift))
				dateTime += shift;
			return dateTime;
		}
		/// <summary>
		/// The shift is applied to the collection returned by Clone. The shifted intervals are then
		/// expanded into a list of days for UpdateIntervals.
		/// </summary>
		static IEnumerable<DateTime> CreateShiftedDays(TimeIntervalCollection oldVisibleIntervals, TimeSpan offset) {
			var intervals = oldVisibleIntervals.Clone();
			intervals.Shift(offset);
			return DaysHelper.CreateDays(intervals);
		}
		/// <summary>
		/// An empty old selection becomes start plus one scale step. A selection whose dates lie
		/// between start and end is kept when it has a duration; when it has zero length, it is
		/// rebuilt at start plus its time of day with one scale step. A selection outside the range
		/// is moved to start, keeping its time of day and its duration, or one scale step if the
		/// duration is zero. For example, 10:00 to 10:30 outside the range, with start at midnight,
		/// becomes 10:00 to 10:30 on the start day.
		/// </summary>
		static DateTimeRange CreateValidSelectedInterval(DateTimeRange oldSelection, TimeSpan scaleDuration, DateTime start, DateTime end) {
			if (oldSelection.IsEmpty)
				return new DateTimeRange(start, start + scaleDuration);
			if (oldSelection.Start.Date >= start && oldSelection.End.Date <= end) {
				if (oldSelection.Duration != TimeSpan.Zero)
					return oldSelection;
				DateTime start1 = start + oldSelection.Start.TimeOfDay;
				return new DateTimeRange(start1, start1 + scaleDuration);
			}
			DateTime start2 = start + oldSelection.Start.TimeOfDay;
			TimeSpan duration = oldSelection.Duration;
			if (duration == TimeSpan.Zero)
				duration = scaleDuration;
			return new DateTimeRange(start2, start2 + duration);
		}
	}
	/// <summary>
	/// Serves as its own format provider: GetFormat returns this for any requested type. Format
	/// calls FormatCore only for a DateTimeRange argument and returns an empty string for anything
	/// else, null included.
	/// </summary>
	abstract class DateTimeRangeFormatProviderBase : IFormatProvider, ICustomFormatter {
		protected abstract string FormatCore(DateTimeRange range);
		string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider) {
			return arg != null && arg is DateTimeRange ? FormatCore((DateTimeRange)arg) : string.Empty;
		}
		object IFormatProvider.GetFormat(Type formatType) {
			return this;
		}
	}
	class DateTimeRangeFormatProviderWithTimeOfDay : DateTimeRangeFormatProviderBase {
		protected override string FormatCore(DateTimeRange range) {
			// Placeholder {0} appears twice, once for the start date and once for its 12-hour time
			// with AM/PM. {1} gives the end's date and time together.
			return string.Format("{0:MMMM d, yyyy}, from {0:hh: mm tt}, to {1:MMMM d, yyyy hh: mm tt}", range.Start, range.End);
		}
	}
	class DateTimeRangeFormatProviderWithDateOnly : DateTimeRangeFormatProviderBase {
		protected override string FormatCore(DateTimeRange range) {
			// Shows only the calendar dates of both ends; times of day are dropped.
			return string.Format("From {0:MMMM d, yyyy}, to {1:MMMM d, yyyy}", range.Start, range.End);
		}
	}
}
