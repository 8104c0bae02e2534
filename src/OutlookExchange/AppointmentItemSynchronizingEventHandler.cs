/*
 * An event delegate that receives the sender and the synchronizing-appointment arguments.
 */
namespace DevExpress.Xpf.Scheduling.OutlookExchange {
	public delegate void AppointmentItemSynchronizingEventHandler(object sender, AppointmentItemSynchronizingEventArgs e);
}
