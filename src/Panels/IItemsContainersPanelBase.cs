/*
 * Shared item-container settings: a style, content template and template selector parallel to the
 * item ones in IItemsScrollPanel, plus separate vertical and horizontal scroll switches.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	using System.Windows;
	using System.Windows.Controls;

	public interface IItemsContainersPanelBase : IItemsScrollPanel, IScrollPanel {
		Style ItemContainerItemStyle { get; set; }
		DataTemplate ItemContainerItemContentTemplate { get; set; }
		DataTemplateSelector ItemContainerItemContentTemplateSelector { get; set; }
		bool ItemContainerAllowVScroll { get; set; }
		bool ItemContainerAllowHScroll { get; set; }
	}
}
