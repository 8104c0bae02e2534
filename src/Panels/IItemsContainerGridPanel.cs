/*
 * Settings for a scrolling items panel laid out as a grid: orientation, minimum item size, row and
 * column counts, scroll offset, deferred rendering with a range, and an optional opacity
 * animation.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DevExpress.Xpf.Scheduling.Panels
{
	public interface IItemsContainerGridPanel : IItemsScrollPanel, IScrollPanel
	{
		bool AllowScroll { get; set; }
		Orientation Orientation { get; set; }
		double ItemMinSize { get; set; }
		bool AutoSize { get; set; }
		double ScrollOffset { get; set; }
		double RowsCount { get; set; }
		double ColumnsCount { get; set; }
		bool DeferredRendering { get; set; }
		int DeferredRenderingRange { get; set; }
		bool IsOpacityAnimationEnabled { get; set; }
		DoubleAnimation OpacityAnimation { get; set; }
	}
}
