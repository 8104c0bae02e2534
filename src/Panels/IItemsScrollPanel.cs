/*
 * A scroll panel that takes a non-generic items list, an item style, a content template and a
 * template selector, and offers a measure invalidation hook.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling.Panels {
	public interface IItemsScrollPanel : IScrollPanel {
		IList ItemsSource { get; set; }
		Style ItemStyle { get; set; }
		DataTemplate ItemContentTemplate { get; set; }
		DataTemplateSelector ItemContentTemplateSelector { get; set; }
		void InvalidateMeasureInternal();
	}
}
