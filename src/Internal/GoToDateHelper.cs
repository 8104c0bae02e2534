using System;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Moves the active view to a date, and builds the selection that goes with it.
	/// </summary>
	static class GoToDateHelper {
		/// <summary>
		/// A range of duration on the day of date, at the time of day of the selection.
		/// </summary>
		public static DateTimeRange CreateDayViewBasedTodayRange(DateTimeRange selectedInterval, TimeSpan duration, DateTime date) {
			return new DateTimeRange(date.Date + selectedInterval.Start.TimeOfDay, duration);
		}
		/// <summary>
		/// Shows the date in the active view and selects the cell of the view's scale that holds
		/// its time.
		/// </summary>
		public static void GoToDate(SchedulerControl scheduler, DateTime date) {
			SchedulerViewBase view = scheduler.ActiveView as SchedulerViewBase;
			scheduler.Start = date.Date;
			if(view == null)
				return;
			ITimeScale scale = view.GetBaseTimeScale();
			bool exactMatch;
			scheduler.UpdateCellSelection(scale.GetTimeRange(date, out exactMatch));
		}
	}
}
