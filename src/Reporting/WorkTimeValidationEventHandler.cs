/*
 * An event delegate that takes the sender and the work time validation arguments.
 */
namespace DevExpress.Xpf.Scheduling.Reporting {
	public delegate void WorkTimeValidationEventHandler(object sender, WorkTimeValidationEventArgs e);
}
