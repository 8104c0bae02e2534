/*
 * The outer-panel counterpart of IItemsContainerPanel: each member repeats one of that interface's
 * members with an ItemContainer prefix, keeping its type and accessors, so
 * ItemContainerItemActualSize is read-only too.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	using System.Windows;
	using System.Windows.Controls;

	public interface IItemsContainersPanel : IItemsContainersPanelBase, IItemsScrollPanel, IScrollPanel {
		Orientation ItemContainerOrientation { get; set; }
		double ItemContainerItemMinSize { get; set; }
		bool ItemContainerAllowDifferentItemSize { get; set; }
		bool ItemContainerAutoSize { get; set; }
		double ItemContainerAutoSizeMaxViewport { get; set; }
		double ItemContainerScrollOffset { get; set; }
		double ItemContainerItemActualSize { get; }
		int ItemContainerItemsCountInGroup { get; set; }
		bool ItemContainerShowGroupSeparators { get; set; }
		double ItemContainerGroupSeparatorSize { get; set; }
		DataTemplate ItemContainerGroupSeparatorTemplate { get; set; }
	}
}
