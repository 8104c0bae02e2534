using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Date arithmetic on the lists of days that the day, work-week, week, month and agenda views
	/// show: shifting them, making continuous runs and weeks, and work days.
	/// </summary>
	public static class DaysHelper {
		/// <summary>
		/// The days shifted forward by the span they cover, so the next run follows the last day.
		/// </summary>
		public static IList<DateTime> CreateNextDays(IEnumerable<DateTime> days) {
			return ShiftBySpan(days, 1);
		}
		public static IList<DateTime> CreatePrevDays(IEnumerable<DateTime> days) {
			return ShiftBySpan(days, -1);
		}
		static IList<DateTime> ShiftBySpan(IEnumerable<DateTime> days, int direction) {
			List<DateTime> list = days.Select(x => x.Date).OrderBy(x => x).ToList();
			int span = (list.Last() - list.First()).Days + 1;
			return new ObservableCollection<DateTime>(list.Select(x => x.AddDays(direction * span)));
		}
		/// <summary>
		/// Each day moved by one day; null when a day would leave the calendar.
		/// </summary>
		public static IEnumerable<DateTime> TryShiftToNextDay(IEnumerable<DateTime> days) {
			return TryShift(days, 1);
		}
		public static IEnumerable<DateTime> TryShiftToPrevDay(IEnumerable<DateTime> days) {
			return TryShift(days, -1);
		}
		static IEnumerable<DateTime> TryShift(IEnumerable<DateTime> days, int offset) {
			List<DateTime> list = days.ToList();
			if(list.Count == 0 || (offset > 0 && list.Max() >= DateTime.MaxValue.Date) || (offset < 0 && list.Min() <= DateTime.MinValue.Date))
				return null;
			return new ObservableCollection<DateTime>(list.Select(x => x.AddDays(offset)));
		}
		/// <summary>
		/// The days moved forward, keeping their count, until the first of them is a work day;
		/// null when no day of the week is a work day.
		/// </summary>
		public static IEnumerable<DateTime> TryShiftToNextWorkDay(IEnumerable<DateTime> days, WeekDays workDays) {
			return TryShiftToWorkDay(days, workDays, 1);
		}
		public static IEnumerable<DateTime> TryShiftToPrevWorkDay(IEnumerable<DateTime> days, WeekDays workDays) {
			return TryShiftToWorkDay(days, workDays, -1);
		}
		static IEnumerable<DateTime> TryShiftToWorkDay(IEnumerable<DateTime> days, WeekDays workDays, int direction) {
			List<DateTime> list = days.ToList();
			if(list.Count == 0 || (workDays & WeekDays.EveryDay) == 0)
				return null;
			DateTime first = list.Min();
			int offset = direction;
			while(!IsWorkDay(first.AddDays(offset).DayOfWeek, workDays))
				offset += direction;
			return TryShift(list, offset);
		}
		public static ObservableCollection<DateTime> CreateContinuousDays(DateTime start, int count) {
			var result = new ObservableCollection<DateTime>();
			for(int i = 0; i < Math.Max(1, count); i++)
				result.Add(start.Date.AddDays(i));
			return result;
		}
		/// <summary>
		/// The days moved so that the first of them falls on start, the gaps between them kept.
		/// </summary>
		public static IEnumerable<DateTime> CreateShiftedDays(IEnumerable<DateTime> days, DateTime start) {
			if(days == null || !days.Any())
				return new ObservableCollection<DateTime>(start.Date.Yield());
			TimeSpan offset = start.Date - days.Min().Date;
			return new ObservableCollection<DateTime>(days.Select(x => x.Date + offset));
		}
		public static IEnumerable<DateTime> CreateDays(IEnumerable<TimeInterval> intervals) {
			return new ObservableCollection<DateTime>(intervals.Select(x => x.Start.Date).Distinct());
		}
		public static DateTime CreateWeekStart(DateTime date, DayOfWeek firstDayOfWeek) {
			int offset = ((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
			return date.Date.AddDays(-offset);
		}
		/// <summary>
		/// How far the week of start lies from the week of oldStart.
		/// </summary>
		public static TimeSpan CreateWeekOffset(DateTime start, DateTime oldStart, DayOfWeek firstDayOfWeek) {
			return CreateWeekStart(start, firstDayOfWeek) - CreateWeekStart(oldStart, firstDayOfWeek);
		}
		/// <summary>
		/// The interval widened to whole weeks.
		/// </summary>
		public static DateTimeRange CreateWeekRange(DateTimeRange interval, DayOfWeek firstDayOfWeek) {
			DateTime start = CreateWeekStart(interval.Start, firstDayOfWeek);
			DateTime end = CreateWeekStart(GetActualEnd(interval.End), firstDayOfWeek).AddDays(7);
			return new DateTimeRange(start, end);
		}
		/// <summary>
		/// The last moment before an end that is not itself included.
		/// </summary>
		public static DateTime GetActualEnd(DateTime end) {
			return end == DateTime.MinValue ? end : end.AddTicks(-1);
		}
		public static bool IsContinuousDays(IEnumerable<DateTime> days) {
			List<DateTime> list = days.Select(x => x.Date).OrderBy(x => x).ToList();
			for(int i = 1; i < list.Count; i++)
				if(list[i] != list[i - 1].AddDays(1))
					return false;
			return list.Count > 0;
		}
		/// <summary>
		/// Whether the days are one or more whole weeks that begin on the first day of the week.
		/// </summary>
		public static bool IsWholeWeekDays(IEnumerable<DateTime> days, DayOfWeek firstDayOfWeek) {
			List<DateTime> list = days.Select(x => x.Date).OrderBy(x => x).ToList();
			return list.Count > 0 && list.Count % 7 == 0 && list[0].DayOfWeek == firstDayOfWeek && IsContinuousDays(list);
		}
		public static bool IsWorkDay(DayOfWeek day, WeekDays workDays) {
			return (DateTimeHelper.ToWeekDays(day) & workDays) != 0;
		}
		/// <summary>
		/// The work day nearest to date within its week, the later one on a tie; null when the
		/// week has none.
		/// </summary>
		public static DateTime? FindNearestWorkDay(DateTime date, DayOfWeek firstDayOfWeek, WeekDays workDays) {
			DateTime weekStart = CreateWeekStart(date, firstDayOfWeek);
			DateTime? result = null;
			for(int i = 0; i < 7; i++) {
				DateTime day = weekStart.AddDays(i);
				if(IsWorkDay(day.DayOfWeek, workDays) && (result == null || Math.Abs((day - date.Date).Days) <= Math.Abs((result.Value - date.Date).Days)))
					result = day;
			}
			return result;
		}
		/// <summary>
		/// Whether the interval meets one of the work times of its day; an empty work time (that of a
		/// day off) meets none.
		/// </summary>
		public static bool IsWorkTime(IEnumerable<TimeSpanRange> workTimes, TimeInterval interval) {
			if(workTimes == null)
				return false;
			DateTime day = interval.Start.Date;
			return workTimes.Any(x => x.End > x.Start && TimeInterval.IntersectsWithExcludingBoundsEx(day + x.Start, day + x.End, interval.Start, interval.End));
		}
	}
}
