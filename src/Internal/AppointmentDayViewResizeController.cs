/*
 * Converts the pointer position during a day-view appointment resize into a time, then moves one
 * end of the edited appointment to that time. CreateMouseHitTime maps the hit point to a time:
 * vertically in time cells and the ruler, horizontally in the all-day area. ChangeViewModelTime
 * then takes the all-day path or the time-cell path and recomputes the AllDay flag. Both paths
 * keep the moved side from crossing the appointment's fixed opposite end. LayoutHitInfo,
 * ViewModel, ResizedSide and MouseHitTime are inherited, so they come from the base class's drag
 * state.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using System;
	using DevExpress.Mvvm;
	using DevExpress.Xpf.Scheduling.VisualData;
	using DevExpress.XtraScheduler;

	internal class AppointmentDayViewResizeController : AppointmentResizeController {
		internal override DateTime? CreateMouseHitTime() {
			if (LayoutHitInfo == null)
				return null;
			if (LayoutHitInfo.HitTestType == SchedulerHitTestType.Cell) {
				var interval = LayoutHitInfo.ViewModel.Interval;
				return AppointmentDragResizeCalculationHelper
					.CreateTimeFromVertical(interval.Start, interval.Duration, ViewModel.Scheduler, LayoutHitInfo.Element, LayoutHitInfo.HitPoint);
			}
			if (LayoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
				var interval = LayoutHitInfo.ViewModel.Interval;
				return AppointmentDragResizeCalculationHelper
					.CreateTimeFromHorizontal(interval.Start, interval.Duration, ViewModel.Scheduler, LayoutHitInfo.Element, LayoutHitInfo.HitPoint);
			}
			// A ruler cell supplies its own time and scale. Only the time of day is kept and
			// placed on the appointment's start date, so a ruler hit at 14:30 for an appointment
			// starting Monday 9:00 gives Monday 14:30.
			if (LayoutHitInfo.HitTestType == SchedulerHitTestType.Ruler && ViewModel != null) {
				var rulerCell = LayoutHitInfo.ViewModel as TimeRulerCellViewModel;
				if (rulerCell != null) {
					var time = AppointmentDragResizeCalculationHelper.CreateTimeFromVertical(rulerCell.Time, rulerCell.TimeScale, ViewModel.Scheduler, LayoutHitInfo.Element, LayoutHitInfo.HitPoint);
					if (time.HasValue)
						return ViewModel.Appointment.Start.Date + time.Value.TimeOfDay;
				}
			}
			return null;
		}
		internal override void ChangeViewModelTime() {
			if (LayoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
				ChangeAllDayCellViewModel();
				// In the all-day area the appointment stays all-day if it already was. Otherwise
				// it becomes all-day once its span reaches a full day.
				ViewModel.AllDay = ViewModel.Appointment.AllDay || ViewModel.End - ViewModel.Start >= TimeSpan.FromDays(1);
			} else {
				ChangeTimeCellViewModel();
				// Over time cells, AllDay is set only when the view shows an all-day area and the
				// span is at least one day. The cast requires the active view to be a DayViewBase.
				ViewModel.AllDay = ((DayViewBase)ViewModel.Scheduler.ActiveView).ShowAllDayArea && ViewModel.End - ViewModel.Start >= TimeSpan.FromDays(1);
			}
		}
		protected override void UpdateCache() {
			base.UpdateCache();
			// Cells are reprocessed after the base cache refresh.
			VisualData.ProcessCells();
		}
		/// <summary>
		/// All-day resizing snaps to whole cell boundaries. The new start is limited to the fixed
		/// end and the new end to the fixed start, so the interval can shrink to zero length but
		/// never invert.
		/// </summary>
		void ChangeAllDayCellViewModel() {
			if (ResizedSide == ResizedSide.AtStartTime) {
				var start = LayoutHitInfo.ViewModel.Interval.Start;
				var end = ViewModel.Appointment.End;
				ViewModel.Start = start < end ? start : end;
			} else {
				var end = LayoutHitInfo.ViewModel.Interval.End;
				var start = ViewModel.Appointment.Start;
				ViewModel.End = end > start ? end : start;
			}
		}
		void ChangeTimeCellViewModel() {
			if (ResizedSide == ResizedSide.AtStartTime) {
				ViewModel.Start = GetCellTimeStart(MouseHitTime, ViewModel.Appointment.End);
			} else {
				ViewModel.End = GetCellTimeEnd(MouseHitTime, ViewModel.Appointment.Start);
			}
		}
		/// <summary>
		/// In non-precise mode the hit is floored to the view's base time scale. With a 30-minute
		/// scale, a hit at 10:17 becomes 10:00; if the fixed end is also 10:00, the end is returned
		/// and the length is zero.
		/// </summary>
		DateTime GetCellTimeStart(DateTime mouseHitTime, DateTime maxTime) {
			if (mouseHitTime >= maxTime)
				return maxTime;
			if (ViewModel.Scheduler.AppointmentResizeMode == AppointmentDragResizeMode.Precise)
				return mouseHitTime;
			mouseHitTime = ((DayViewBase)ViewModel.Scheduler.ActiveView).GetBaseTimeScale().Floor(mouseHitTime);
			return mouseHitTime < maxTime ? mouseHitTime : maxTime;
		}
		/// <summary>
		/// This mirrors GetCellTimeStart but rounds up, so with a 30-minute scale a hit at 10:17
		/// becomes 10:30. Any value at or before the fixed start collapses to that start.
		/// </summary>
		DateTime GetCellTimeEnd(DateTime mouseHitTime, DateTime minTime) {
			if (mouseHitTime <= minTime)
				return minTime;
			if (ViewModel.Scheduler.AppointmentResizeMode == AppointmentDragResizeMode.Precise)
				return mouseHitTime;
			mouseHitTime = ((DayViewBase)ViewModel.Scheduler.ActiveView).GetBaseTimeScale().Ceil(mouseHitTime);
			return mouseHitTime > minTime ? mouseHitTime : minTime;
		}
	}
}
