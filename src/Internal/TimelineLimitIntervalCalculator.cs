/*
 * Answers a timeline view's requests to move its start. The start and the shifted selection are
 * passed through LimitIntervalHelper with the view's scale controller and the scheduler's limit
 * interval.
 */
using System;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Keeps the start of a timeline and its selection inside the scheduler's limit interval.
	/// </summary>
	class TimelineLimitIntervalCalculator : ILimitIntervalCalculator {
		readonly TimelineView view;
		public TimelineLimitIntervalCalculator(TimelineView view) {
			this.view = view;
		}
		public DateTime CoerceStart(DateTime start) {
			DateTimeRange limit = view.Scheduler.LimitInterval;
			return LimitIntervalHelper.CoerceTimelineStartOnShift(limit, view.ScaleController, view.VisibleInterval, start, 0);
		}
		public DateTimeRange CreateShiftedSelectedInterval(DateTime start) {
			SchedulerControl scheduler = view.Scheduler;
			// The selection moves by as much as the view's start. For example, if the first
			// visible interval starts at 9:00 and the new start is 11:00, then 9:30–10:00 becomes
			// 11:30–12:00 before it is coerced.
			TimeSpan offset = start - scheduler.VisibleIntervals[0].Start;
			DateTimeRange selection = scheduler.SelectedInterval;
			return LimitIntervalHelper.CoerceTimelineSelectedInterval(view.ScaleController, scheduler.LimitInterval, new DateTimeRange(selection.Start + offset, selection.End + offset));
		}
	}
}
