/*
 * Keeps week-based day views inside the scheduler's limit interval. One method shifts the selected
 * interval by the week offset to a new start, then trims or replaces it wherever it would leave
 * the limit. The other method clamps a start date into the limit. The work-week subclass also
 * moves a clamped start that falls on a non-work day to the nearest work day when one is found.
 */
using System;
using System.Windows;
using DevExpress.XtraScheduler;
using DevExpress.Mvvm;
namespace DevExpress.Xpf.Scheduling.Internal {
	class WeekLimitIntervalCalculator : ILimitIntervalCalculator {
		readonly DayViewBase view;
		public WeekLimitIntervalCalculator(DayViewBase view) {
			this.view = view;
		}
		protected DayViewBase View { get { return view; } }
		public virtual DateTimeRange CreateShiftedSelectedInterval(DateTime start) {
			SchedulerControl scheduler = view.Scheduler;
			DateTimeRange limitInterval = scheduler.LimitInterval;
			TimeSpan weekOffset = DaysHelper.CreateWeekOffset(start, scheduler.VisibleIntervals[0].Start, scheduler.FirstDayOfWeek);
			// When the week does not change, the current selection is returned unchanged.
			if (weekOffset == TimeSpan.Zero) return scheduler.SelectedInterval;
			// With work time only, the offset also moves the selection's time of day to the start
			// of work time.
			if(view.ShowWorkTimeOnly) 
				weekOffset += view.ActualWorkTime.Start - scheduler.SelectedInterval.Start.TimeOfDay;
			DateTimeRange selectedInterval = scheduler.SelectedInterval;
			DateTime actualStart = selectedInterval.Start + weekOffset;
			DateTime actualEnd = selectedInterval.End + weekOffset;
			// Moving forward, a range that ends past the limit is cut at the limit end. If even
			// its start is past the limit, a range at the limit end is built instead. Moving back
			// mirrors this against the limit start.
			if (weekOffset > TimeSpan.Zero) {
				DateTime limitIntervalActualEnd = DaysHelper.GetActualEnd(limitInterval.End);
				if (DaysHelper.GetActualEnd(actualEnd) > limitIntervalActualEnd) {
					if (actualStart > limitIntervalActualEnd)
						return GoToDateHelper.CreateDayViewBasedTodayRange(view.Scheduler.SelectedInterval, view.GetBaseTimeScale().GetDuration(), limitIntervalActualEnd);
					else
						return new DateTimeRange(actualStart, limitInterval.End);
				} else
					return new DateTimeRange(actualStart, actualEnd);
			} else {
				DateTime limitIntervalStart = limitInterval.Start;
				if (limitIntervalStart > actualStart) {
					if (DaysHelper.GetActualEnd(actualEnd) < limitIntervalStart)
						return GoToDateHelper.CreateDayViewBasedTodayRange(view.Scheduler.SelectedInterval, view.GetBaseTimeScale().GetDuration(), limitIntervalStart);
					else
						return new DateTimeRange(limitIntervalStart, actualEnd);
				} 
				else 
					return new DateTimeRange(actualStart, actualEnd);
			}
		}
		public virtual DateTime CoerceStart(DateTime start) {
			DateTimeRange limitInterval = view.Scheduler.LimitInterval;
			DateTime limitIntervalStart = limitInterval.Start;
			// An empty limit pins every start to the limit start.
			if (start < limitIntervalStart || limitInterval.Duration == TimeSpan.Zero) 
				return limitIntervalStart;
			DateTime limitIntervalEnd = limitInterval.End;
			if (start <= limitIntervalEnd) 
				return start;
			// A start past the limit goes to one day before the limit end.
			return limitIntervalEnd.AddDays(-1);
		}
	}
	class WorkWeekLimitIntervalCalculator : WeekLimitIntervalCalculator {
		public WorkWeekLimitIntervalCalculator(WorkWeekView view)
			: base(view) {
		}
		public override DateTime CoerceStart(DateTime start) {
			DateTime coercedStart = base.CoerceStart(start);
			SchedulerControl scheduler = View.Scheduler;
			WeekDays workDays = scheduler.WorkDays;
			if (DaysHelper.IsWorkDay(coercedStart.DayOfWeek, workDays))
				return coercedStart;
			DateTime? workDay = DaysHelper.FindNearestWorkDay(coercedStart, scheduler.FirstDayOfWeek, workDays);
			// If no work day is found, the coerced start is kept.
			return workDay ?? coercedStart;
		}
	}
}
