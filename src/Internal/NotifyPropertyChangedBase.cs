/*
 * Base class for objects that report property changes. SetProperty compares the old and new values
 * with object.Equals. It then raises PropertyChanging with the new value, stores the value, runs
 * an optional callback, and raises PropertyChanged with the old value. Handlers in the assembly
 * can cast the event args to the nested subclasses to read those extra values.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using DevExpress.Mvvm;
namespace DevExpress.Xpf.Scheduling.Internal {
	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged, INotifyPropertyChanging {
		#region Event: PropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region Event: PropertyChanging
		public event PropertyChangingEventHandler PropertyChanging;
		#endregion
		#region SetProperty
		/// <summary>
		/// Returns false and raises nothing when object.Equals finds the values equal, and two
		/// nulls count as equal. onChanged runs after the store but before PropertyChanged, so
		/// listeners already see its side effects.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, string propName, Action onChanged = null) {
			if (object.Equals(storage, value))
				return false;
			// Keeps the previous value for the PropertyChanged args, because storage is
			// overwritten below.
			T item = storage;
			this.RaisePropertyChanging(propName, value);
			storage = value;
			if (onChanged != null)
				onChanged();
			this.RaisePropertyChanged(propName, item);
			return true;
		}
		/// <summary>
		/// The same, with the property named by an expression: () =&gt; Name.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> property, Action onChanged = null) {
			// BindableBase.GetPropertyName turns the lambda into the property's name, so this
			// overload behaves exactly like the string one.
			return SetProperty(ref storage, value, BindableBase.GetPropertyName(property), onChanged);
		}
		/// <summary>
		/// onChanging receives the incoming value before the event and the store. onChanged
		/// receives the previous value after the store.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, string propName, Action<T> onChanging, Action<T> onChanged) {
			if (object.Equals(storage, value))
				return false;
			T item = storage;
			if (onChanging != null)
				onChanging(value);
			this.RaisePropertyChanging(propName, value);
			storage = value;
			if (onChanged != null)
				onChanged(item);
			this.RaisePropertyChanged(propName, item);
			return true;
		}
		#endregion
		#region Raise
		/// <summary>
		/// Does nothing without subscribers. The old value travels in
		/// PropertyChangedEventArgsEx.OldValue.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName, object oldValue) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgsEx(propertyName, oldValue));
			}
		}
		protected void RaisePropertyChanging(string propertyName, object newValue) {
			if (PropertyChanging != null) {
				PropertyChanging(this, new PropertyChangingEventArgsEx(propertyName, newValue));
			}
		}
		#endregion
		#region Inner class
		internal class PropertyChangedEventArgsEx : PropertyChangedEventArgs {
			public PropertyChangedEventArgsEx(string propName, object oldValue)
				: base(propName) {
				this.oldValue = oldValue;
			}
			readonly object oldValue;
			public object OldValue { get { return oldValue; } }
		}
		internal class PropertyChangingEventArgsEx : PropertyChangingEventArgs {
			public PropertyChangingEventArgsEx(string propName, object newValue)
				: base(propName) {
				this.newValue = newValue;
			}
			readonly object newValue;
			public object NewValue { get { return newValue; } }
		}
		#endregion
	}
}
