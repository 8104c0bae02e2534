// Stand-in for an outside library (the Xpf.LayoutControl namespace) that can't be had here:
// WPF's own panels under the names that the scheduler's windows use.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/layoutcontrol", "DevExpress.Xpf.LayoutControl")]

namespace DevExpress.Xpf.LayoutControl {
	/// <summary>
	/// Lays out its items in a stack.
	/// </summary>
	public class LayoutControl : StackPanel {
	}
	public class LayoutGroup : StackPanel {
	}
	/// <summary>
	/// Holds one editor of a layout.
	/// </summary>
	public class LayoutItem : ContentControl {
	}
}
