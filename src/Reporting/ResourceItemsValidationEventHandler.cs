/*
 * An event delegate that takes the sender and the resource items validation arguments.
 */
namespace DevExpress.Xpf.Scheduling.Reporting {
	public delegate void ResourceItemsValidationEventHandler(object sender, ResourceItemsValidationEventArgs e);
}
