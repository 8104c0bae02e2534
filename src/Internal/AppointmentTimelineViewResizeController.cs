/*
 * Resizes an appointment in timeline view. The mouse position is turned into a time along the
 * horizontal extent of the cell under it, and the dragged edge moves to that time. In SnapToCell
 * mode the time is rounded to the view's base time scale first, and in every mode the edge is kept
 * from crossing the appointment's other edge. After each change the all-day flag is checked again
 * against the new times.
 */
using System;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
namespace DevExpress.Xpf.Scheduling.Internal {
	class AppointmentTimelineViewResizeController : AppointmentResizeController {
		internal override DateTime? CreateMouseHitTime() {
			DateTimeRange interval = LayoutHitInfo.ViewModel.Interval;
			return AppointmentDragResizeCalculationHelper.CreateTimeFromHorizontal(interval.Start, interval.Duration , ViewModel.Scheduler, LayoutHitInfo.Element, LayoutHitInfo.HitPoint);
		}
		internal override void ChangeViewModelTime() {
			ChangeTimeCellViewModel();
			// All-day stays set only if it was already set, the range is not empty and both the start
			// and the end still fall on midnight; a snap off midnight clears it.
			ViewModel.AllDay = ViewModel.Appointment.AllDay && ViewModel.End > ViewModel.Start && ViewModel.Start.TimeOfDay.Ticks == 0 && ViewModel.End.TimeOfDay.Ticks == 0;
		}
		void ChangeTimeCellViewModel() {
			if (ResizedSide == ResizedSide.AtStartTime) {
				ViewModel.Start = GetCellTimeStart((DateTime)MouseHitTime, ViewModel.Appointment.End);
				return;
			}
			ViewModel.End = GetCellTimeEnd((DateTime)MouseHitTime, ViewModel.Appointment.Start);
		}
		/// <summary>
		/// Never returns a time after maxTime. In SnapToCell mode the time is floored to its cell:
		/// with hourly cells and maxTime 12:00, a hit at 10:40 gives 10:00 and a hit at 12:30 gives
		/// 12:00.
		/// </summary>
		DateTime GetCellTimeStart(DateTime mouseHitTime, DateTime maxTime) {
			if (mouseHitTime >= maxTime)
				return maxTime;
			if (ViewModel.Scheduler.AppointmentResizeMode == AppointmentDragResizeMode.SnapToCell) {
				// The cast requires the active view to be a TimelineView whenever snapping is on.
				mouseHitTime = ((TimelineView)ViewModel.Scheduler.ActiveView).GetBaseTimeScale().Floor(mouseHitTime);
				return mouseHitTime < maxTime ? mouseHitTime : maxTime;
			}
			return mouseHitTime;
		}
		/// <summary>
		/// Mirrors GetCellTimeStart by ceiling to the cell end and never returning a time before
		/// minTime: with hourly cells and minTime 10:00, a hit at 11:20 gives 12:00 and a hit at
		/// 9:30 gives 10:00.
		/// </summary>
		DateTime GetCellTimeEnd(DateTime mouseHitTime, DateTime minTime) {
			if (mouseHitTime <= minTime)
				return minTime;
			if (ViewModel.Scheduler.AppointmentResizeMode == AppointmentDragResizeMode.SnapToCell) {
				mouseHitTime = ((TimelineView)ViewModel.Scheduler.ActiveView).GetBaseTimeScale().Ceil(mouseHitTime);
				return mouseHitTime > minTime ? mouseHitTime : minTime;
			}
			return mouseHitTime;
		}
	}
}
