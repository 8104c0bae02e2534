/*
 * Declares one settable appointments viewport value; with no access modifier the interface is
 * internal.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	using System.Windows;

	interface IAppointmentsContainer {
		double AppointmentsViewport { get; set; }
	}
}
