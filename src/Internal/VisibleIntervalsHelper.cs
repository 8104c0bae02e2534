using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Builds the visible intervals of the views (days, work weeks, weeks, months, the span of all
	/// appointments) and moves a view to a new start with its selection.
	/// </summary>
	static class VisibleIntervalsHelper {
		public static DayIntervalCollection CreateDaysIntervals(IEnumerable<DateTime> days) {
			var result = new DayIntervalCollection();
			foreach(DateTime day in days.Select(x => x.Date).Distinct().OrderBy(x => x))
				result.Add(new TimeInterval(day, TimeSpan.FromDays(1)));
			return result;
		}
		public static DayIntervalCollection CreateWeekIntervals(DateTime date, DayOfWeek firstDayOfWeek) {
			DateTime start = DaysHelper.CreateWeekStart(date, firstDayOfWeek);
			return CreateDaysIntervals(Enumerable.Range(0, 7).Select(x => start.AddDays(x)));
		}
		/// <summary>
		/// The work days of the week that holds date; the whole week when it has none.
		/// </summary>
		public static DayIntervalCollection CreateWorkWeekIntervals(DateTime date, DayOfWeek firstDayOfWeek, WeekDays workDays) {
			DateTime start = DaysHelper.CreateWeekStart(date, firstDayOfWeek);
			List<DateTime> days = Enumerable.Range(0, 7).Select(x => start.AddDays(x)).ToList();
			List<DateTime> work = days.Where(x => DaysHelper.IsWorkDay(x.DayOfWeek, workDays)).ToList();
			return CreateDaysIntervals(work.Count > 0 ? work : days);
		}
		public static WeekIntervalCollection CreateMonthIntervals(DayOfWeek firstDayOfWeek) {
			return new WeekIntervalCollection(firstDayOfWeek);
		}
		/// <summary>
		/// Whole weeks from the week of date that hold dayCount days.
		/// </summary>
		public static WeekIntervalCollection CreateMonthIntervals(DateTime date, int dayCount, DayOfWeek firstDayOfWeek) {
			WeekIntervalCollection result = CreateMonthIntervals(firstDayOfWeek);
			DateTime start = result.RoundToStart(new TimeInterval(date, TimeSpan.Zero));
			DateTime end = DaysHelper.CreateWeekStart(date.Date.AddDays(Math.Max(1, dayCount) - 1), firstDayOfWeek).AddDays(7);
			for(DateTime week = start; week < end; week = week.AddDays(7))
				result.Add(new TimeInterval(week, TimeSpan.FromDays(7)));
			return result;
		}
		/// <summary>
		/// One interval over the days from the first appointment's start to the last one's end.
		/// </summary>
		public static TimeIntervalCollection CreateAllAppointmentsIntervals(IEnumerable<AppointmentItem> appointments) {
			var result = new TimeIntervalCollection();
			List<AppointmentItem> items = appointments.ToList();
			if(items.Count > 0)
				result.Add(new TimeInterval(items.Min(x => x.Start).Date, items.Max(x => x.End)));
			return result;
		}
		/// <summary>
		/// Makes target hold the intervals of source.
		/// </summary>
		public static void Update(TimeIntervalCollection source, TimeIntervalCollection target) {
			if(target != null)
				target.TransformTo(source);
		}
		/// <summary>
		/// Shows the days in a day view, then selects the interval.
		/// </summary>
		public static void Update(DayView view, IEnumerable<DateTime> days, DateTimeRange selection) {
			view.Days = new ObservableCollection<DateTime>(days);
			view.Scheduler.UpdateCellSelection(selection);
		}
		/// <summary>
		/// Moves the view to start, then selects the interval.
		/// </summary>
		public static void Update(SchedulerViewBase view, DateTime start, DateTimeRange selection) {
			SchedulerControl scheduler = view.Scheduler;
			scheduler.UpdateStart(start);
			scheduler.UpdateCellSelection(selection);
		}
		public static void Update(MonthView view, DateTime start, DateTimeRange selection, int weekCount) {
			view.WeekCount = weekCount;
			Update(view, start, selection);
		}
	}
}
