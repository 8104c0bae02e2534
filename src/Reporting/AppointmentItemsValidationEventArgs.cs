using System;

namespace DevExpress.Xpf.Scheduling.Reporting {
	/// <summary>
	/// Data of the event raised when a report validates its appointments.
	/// </summary>
	public class AppointmentItemsValidationEventArgs : EventArgs {
	}
}
