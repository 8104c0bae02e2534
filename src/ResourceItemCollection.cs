/*
 * Maintains the scheduler's resources together with a read-only, ordered view of the visible ones.
 * Every collection change is reported to the scheduler and mirrored into that view by action type.
 * Added items get their color and brush schema and a PropertyChanged subscription. Toggling an
 * item's Visible property later inserts it into the view or removes it. The view is kept in
 * ascending order of each item's index member, and insert positions are found by
 * FindIndexVisibleResource. Changes to the scheduler's resource color or brush schema properties
 * re-apply those to every item.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	public class ResourceItemCollection : SchedulerBoundCollectionBase<ResourceItem> {
		public ResourceItemCollection(SchedulerControl scheduler)
			: base(scheduler) {
			scheduler.DependencyPropertyChanged += OnSchedulerDependencyPropertyChanged;
			// The writable list is private and is exposed only through the read-only wrapper, so
			// only this class's sync methods change the visible view.
			VisibleResourcesCore = new DXObservableCollection<ResourceItem>();
			VisibleResources = new DXReadOnlyObservableCollection<ResourceItem>(VisibleResourcesCore);
		}
		internal DXReadOnlyObservableCollection<ResourceItem> VisibleResources { get; private set; }
		DXObservableCollection<ResourceItem> VisibleResourcesCore { get; set; }
		/// <summary>
		/// The resource with the id, or null.
		/// </summary>
		public ResourceItem GetById(object id) {
			// Uses object.Equals, so ids match by value for boxed numbers and strings, and a null
			// id matches an item whose Id is null. With duplicate ids, the first item in
			// collection order wins.
			return this.FirstOrDefault(x => Equals(x.Id, id));
		}
		protected override ResourceItem CreateItemCore(object sourceObject) {
			var item = new ResourceItem();
			item.Bind(sourceObject, Mappings);
			return item;
		}
		/// <summary>
		/// Gives the data source a chance to supply the backing object through its
		/// create-source-object event, tagged as a resource item. Falls back to the base object
		/// when there is no data source or no handler sets Instance.
		/// </summary>
		protected override object CreateSourceObjectCore() {
			DataSource dataSource = Scheduler.DataSource;
			if(dataSource == null)
				return base.CreateSourceObjectCore();
			CreateSourceObjectEventArgs e = new CreateSourceObjectEventArgs(ItemType.ResourceItem);
			dataSource.RaiseCreateSourceObject(e);
			return e.Instance ?? base.CreateSourceObjectCore();
		}
		/// <summary>
		/// Items are unsubscribed here, before the clear, because the Reset notification that
		/// follows carries no OldItems to unsubscribe from.
		/// </summary>
		protected override void OnCollectionClearing() {
			foreach (ResourceItem item in this) {
				Unsubscribe(item);
			}
			base.OnCollectionClearing();
		}
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			// Order matters: the base runs first, then the scheduler is notified, then the visible
			// view is synced. Subscriptions are updated last, so OnItemPropertyChanged cannot run
			// for an item before it is in the view.
			base.OnCollectionChanged(e);
			Scheduler.RaiseItemsCollectionChanged(new ItemsCollectionChangedEventArgs(ItemType.ResourceItem, e, this));
			SyncVisibleResources(e);
			if(e.OldItems != null) {
				ProcessOldItems(e.OldItems.OfType<ResourceItem>());
			}
			if(e.NewItems != null) {
				ProcessNewItems(e.NewItems.OfType<ResourceItem>(), e.NewStartingIndex);				
			}
		}
		void OnSchedulerDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// Color and brush schema are refreshed independently, so a change to one property
			// leaves the other untouched on every item.
			if(e.Property == SchedulerControl.ResourceColorsProperty || e.Property == SchedulerControl.DefaultResourceColorsProperty) {
				ForEach(x => ItemCollectionColorHelper.UpdateResourceColor(Scheduler, x));
			}
			if(e.Property == SchedulerControl.ResourceBrushSchemasProperty || e.Property == SchedulerControl.DefaultResourceBrushSchemasProperty) {
				ForEach(x => ItemCollectionColorHelper.UpdateResourceBrushSchema(Scheduler, x));
			}
		}
		/// <summary>
		/// Each new item gets its color and brush schema from the scheduler before it is
		/// subscribed, so this initial setup does not reach the scheduler as item property changes.
		/// </summary>
		void ProcessNewItems(IEnumerable<ResourceItem> items, int newStartingIndex) {
			foreach(ResourceItem item in items) {
				ItemCollectionColorHelper.UpdateResourceColor(Scheduler, item);
				ItemCollectionColorHelper.UpdateResourceBrushSchema(Scheduler, item);
				Subscribe(item);
				newStartingIndex++;
			}
		}
		void ProcessOldItems(IEnumerable<ResourceItem> items) {
			foreach(ResourceItem item in items)
				Unsubscribe(item);
		}
		void Subscribe(ResourceItem item) {
			item.PropertyChanged += OnItemPropertyChanged;
		}
		void Unsubscribe(ResourceItem item) {
			item.PropertyChanged -= OnItemPropertyChanged;
		}
		void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			var item = (ResourceItem)sender;
			// Only items raising the extended event args may reach this handler, or the cast
			// throws.
			var eEx = (NotifyPropertyChangedBase.PropertyChangedEventArgsEx)e;
			string name = e.PropertyName;
			Scheduler.RaiseItemPropertyChanged(new ItemPropertyChangedEventArgs(ItemType.ResourceItem, item, name));
			// Only a change to Visible touches the view. Turning Visible on inserts the item at
			// its ordered position, and turning it off removes it.
			if(name == "Visible") {
				if(item.Visible)
					AddVisibleResource(item);
				else
					RemoveVisibleResource(item);
			}
		}
		void SyncVisibleResources(NotifyCollectionChangedEventArgs e) {
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
					// Only the visible ones among the added items enter the view.
					AddRangeVisibleResource(e.NewItems.OfType<ResourceItem>().Where(x => x.Visible));
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach(ResourceItem item in e.OldItems) {
						if(item.Visible)
							RemoveVisibleResource(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					// A Replace is treated as a single item. When both items are visible, the new
					// one takes the old one's slot. When only one is visible, it is removed or
					// added. When neither is visible, the view stays as it is.
					var oldValue = (ResourceItem)e.OldItems[0];
					var newValue = (ResourceItem)e.NewItems[0];
					if(oldValue.Visible && newValue.Visible)
						ReplaceVisibleResource(oldValue, newValue);
					else if(oldValue.Visible && !newValue.Visible)
						RemoveVisibleResource(oldValue);
					else if(!oldValue.Visible && newValue.Visible)
						AddVisibleResource(newValue);
					break;
				case NotifyCollectionChangedAction.Move: {
					// After a move, the item sits at NewStartingIndex, so it is read from there.
					// Only its position in the view changes.
					var item = this[e.NewStartingIndex];
					if(item.Visible)
						MoveVisibleResource(item);
					break;
				}
				case NotifyCollectionChangedAction.Reset:
					// Reset drops the whole view, and items added afterwards arrive through Add.
					ClearVisibleResources();
					break;
			}
		}
		void AddVisibleResource(ResourceItem item) {
			int i = FindIndexVisibleResource(item);
			VisibleResourcesCore.Insert(i, item);
		}
		void AddRangeVisibleResource(IEnumerable<ResourceItem> items) {
			var first = items.FirstOrDefault();
			if (first == null)
				return;
			// The whole batch is inserted, in its own order, at the position computed for its
			// first item. An empty batch leaves the view unchanged.
			var index = FindIndexVisibleResource(first);
			VisibleResourcesCore.InsertRange(index, items);
		}
		void RemoveVisibleResource(ResourceItem item) {
			VisibleResourcesCore.Remove(item);
		}
		void ReplaceVisibleResource(ResourceItem oldItem, ResourceItem newItem) {
			// IndexOf finds the slot by reference, and the new item takes it without re-sorting.
			VisibleResourcesCore[VisibleResourcesCore.IndexOf(oldItem)] = newItem;
		}
		void MoveVisibleResource(ResourceItem item) {
			int oldIndex = VisibleResourcesCore.IndexOf(item);
			// The target is computed while the item is still in the list, so it can be the first
			// element whose index is greater than the item's own.
			int newIndex = FindIndexVisibleResource(item);
			VisibleResourcesCore.Move(oldIndex, newIndex);
		}
		void ClearVisibleResources() {
			VisibleResourcesCore.Clear();
		}
		int FindIndexVisibleResource(ResourceItem item) {
			// Returns the first position whose item has a greater index, or Count to append. For
			// example, with visible indexes [1, 4, 7], an item with index 5 goes at position 2,
			// and one with index 9 goes at position 3, the end.
			var res = VisibleResourcesCore.FindIndex(x => x.index > item.index);
			if(res >= 0)
				return res;
			return VisibleResourcesCore.Count;
		}
	}
}
