using System;

namespace DevExpress.Xpf.Scheduling.OutlookExchange {
	/// <summary>
	/// Data of the event raised when an item has been synchronized.
	/// </summary>
	public class AppointmentItemSynchronizedEventArgs : EventArgs {
	}
}
