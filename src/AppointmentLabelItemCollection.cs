/*
 * Maintains the scheduler's appointment label items and keeps the scheduler informed about them.
 * When the scheduler raises Initialized and the collection is neither bound nor filled, eleven
 * default labels with localized captions are added. Changes to the scheduler's label color
 * properties re-apply colors to every item. Each collection change is reported to the scheduler as
 * a label-item change. Items added get their color and a PropertyChanged subscription that relays
 * their edits to the scheduler; removed items are unsubscribed.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Tuple21 = System.Tuple<int, DevExpress.Xpf.Scheduling.Common.SchedulerStringId>;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Common;

namespace DevExpress.Xpf.Scheduling {
	public class AppointmentLabelItemCollection : SchedulerBoundCollectionBase<AppointmentLabelItem> {
		/// <summary>
		/// Returns the built-in label table as pairs of numeric id and localizer string id, with
		/// ids 0 through 10. The attribute keeps it out of editor member lists even though it is
		/// public.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Tuple21[] CreateDefaultItemInfos() {
			return new[] {
				new Tuple21(0, SchedulerStringId.AppointmentLabel_None),
				new Tuple21(1, SchedulerStringId.AppointmentLabel_Important),
				new Tuple21(2, SchedulerStringId.AppointmentLabel_Business),
				new Tuple21(3, SchedulerStringId.AppointmentLabel_Personal),
				new Tuple21(4, SchedulerStringId.AppointmentLabel_Vacation),
				new Tuple21(5, SchedulerStringId.AppointmentLabel_MustAttend),
				new Tuple21(6, SchedulerStringId.AppointmentLabel_TravelRequired),
				new Tuple21(7, SchedulerStringId.AppointmentLabel_NeedsPreparation),
				new Tuple21(8, SchedulerStringId.AppointmentLabel_Birthday),
				new Tuple21(9, SchedulerStringId.AppointmentLabel_Anniversary),
				new Tuple21(10, SchedulerStringId.AppointmentLabel_PhoneCall)
			};
		}
		/// <summary>
		/// Both scheduler handlers are attached here, so default filling and color refreshes depend
		/// on the scheduler raising these events after the collection exists.
		/// </summary>
		public AppointmentLabelItemCollection(SchedulerControl scheduler)
			: base(scheduler) {
			scheduler.Initialized += OnInitialized;
			scheduler.DependencyPropertyChanged += OnSchedulerDependencyPropertyChanged;
		}
		void OnInitialized(object sender, EventArgs e) {
			// Defaults are added only when no source is bound and nobody has added items yet. For
			// example, if two user labels are already present, nothing is added and no default can
			// duplicate them.
			if(IsBound || Count != 0)
				return;
			foreach(var itemInfo in CreateDefaultItemInfos()) {
				Add(new AppointmentLabelItem {
					Id = itemInfo.Item1,
					Caption = SchedulerLocalizer.GetString(itemInfo.Item2)
				});
			}
		}
		void OnSchedulerDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// A change to either label color property re-applies colors to every existing item so
			// they pick up the new scheme.
			if(e.Property == SchedulerControl.LabelColorsProperty || e.Property == SchedulerControl.DefaultLabelColorsProperty) {
				ForEach(x => ItemCollectionColorHelper.UpdateLabelColor(Scheduler, x));
			}
		}
		/// <summary>
		/// Gives the scheduler's data source a chance to supply the backing object through its
		/// create-source-object event, tagged as a label item. With no data source, or when no
		/// handler sets Instance, the base implementation creates the object.
		/// </summary>
		protected override object CreateSourceObjectCore() {
			DataSource dataSource = Scheduler.DataSource;
			if(dataSource == null)
				return base.CreateSourceObjectCore();
			CreateSourceObjectEventArgs e = new CreateSourceObjectEventArgs(ItemType.LabelItem);
			dataSource.RaiseCreateSourceObject(e);
			return e.Instance ?? base.CreateSourceObjectCore();
		}
		protected override AppointmentLabelItem CreateItemCore(object sourceObject) {
			var item = new AppointmentLabelItem();
			// The new item reads its values from the source object through the collection's
			// current mappings.
			item.Bind(sourceObject, Mappings);
			return item;
		}
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			// Base processing runs first, then the scheduler hears about the change. Subscriptions
			// are updated afterwards: old items are detached so they stop relaying edits, and new
			// items are colored before they are subscribed.
			Scheduler.RaiseItemsCollectionChanged(new ItemsCollectionChangedEventArgs(ItemType.LabelItem, e, this));
			if(e.OldItems != null) {
				foreach(AppointmentLabelItem item in e.OldItems)
					Unsubscribe(item);
			}
			if(e.NewItems != null) {
				int newStartingIndex = e.NewStartingIndex;
				foreach(AppointmentLabelItem item in e.NewItems) {
					ItemCollectionColorHelper.UpdateLabelColor(Scheduler, item);
					Subscribe(item);
					newStartingIndex++;
				}
			}
		}
		void Subscribe(AppointmentLabelItem item) {
			item.PropertyChanged += OnItemPropertyChanged;
		}
		void Unsubscribe(AppointmentLabelItem item) {
			item.PropertyChanged -= OnItemPropertyChanged;
		}
		void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// The sender is always an item this collection subscribed to, so the cast holds; the
			// change is relayed to the scheduler as a label-item property change.
			var item = (AppointmentLabelItem)sender;
			string name = e.PropertyName;
			Scheduler.RaiseItemPropertyChanged(new ItemPropertyChangedEventArgs(ItemType.LabelItem, item, name));
		}
	}
}
