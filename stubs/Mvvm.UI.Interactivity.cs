// Stand-in for an outside library (the Mvvm.UI.Interactivity namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity {
	/// <summary>
	/// Adds behaviour to an element it is attached to.
	/// </summary>
	public abstract class Behavior : DependencyObject, IAttachableObject {
		public DependencyObject AssociatedObject { get; private set; }
		protected virtual void OnAttached() {
		}
		protected virtual void OnDetaching() {
		}
		public void Attach(DependencyObject obj) {
			if(AssociatedObject != null)
				throw new InvalidOperationException("The behavior is attached already.");
			AssociatedObject = obj;
			OnAttached();
		}
		public void Detach() {
			OnDetaching();
			AssociatedObject = null;
		}
	}
	public abstract class Behavior<T> : Behavior where T : DependencyObject {
		public new T AssociatedObject { get { return (T)base.AssociatedObject; } }
	}
	/// <summary>
	/// The behaviors of an element: one added is attached to it, one removed is detached.
	/// </summary>
	public class BehaviorCollection : ObservableCollection<Behavior> {
		readonly DependencyObject owner;
		internal BehaviorCollection(DependencyObject owner) {
			this.owner = owner;
		}
		protected override void InsertItem(int index, Behavior item) {
			base.InsertItem(index, item);
			item.Attach(owner);
		}
		protected override void RemoveItem(int index) {
			this[index].Detach();
			base.RemoveItem(index);
		}
		protected override void ClearItems() {
			foreach(Behavior behavior in this)
				behavior.Detach();
			base.ClearItems();
		}
	}
	public static class Interaction {
		static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction), null);
		public static BehaviorCollection GetBehaviors(DependencyObject obj) {
			BehaviorCollection result = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if(result == null) {
				result = new BehaviorCollection(obj);
				obj.SetValue(BehaviorsProperty, result);
			}
			return result;
		}
	}
	/// <summary>
	/// An object that is attached to an element and detached from it.
	/// </summary>
	public interface IAttachableObject {
		void Attach(DependencyObject obj);
		void Detach();
	}
}
