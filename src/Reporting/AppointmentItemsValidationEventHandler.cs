/*
 * An event delegate that takes the sender and the appointment items validation arguments.
 */
namespace DevExpress.Xpf.Scheduling.Reporting {
	public delegate void AppointmentItemsValidationEventHandler(object sender, AppointmentItemsValidationEventArgs e);
}
