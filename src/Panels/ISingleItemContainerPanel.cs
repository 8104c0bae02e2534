/*
 * Settings for a scrolling single-item panel measured in cells: orientation, cell count and
 * minimum size, auto-sizing, position in cells, scroll offset and child visibility.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling.Panels
{
	public interface ISingleItemContainerPanel : IItemsScrollPanel, IScrollPanel
	{
		Orientation Orientation { get; set; }
		double CellsCount { get; set; }
		double CellMinSize { get; set; }
		bool CellsAutoSize { get; set; }
		double PositionInCells { get; set; }
		double ScrollOffset { get; set; }
		bool IsChildVisible { get; set; }
	}
}
