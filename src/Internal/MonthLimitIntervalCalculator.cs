using System;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Keeps the weeks of a month view inside the scheduler's limit interval.
	/// </summary>
	class MonthLimitIntervalCalculator : ILimitIntervalCalculator {
		readonly MonthView view;
		public MonthLimitIntervalCalculator(MonthView view) {
			this.view = view;
		}
		/// <summary>
		/// A start before the limit moves to its first day, one after it to its last.
		/// </summary>
		public DateTime CoerceStart(DateTime start) {
			DateTimeRange limit = view.Scheduler.LimitInterval;
			if(start < limit.Start || limit.Duration == TimeSpan.Zero)
				return limit.Start;
			DateTime limitEnd = DaysHelper.GetActualEnd(limit.End);
			return start > limitEnd ? limitEnd.Date : start;
		}
		/// <summary>
		/// The selection moved by the weeks that the view moves, cut to the limit.
		/// </summary>
		public DateTimeRange CreateShiftedSelectedInterval(DateTime start) {
			SchedulerControl scheduler = view.Scheduler;
			TimeSpan offset = DaysHelper.CreateWeekOffset(start, scheduler.VisibleIntervals[0].Start, scheduler.FirstDayOfWeek);
			DateTimeRange selection = scheduler.SelectedInterval;
			if(offset == TimeSpan.Zero)
				return selection;
			return LimitIntervalHelper.CoerceSelectedInterval(view, new DateTimeRange(selection.Start + offset, selection.End + offset));
		}
	}
}
