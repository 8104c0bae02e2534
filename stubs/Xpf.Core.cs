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
	/// <summary>
	/// A nesting lock: an action run under it sees IsLocked, and one that is asked to run only
	/// when unlocked is skipped meanwhile.
	/// </summary>
	public class Locker {
		int lockCount;
		public bool IsLocked { get { return lockCount > 0; } }
		public IDisposable Lock() {
			lockCount++;
			return new Unlocker(this);
		}
		public void Unlock() {
			if(lockCount > 0)
				lockCount--;
		}
		public void DoLockedAction(Action action) {
			using(Lock())
				action();
		}
		public void DoLockedActionIfNotLocked(Action action) {
			if(!IsLocked)
				DoLockedAction(action);
		}
		sealed class Unlocker : IDisposable {
			Locker owner;
			public Unlocker(Locker owner) {
				this.owner = owner;
			}
			public void Dispose() {
				if(owner != null)
					owner.Unlock();
				owner = null;
			}
		}
	}
	/// <summary>
	/// Switches that keep older behaviours of the controls.
	/// </summary>
	public static class CompatibilitySettings {
		/// <summary>
		/// Whether an occurrence dragged to another resource leaves its series as a plain
		/// appointment.
		/// </summary>
		public static bool ConvertOccurrenceToNormalWhenDragBetweenResources { get; set; }
	}
	/// <summary>
	/// A routed event that a handler may cancel.
	/// </summary>
	public class CancelRoutedEventArgs : RoutedEventArgs {
		public CancelRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) {
		}
		public bool Cancel { get; set; }
	}
	/// <summary>
	/// Marks a control that a designer's toolbox shows.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DXToolboxBrowsableAttribute : Attribute {
	}
}
