// Stand-in for an outside library (the Mvvm.Native namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace DevExpress.Mvvm.Native {
	/// <summary>
	/// An object whose properties can be frozen: once frozen, a change throws.
	/// </summary>
	public abstract class FreezableBase : INotifyPropertyChanged {
		public static void ThrowCannotModifyFrozenObject() {
			throw new InvalidOperationException("Cannot modify a frozen object.");
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public bool IsFrozen { get; private set; }
		public void Freeze() {
			if(IsFrozen)
				return;
			FreezeCore();
			IsFrozen = true;
		}
		protected virtual void FreezeCore() {
		}
		protected void SetProperty<T>(ref T storage, T value, string propertyName) {
			if(IsFrozen)
				ThrowCannotModifyFrozenObject();
			if(Equals(storage, value))
				return;
			storage = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
	/// <summary>
	/// A collection of freezable objects that freezes them with itself.
	/// </summary>
	public class FreezableCollectionBase<T> : Collection<T> where T : FreezableBase {
		public bool IsFrozen { get; private set; }
		public void Freeze() {
			foreach(T item in this)
				item.Freeze();
			IsFrozen = true;
		}
		protected override void InsertItem(int index, T item) {
			CheckFrozen();
			base.InsertItem(index, item);
		}
		protected override void SetItem(int index, T item) {
			CheckFrozen();
			base.SetItem(index, item);
		}
		protected override void RemoveItem(int index) {
			CheckFrozen();
			base.RemoveItem(index);
		}
		protected override void ClearItems() {
			CheckFrozen();
			base.ClearItems();
		}
		void CheckFrozen() {
			if(IsFrozen)
				FreezableBase.ThrowCannotModifyFrozenObject();
		}
	}
	/// <summary>
	/// An observable collection with range operations.
	/// </summary>
	public class DXObservableCollection<T> : ObservableCollection<T> {
		public DXObservableCollection() {
		}
		public DXObservableCollection(IEnumerable<T> collection) : base(collection) {
		}
		public void InsertRange(int index, IEnumerable<T> items) {
			foreach(T item in items)
				Insert(index++, item);
		}
		public void AddRange(IEnumerable<T> items) {
			InsertRange(Count, items);
		}
		public int FindIndex(Predicate<T> match) {
			for(int i = 0; i < Count; i++) {
				if(match(this[i]))
					return i;
			}
			return -1;
		}
		public void ForEach(Action<T> action) {
			foreach(T item in this)
				action(item);
		}
	}
	public class DXReadOnlyObservableCollection<T> : ReadOnlyObservableCollection<T> {
		public DXReadOnlyObservableCollection(ObservableCollection<T> list) : base(list) {
		}
	}
	/// <summary>
	/// Calls that skip a null value.
	/// </summary>
	public static class MayBe {
		public static void Do<T>(this T value, Action<T> action) where T : class {
			if(value != null)
				action(value);
		}
		/// <summary>
		/// The evaluator's result for a value, the fallback's for null.
		/// </summary>
		public static TResult Return<T, TResult>(this T value, Func<T, TResult> evaluator, Func<TResult> fallback) where T : class {
			return value != null ? evaluator(value) : fallback();
		}
	}
	public static class LinqExtensions {
		/// <summary>
		/// A sequence of the one item.
		/// </summary>
		public static IEnumerable<T> Yield<T>(this T item) {
			yield return item;
		}
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
			foreach(T item in source)
				action(item);
		}
	}
	public static class ReflectionUtils {
		public static object CreateInstance(Type type) {
			return type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
		}
	}
	/// <summary>
	/// An object that reports the changes of its dependency properties.
	/// </summary>
	public interface INotifyDependencyPropertyChanged {
		event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
	}
	/// <summary>
	/// An event handler that holds its owner weakly: once the owner is collected, the next event
	/// detaches the handler instead of calling it.
	/// </summary>
	public class WeakEventHandler<TOwner, TEventArgs, THandler> where TOwner : class {
		readonly WeakReference<TOwner> owner;
		readonly Action<TOwner, object, TEventArgs> onEvent;
		readonly Action<WeakEventHandler<TOwner, TEventArgs, THandler>, object> detach;
		public WeakEventHandler(TOwner owner, Action<TOwner, object, TEventArgs> onEvent, Action<WeakEventHandler<TOwner, TEventArgs, THandler>, object> detach, Func<WeakEventHandler<TOwner, TEventArgs, THandler>, THandler> createHandler) {
			this.owner = new WeakReference<TOwner>(owner);
			this.onEvent = onEvent;
			this.detach = detach;
			Handler = createHandler(this);
		}
		public THandler Handler { get; private set; }
		public void OnEvent(object sender, TEventArgs e) {
			TOwner target;
			if(owner.TryGetTarget(out target))
				onEvent(target, sender, e);
			else
				detach(this, sender);
		}
	}
	public static class ExpressionHelper {
		/// <summary>
		/// The name of the property that the expression reads.
		/// </summary>
		public static string GetPropertyName<T>(System.Linq.Expressions.Expression<Func<T>> expression) {
			return ((System.Linq.Expressions.MemberExpression)expression.Body).Member.Name;
		}
	}
}
