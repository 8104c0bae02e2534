/*
 * An event delegate that receives the sender and the synchronized-appointment arguments.
 */
namespace DevExpress.Xpf.Scheduling.OutlookExchange {
	public delegate void AppointmentItemSynchronizedEventHandler(object sender, AppointmentItemSynchronizedEventArgs e);
}
