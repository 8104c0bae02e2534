/*
 * Carries event data for the resource tree's routed RowContextMenuShowingEvent, holding the popup
 * menu about to be shown for a row. It derives from the cancelable routed event args and exposes
 * the menu read-only.
 */
using System.Windows;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler;
using DevExpress.Xpf.Bars;
namespace DevExpress.Xpf.Scheduling {
	public class ResourceTreeRowContextMenuShowingEventArgs : CancelRoutedEventArgs {
		public ResourceTreeRowContextMenuShowingEventArgs(BarPopupBase menu)
			: base(ResourceTreeControl.RowContextMenuShowingEvent) {
			this.Menu = menu;
		}
		public BarPopupBase Menu { get; private set; }
	}
}
