// Stand-in for an outside library (the Xpf.Editors namespace) that can't be had here:
// WPF's own editors under the names that the scheduler's windows use.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.Editors {
	public class TextEdit : TextBox {
	}
	public class DateEdit : DatePicker {
	}
	public class ComboBoxEdit : ComboBox {
	}
	public class ListBoxEdit : ListBox {
	}
	/// <summary>
	/// What opens an editor.
	/// </summary>
	public enum ActivationAction {
		MouseLeftButtonDown,
		KeyDown
	}
}
