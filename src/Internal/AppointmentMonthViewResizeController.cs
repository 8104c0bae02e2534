/*
 * Resizes an appointment in month view with both edges snapped to whole cells, so the dragged edge
 * takes the start or the end of the cell under the mouse.
 */
using System;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
namespace DevExpress.Xpf.Scheduling.Internal {
	class AppointmentMonthViewResizeController : AppointmentResizeController {
		internal override bool IsSnapToCell { get { return true; } }
		internal override DateTime? CreateMouseHitTime() {
			DateTimeRange interval = LayoutHitInfo.ViewModel.Interval;
			return ResizedSide == ResizedSide.AtStartTime ? interval.Start : interval.End;
		}
		internal override void ChangeViewModelTime() {
			if (ResizedSide == ResizedSide.AtStartTime) {
				DateTime start = LayoutHitInfo.ViewModel.Interval.Start;
				DateTime end = ViewModel.Appointment.End;
				// If the cell start reaches or passes the appointment's end, the start becomes
				// that end, which gives a zero-length range instead of an inverted one.
				ViewModel.Start = start >= end ? end : start;
			} else {
				DateTime end = LayoutHitInfo.ViewModel.Interval.End;
				DateTime start = ViewModel.Appointment.Start;
				ViewModel.End = end <= start ? start : end;
			}
		}
	}
}
