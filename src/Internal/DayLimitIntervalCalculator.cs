/*
 * Keeps a day view's days and selection inside the scheduler's limit interval. CoerceStart clamps
 * a requested start date and, as a side effect, stores the resulting day sequence that Days
 * exposes. CreateShiftedSelectedInterval moves the selection by the same number of days that the
 * first visible day moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	class DayLimitIntervalCalculator : ILimitIntervalCalculator {
		readonly DayView view;
		IEnumerable<DateTime> days;
		public IEnumerable<DateTime> Days { get { return days; } }
		public DayLimitIntervalCalculator(DayView view) {
			this.view = view;
		}
		public DateTimeRange CreateShiftedSelectedInterval(DateTime start) {
			SchedulerControl scheduler = view.Scheduler;
			DateTimeRange limit = scheduler.LimitInterval;
			// The delta is measured in whole dates between the new start and the first visible
			// day.
			TimeSpan delta = start.Date - scheduler.VisibleIntervals.First().Start.Date;
			if (delta == TimeSpan.Zero)
				return scheduler.SelectedInterval;
			DateTimeRange newInterval = scheduler.SelectedInterval;
			DateTime newStart = newInterval.Start.Add(delta);
			DateTime newEnd = newInterval.End.Add(delta);
			DateTime limitEnd = limit.End;
			DateTime limitActualEnd = DaysHelper.GetActualEnd(limitEnd);
			// There are three cases. If the shifted selection ends within the limit, it moves
			// intact. If only its start fits, the end is clipped to the limit end. Otherwise a
			// range is rebuilt from the limit's actual end.
			if (DaysHelper.GetActualEnd(newEnd) <= limitActualEnd)
				return new DateTimeRange(newStart, newEnd);
			else if (newStart <= limitActualEnd)
				return new DateTimeRange(newStart, limitEnd);
			else
				return GoToDateHelper.CreateDayViewBasedTodayRange(view.Scheduler.SelectedInterval, view.GetBaseTimeScale().GetDuration(), limitActualEnd);
		}
		public DateTime CoerceStart(DateTime start) {
			DateTimeRange limit = view.Scheduler.LimitInterval;
			DateTime limitStart = limit.Start;
			// A zero-length limit pins the days to DayCount continuous days from the limit start.
			if (limit.Duration == TimeSpan.Zero) {
				days = DaysHelper.CreateContinuousDays(limitStart.Date, view.DayCount);
				return limitStart;
			}
			
			DateTime limitEnd = DaysHelper.GetActualEnd(limit.End);
			if (start < limitStart) {
				IEnumerable<DateTime> utilizedDays = DaysHelper.CreateShiftedDays(view.Days, limitStart.Date);
				// If the shifted days would begin after the limit's last day, continuous days from
				// the limit start are used instead.
				if (utilizedDays.First() > limitEnd.Date)
					days = DaysHelper.CreateContinuousDays(limitStart.Date, view.DayCount);
				else
					days = utilizedDays.Last() < limitStart ? view.Days : utilizedDays;
				return days.First();
			} else if (start > limitEnd) {
				IEnumerable<DateTime> utilizedDays = DaysHelper.CreateShiftedDays(view.Days, limitEnd.Date);
				// If shifting toward the limit end overshoots it, the view's current days are
				// kept.
				days = (utilizedDays.First() > limitEnd) ? view.Days : utilizedDays;
				return days.First();
			} else { 
				IEnumerable<DateTime> utilizedDays = DaysHelper.CreateShiftedDays(view.Days, start.Date);
				// A start inside the limit keeps the requested date unless the shifted days would
				// begin past the limit, in which case the current days are kept.
				if (utilizedDays.First() > limitEnd.Date) {
					days = view.Days;
					return days.First();
				}
				this.days = utilizedDays;
				return start;
			}
		}
	}
}
