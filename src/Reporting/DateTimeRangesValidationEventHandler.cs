/*
 * An event delegate that takes the sender and the date-time ranges validation arguments.
 */
namespace DevExpress.Xpf.Scheduling.Reporting {
	public delegate void DateTimeRangesValidationEventHandler(object sender, DateTimeRangesValidationEventArgs e);
}
