using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.Mvvm.Native;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A collection of items made from the objects of Source, kept in step with it both ways:
	/// a change of a source list that notifies its changes makes or drops items, and an item
	/// added to or removed from this collection adds or removes its object in the source list.
	/// </summary>
	public abstract class BoundCollectionBase<T> : DXObservableCollection<T> where T : class {
		/// <summary>
		/// The item type of a list type: T of an IEnumerable&lt;T&gt; that it is or implements, or
		/// null (or an exception, with throwIfNotFound) when it has none.
		/// </summary>
		public static Type GetSourceObjectType(Type listType, bool throwIfNotFound) {
			Type enumerable = listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? listType
				: listType.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			if(enumerable == null && throwIfNotFound)
				throw new ArgumentException(string.Format("{0} is not a list of a known item type.", listType), "listType");
			return enumerable == null ? null : enumerable.GetGenericArguments()[0];
		}
		object source;
		bool isSyncing;
		public object Source {
			get { return source; }
			set {
				if(ReferenceEquals(source, value))
					return;
				INotifyCollectionChanged oldSource = source as INotifyCollectionChanged;
				if(oldSource != null)
					oldSource.CollectionChanged -= OnSourceCollectionChanged;
				source = value;
				INotifyCollectionChanged newSource = source as INotifyCollectionChanged;
				if(newSource != null)
					newSource.CollectionChanged += OnSourceCollectionChanged;
				Reload();
			}
		}
		public bool IsBound { get { return source != null; } }
		/// <summary>
		/// True when bound to a source that is not a list that can change.
		/// </summary>
		public bool IsReadOnly {
			get {
				IList list = source as IList;
				return IsBound && (list == null || list.IsReadOnly || list.IsFixedSize);
			}
		}
		IList SourceList { get { return IsReadOnly ? null : (IList)source; } }
		protected abstract T CreateItemCore(object sourceObject);
		protected abstract object GetSourceObject(T item);
		protected abstract void SetSourceObject(T item, object sourceObject);
		protected abstract void OnItemIndexChanged(T item, int index);
		/// <summary>
		/// A new object of the source list's item type.
		/// </summary>
		protected virtual object CreateSourceObjectCore() {
			Type itemType = GetSourceObjectType(source.GetType(), true);
			return Activator.CreateInstance(itemType);
		}
		protected virtual void OnCollectionClearing() {
		}
		/// <summary>
		/// Makes the items anew from the source's objects.
		/// </summary>
		protected void Reload() {
			Sync(() => {
				Clear();
				if(source != null)
					AddRange(((IEnumerable)source).Cast<object>().Select(CreateItemCore).ToList());
			});
		}
		void Sync(Action action) {
			bool oldValue = isSyncing;
			isSyncing = true;
			try {
				action();
			} finally {
				isSyncing = oldValue;
			}
		}
		void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(isSyncing)
				return;
			Sync(() => {
				switch(e.Action) {
					case NotifyCollectionChangedAction.Add:
						int index = e.NewStartingIndex < 0 ? Count : e.NewStartingIndex;
						InsertRange(index, e.NewItems.Cast<object>().Select(CreateItemCore).ToList());
						break;
					case NotifyCollectionChangedAction.Remove:
						foreach(object sourceObject in e.OldItems)
							RemoveBySourceObject(sourceObject);
						break;
					case NotifyCollectionChangedAction.Replace:
						for(int i = 0; i < e.OldItems.Count; i++) {
							int replaced = IndexOfSourceObject(e.OldItems[i]);
							if(replaced >= 0)
								this[replaced] = CreateItemCore(e.NewItems[i]);
						}
						break;
					case NotifyCollectionChangedAction.Move:
						Move(e.OldStartingIndex, e.NewStartingIndex);
						break;
					default:
						Reload();
						break;
				}
			});
		}
		/// <summary>
		/// The item made from sourceObject, or null.
		/// </summary>
		public T GetBySourceObject(object sourceObject) {
			int index = IndexOfSourceObject(sourceObject);
			return index < 0 ? null : this[index];
		}
		int IndexOfSourceObject(object sourceObject) {
			return FindIndex(x => ReferenceEquals(GetSourceObject(x), sourceObject));
		}
		void RemoveBySourceObject(object sourceObject) {
			int index = IndexOfSourceObject(sourceObject);
			if(index >= 0)
				RemoveAt(index);
		}
		/// <summary>
		/// An item added while bound gets a new source object, filled from the item, that is added
		/// to the source list.
		/// </summary>
		void AddToSource(T item) {
			if(isSyncing || !IsBound)
				return;
			IList list = SourceList;
			if(list == null)
				throw new InvalidOperationException("The source of the collection can't be changed.");
			object sourceObject = GetSourceObject(item);
			if(sourceObject == null) {
				sourceObject = CreateSourceObjectCore();
				DataBinder.UpdatingSource(() => SetSourceObject(item, sourceObject));
			}
			Sync(() => list.Add(sourceObject));
		}
		void RemoveFromSource(T item) {
			if(isSyncing || !IsBound)
				return;
			IList list = SourceList;
			if(list == null)
				throw new InvalidOperationException("The source of the collection can't be changed.");
			Sync(() => list.Remove(GetSourceObject(item)));
		}
		void UpdateIndexes() {
			for(int i = 0; i < Count; i++)
				OnItemIndexChanged(this[i], i);
		}
		protected override void InsertItem(int index, T item) {
			AddToSource(item);
			OnItemIndexChanged(item, index);
			base.InsertItem(index, item);
			UpdateIndexes();
		}
		protected override void SetItem(int index, T item) {
			RemoveFromSource(this[index]);
			AddToSource(item);
			OnItemIndexChanged(item, index);
			base.SetItem(index, item);
		}
		protected override void RemoveItem(int index) {
			T item = this[index];
			RemoveFromSource(item);
			base.RemoveItem(index);
			OnItemIndexChanged(item, -1);
			UpdateIndexes();
		}
		protected override void MoveItem(int oldIndex, int newIndex) {
			base.MoveItem(oldIndex, newIndex);
			UpdateIndexes();
		}
		protected override void ClearItems() {
			OnCollectionClearing();
			if(!isSyncing && IsBound) {
				IList list = SourceList;
				if(list == null)
					throw new InvalidOperationException("The source of the collection can't be changed.");
				Sync(() => list.Clear());
			}
			foreach(T item in this)
				OnItemIndexChanged(item, -1);
			base.ClearItems();
		}
	}
}
