/*
 * Outer-panel settings for item containers. Each member mirrors one member of
 * IItemsContainerGridPanel with an ItemContainer prefix, keeping the same type and accessors, and
 * sits on top of the shared container style and scroll switches.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DevExpress.Xpf.Scheduling.Panels
{
	public interface IItemsContainerGridsPanel : IItemsContainersPanelBase, IItemsScrollPanel, IScrollPanel
	{
		bool ItemContainerAllowScroll { get; set; }
		Orientation ItemContainerOrientation { get; set; }
		double ItemContainerItemMinSize { get; set; }
		bool ItemContainerAutoSize { get; set; }
		double ItemContainerScrollOffset { get; set; }
		double ItemContainerRowsCount { get; set; }
		double ItemContainerColumnsCount { get; set; }
		bool ItemContainerDeferredRendering { get; set; }
		int ItemContainerDeferredRenderingRange { get; set; }
		bool ItemContainerIsOpacityAnimationEnabled { get; set; }
		DoubleAnimation ItemContainerOpacityAnimation { get; set; }
	}
}
