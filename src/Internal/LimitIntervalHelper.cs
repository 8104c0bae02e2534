using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Keeps the days, starts and selections of the views inside the scheduler's limit interval.
	/// </summary>
	static class LimitIntervalHelper {
		/// <summary>
		/// The calculator of the active view; null for a view that has none.
		/// </summary>
		public static ILimitIntervalCalculator CreateLimitIntervalCalculator(SchedulerControl scheduler) {
			ViewBase view = scheduler.ActiveView;
			if(view is DayView)
				return new DayLimitIntervalCalculator((DayView)view);
			if(view is WorkWeekView)
				return new WorkWeekLimitIntervalCalculator((WorkWeekView)view);
			if(view is DayViewBase)
				return new WeekLimitIntervalCalculator((DayViewBase)view);
			if(view is MonthView)
				return new MonthLimitIntervalCalculator((MonthView)view);
			if(view is TimelineView)
				return new TimelineLimitIntervalCalculator((TimelineView)view);
			return null;
		}
		static DateTime FirstDay(DateTimeRange limit) {
			return limit.Start.Date;
		}
		static DateTime LastDay(DateTimeRange limit) {
			return DaysHelper.GetActualEnd(limit.End).Date;
		}
		/// <summary>
		/// Whether every day lies within the limit.
		/// </summary>
		public static bool CheckValidDays(DateTimeRange limit, IEnumerable<DateTime> days) {
			return days.Any() && days.Min().Date >= FirstDay(limit) && days.Max().Date <= LastDay(limit);
		}
		/// <summary>
		/// Whether the first day lies within the limit.
		/// </summary>
		public static bool CheckValidDaysByStartDay(DateTimeRange limit, IEnumerable<DateTime> days) {
			if(!days.Any())
				return false;
			DateTime first = days.Min().Date;
			return first >= FirstDay(limit) && first <= LastDay(limit);
		}
		/// <summary>
		/// Shifted days that overrun the limit are moved back to its edge; null when they would
		/// not move from the old days.
		/// </summary>
		public static IEnumerable<DateTime> CoerceDaysOnShift(DateTimeRange limit, IEnumerable<DateTime> oldDays, IEnumerable<DateTime> newDays) {
			DateTime oldFirst = oldDays.Min().Date;
			DateTime newFirst = newDays.Min().Date;
			IEnumerable<DateTime> result;
			if(newFirst > oldFirst)
				result = DaysHelper.CreateShiftedDays(newDays, newFirst - (newDays.Max().Date - LastDay(limit)));
			else
				result = DaysHelper.CreateShiftedDays(newDays, FirstDay(limit));
			DateTime resultFirst = result.Min();
			if(resultFirst == oldFirst || resultFirst < FirstDay(limit))
				return null;
			return result;
		}
		/// <summary>
		/// The days moved to start, then kept within the limit, from its first day when they don't
		/// fit.
		/// </summary>
		public static IEnumerable<DateTime> CoerceDays(DateTimeRange limit, DateTime start, IEnumerable<DateTime> days) {
			DateTime first = start.Date < FirstDay(limit) ? FirstDay(limit) : (start.Date > LastDay(limit) ? LastDay(limit) : start.Date);
			IEnumerable<DateTime> result = DaysHelper.CreateShiftedDays(days, first);
			DateTime last = result.Max();
			if(last > LastDay(limit)) {
				DateTime shiftedFirst = first - (last - LastDay(limit));
				result = DaysHelper.CreateShiftedDays(days, shiftedFirst < FirstDay(limit) ? FirstDay(limit) : shiftedFirst);
			}
			return result;
		}
		/// <summary>
		/// The start of the week that a shift by shiftedWeeks brings into view, kept so that the
		/// weekCount weeks shown still meet the limit; null when the view would not move.
		/// </summary>
		public static DateTime? CreateWeekStartOnShift(DateTimeRange limit, DayOfWeek firstDayOfWeek, DateTime visibleStart, DateTime start, int shift, int shiftedWeeks) {
			DateTime weekStart = DaysHelper.CreateWeekStart(visibleStart, firstDayOfWeek);
			DateTime firstWeek = DaysHelper.CreateWeekStart(FirstDay(limit), firstDayOfWeek);
			DateTime lastWeek = DaysHelper.CreateWeekStart(LastDay(limit), firstDayOfWeek).AddDays(-7 * (Math.Max(1, shift) - 1));
			if(lastWeek < firstWeek)
				lastWeek = firstWeek;
			DateTime result = weekStart.AddDays(7 * shiftedWeeks);
			if(result < firstWeek)
				result = firstWeek;
			if(result > lastWeek)
				result = lastWeek;
			if(result == weekStart)
				return null;
			return result < limit.Start ? limit.Start : result;
		}
		/// <summary>
		/// As CreateWeekStartOnShift, on the first work day of the week reached.
		/// </summary>
		public static DateTime? CreateWorkWeekStartOnShift(DateTimeRange limit, WeekDays workDays, DayOfWeek firstDayOfWeek, DateTime visibleStart, DateTime start, int shift, int shiftedWeeks) {
			DateTime? weekStart = CreateWeekStartOnShift(limit, firstDayOfWeek, visibleStart, start, shift, shiftedWeeks);
			if(!weekStart.HasValue)
				return null;
			for(int i = 0; i < 7; i++) {
				DateTime day = weekStart.Value.AddDays(i);
				if(DaysHelper.IsWorkDay(day.DayOfWeek, workDays) && day <= LastDay(limit))
					return day;
			}
			return weekStart;
		}
		/// <summary>
		/// A new timeline start kept so that the first interval of the timeline meets the limit.
		/// </summary>
		public static DateTime CoerceTimelineStartOnShift(DateTimeRange limit, TimeScaleController scaleController, DateTimeRange visibleInterval, DateTime newStart, int changeIntervals) {
			if(newStart < limit.Start)
				return RangeAt(scaleController, limit.Start).Start;
			DateTime lastStart = RangeAt(scaleController, DaysHelper.GetActualEnd(limit.End)).Start;
			return newStart > lastStart ? lastStart : newStart;
		}
		/// <summary>
		/// The interval of the timeline's main scale that holds date.
		/// </summary>
		static DateTimeRange RangeAt(TimeScaleController scaleController, DateTime date) {
			return scaleController.GetNextTimeRange(scaleController.GetPrevTimeRange(date).Start);
		}
		/// <summary>
		/// The selection cut to the limit; when nothing of it is left, a cell of the view's base
		/// scale at the nearer edge of the limit.
		/// </summary>
		public static DateTimeRange CoerceSelectedInterval(SchedulerViewBase view, DateTimeRange interval) {
			return CoerceSelectedInterval(view.GetBaseTimeScale(), view.Scheduler.LimitInterval, interval);
		}
		static DateTimeRange CoerceSelectedInterval(ITimeScale scale, DateTimeRange limit, DateTimeRange interval) {
			DateTimeRange result = limit.Intersect(interval);
			if(!result.IsEmpty || (interval.IsEmpty && interval.Start >= limit.Start && interval.Start < limit.End))
				return result;
			DateTime date = interval.Start < limit.Start ? limit.Start : DaysHelper.GetActualEnd(limit.End);
			bool exactMatch;
			return limit.Intersect(scale.GetTimeRange(date, out exactMatch));
		}
		public static DateTimeRange CoerceDaysSelectedInterval(ITimeScale scale, DateTimeRange limit, DateTimeRange interval, DateTimeRange selectedInterval) {
			return CoerceSelectedInterval(scale, limit, interval);
		}
		public static DateTimeRange CoerceWorkWeekSelectedInterval(ITimeScale scale, DateTimeRange limit, WeekDays workDays, DayOfWeek firstDayOfWeek, DateTimeRange interval, DateTimeRange selectedInterval) {
			DateTimeRange result = CoerceSelectedInterval(scale, limit, interval);
			if(DaysHelper.IsWorkDay(result.Start.DayOfWeek, workDays))
				return result;
			DateTime? workDay = DaysHelper.FindNearestWorkDay(result.Start, firstDayOfWeek, workDays);
			if(!workDay.HasValue || !CheckValidDays(limit, workDay.Value.Yield()))
				return result;
			return new DateTimeRange(workDay.Value + result.Start.TimeOfDay, result.Duration);
		}
		public static DateTimeRange CoerceMonthSelectedInterval(ITimeScale scale, DateTimeRange limit, DateTimeRange interval) {
			return CoerceSelectedInterval(scale, limit, interval);
		}
		public static DateTimeRange CoerceTimelineSelectedInterval(TimeScaleController scaleController, DateTimeRange limit, DateTimeRange interval) {
			DateTimeRange result = limit.Intersect(interval);
			if(!result.IsEmpty)
				return result;
			DateTime date = interval.Start < limit.Start ? limit.Start : DaysHelper.GetActualEnd(limit.End);
			return limit.Intersect(RangeAt(scaleController, date));
		}
	}
}
