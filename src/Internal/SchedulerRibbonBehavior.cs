/*
 * Declares an empty behavior type that can be attached to a ribbon control.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Ribbon;

namespace DevExpress.Xpf.Scheduling.Internal {
	public class SchedulerRibbonBehavior : Behavior<RibbonControl> {
	}
}
