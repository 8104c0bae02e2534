/*
 * Settings for a scrolling items panel: orientation, minimum item size, whether items may differ
 * in size, auto-sizing with a viewport cap, scroll offset, and grouping with optional separators.
 * ItemActualSize is the only read-only member.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling.Panels {
	public interface IItemsContainerPanel : IItemsScrollPanel, IScrollPanel {
		Orientation Orientation { get; set; }
		double ItemMinSize { get; set; }
		bool AllowDifferentItemSize { get; set; }
		bool AutoSize { get; set; }
		double AutoSizeMaxViewport { get; set; }
		double ScrollOffset { get; set; }
		double ItemActualSize { get; }
		int ItemsCountInGroup { get; set; }
		bool ShowGroupSeparators { get; set; }
		double GroupSeparatorSize { get; set; }
		DataTemplate GroupSeparatorTemplate { get; set; }
	}
}
