/*
 * The outer-panel counterpart of ISingleItemContainerPanel, with ItemContainer-prefixed copies of
 * its members except IsChildVisible, which has no counterpart here.
 */
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling.Panels {
	public interface ISingleItemContainersPanel : IItemsContainersPanelBase, IItemsScrollPanel, IScrollPanel {
		Orientation ItemContainerOrientation { get; set; }
		double ItemContainerCellsCount { get; set; }
		double ItemContainerCellMinSize { get; set; }
		bool ItemContainerCellsAutoSize { get; set; }
		double ItemContainerPositionInCells { get; set; }
		double ItemContainerScrollOffset { get; set; }
	}
}
