using System;

namespace DevExpress.Xpf.Scheduling.OutlookExchange {
	/// <summary>
	/// Data of the event raised when an item is about to be synchronized.
	/// </summary>
	public class AppointmentItemSynchronizingEventArgs : EventArgs {
	}
}
