// Stand-in for an outside library (the Xpf.Core namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]

namespace DevExpress.Xpf.Core {
	public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
	public class ValueChangedEventArgs<T> : EventArgs {
		public ValueChangedEventArgs(T oldValue, T newValue) {
			OldValue = oldValue;
			NewValue = newValue;
		}
		public T OldValue { get; private set; }
		public T NewValue { get; private set; }
	}
	/// <summary>
	/// A window drawn in the application's theme: here a plain WPF window.
	/// </summary>
	public class ThemedWindow : Window {
	}
	/// <summary>
	/// A content element of the library's controls: here a plain WPF one.
	/// </summary>
	public class DXFrameworkContentElement : FrameworkContentElement {
	}
}
