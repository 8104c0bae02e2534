using System;

namespace DevExpress.Xpf.Scheduling.Reporting {
	/// <summary>
	/// Data of the event raised when a report validates its intervals.
	/// </summary>
	public class DateTimeRangesValidationEventArgs : EventArgs {
	}
}
