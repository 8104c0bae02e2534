using System;

namespace DevExpress.Xpf.Scheduling.Reporting {
	/// <summary>
	/// Data of the event raised when a report validates the work time.
	/// </summary>
	public class WorkTimeValidationEventArgs : EventArgs {
	}
}
