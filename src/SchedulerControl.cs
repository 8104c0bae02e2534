using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scheduler: shows appointments in its views.
	/// </summary>
	public class SchedulerControl : Control {
	}
}
