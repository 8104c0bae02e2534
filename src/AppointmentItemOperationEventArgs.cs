using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Asks whether an operation on an appointment is allowed; Allow comes with the default
	/// verdict, and a handler may overturn it.
	/// </summary>
	public class AppointmentItemOperationEventArgs : EventArgs {
		public AppointmentItemOperationEventArgs(AppointmentItem appointment) {
			Appointment = appointment;
		}
		public AppointmentItem Appointment { get; private set; }
		public bool Allow { get; set; }
	}
	/// <summary>
	/// Asks whether a new appointment, recurring or not, may be created.
	/// </summary>
	public class NewAppointmentItemOperationEventArgs : EventArgs {
		public NewAppointmentItemOperationEventArgs(bool isRecurrent) {
			IsRecurrent = isRecurrent;
		}
		public bool IsRecurrent { get; private set; }
		public bool Allow { get; set; }
	}
	/// <summary>
	/// Hands the appointments that an edited copy would overlap to a handler, which may trim or
	/// extend Conflicts; only the conflicts left count.
	/// </summary>
	public class AppointmentItemConflictEventArgs : EventArgs {
		public AppointmentItemConflictEventArgs(AppointmentItem sourceAppointment, AppointmentItem appointmentClone, IList<AppointmentItem> conflicts) {
			SourceAppointment = sourceAppointment;
			AppointmentClone = appointmentClone;
			Conflicts = conflicts;
		}
		public AppointmentItem SourceAppointment { get; private set; }
		public AppointmentItem AppointmentClone { get; private set; }
		public IList<AppointmentItem> Conflicts { get; private set; }
		public TimeInterval Interval { get; set; }
	}
	/// <summary>
	/// Lets a handler give the work time of a day and resource: one range in WorkTime, or several
	/// in WorkTimes, which win when not empty.
	/// </summary>
	public class CustomWorkTimeEventArgs : EventArgs {
		public CustomWorkTimeEventArgs(DateTimeRange interval, ResourceItem resource) {
			Interval = interval;
			Resource = resource;
		}
		public DateTimeRange Interval { get; private set; }
		public ResourceItem Resource { get; private set; }
		public TimeSpanRange WorkTime { get; set; }
		public IEnumerable<TimeSpanRange> WorkTimes { get; set; }
	}
}
