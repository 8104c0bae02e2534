/*
 * Maintains the scheduler's appointment status items. When the scheduler raises Initialized and
 * the collection is neither bound nor filled, five default status items of dedicated subclasses
 * are added in one AddRange call. Unlike the label collection, it does not react to scheduler
 * property changes and applies no colors. Collection changes are reported to the scheduler as
 * status-item changes. Added items are subscribed so their property edits reach the scheduler, and
 * removed items are unsubscribed.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Tuple31 = System.Tuple<System.Type, int, DevExpress.Xpf.Scheduling.Common.SchedulerStringId>;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	public class AppointmentStatusItemCollection : SchedulerBoundCollectionBase<AppointmentStatusItem> {
		/// <summary>
		/// Describes the built-in statuses as triples of item type, numeric id 0 through 4, and
		/// caption string id. The attribute hides it from editor member lists.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Tuple31[] CreateDefaultItemInfos() {
			return new[] {
				new Tuple31(typeof(FreeAppointmentStatusItem), 0, SchedulerStringId.Caption_Free),
				new Tuple31(typeof(TentativeAppointmentStatusItem), 1, SchedulerStringId.Caption_Tentative),
				new Tuple31(typeof(BusyAppointmentStatusItem), 2, SchedulerStringId.Caption_Busy),
				new Tuple31(typeof(OutOfOfficeAppointmentStatusItem), 3, SchedulerStringId.Caption_OutOfOffice),
				new Tuple31(typeof(WorkingElsewhereAppointmentStatusItem), 4, SchedulerStringId.Caption_WorkingElsewhere)
			};
		}
		/// <summary>
		/// Creates the same five statuses directly as instances of their subclasses, so any id and
		/// caption come from those types' own code.
		/// </summary>
		static AppointmentStatusItem[] CreateDefaultItems() {
			return new AppointmentStatusItem[] {
				new FreeAppointmentStatusItem(),
				new TentativeAppointmentStatusItem(),
				new BusyAppointmentStatusItem(),
				new OutOfOfficeAppointmentStatusItem(),
				new WorkingElsewhereAppointmentStatusItem()
			};
		}
		public AppointmentStatusItemCollection(SchedulerControl scheduler)
			: base(scheduler) {
			scheduler.Initialized += OnInitialized;
		}
		void OnInitialized(object sender, EventArgs e) {
			// Defaults are skipped when a source is bound or items already exist, so user-supplied
			// statuses are never mixed with the built-in ones.
			if(IsBound || Count != 0)
				return;
			AddRange(CreateDefaultItems());
		}
		protected override AppointmentStatusItem CreateItemCore(object sourceObject) {
			var item = new AppointmentStatusItem();
			item.Bind(sourceObject, Mappings);
			return item;
		}
		/// <summary>
		/// Lets the data source supply the backing object through its create-source-object event,
		/// tagged as a status item. The base implementation is used when there is no data source or
		/// no handler sets Instance.
		/// </summary>
		protected override object CreateSourceObjectCore() {
			DataSource dataSource = Scheduler.DataSource;
			if(dataSource == null)
				return base.CreateSourceObjectCore();
			CreateSourceObjectEventArgs e = new CreateSourceObjectEventArgs(ItemType.StatusItem);
			dataSource.RaiseCreateSourceObject(e);
			return e.Instance ?? base.CreateSourceObjectCore();
		}
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			// The scheduler is notified before subscriptions change. Removed items are detached
			// first, so an item replaced by itself ends up subscribed once.
			base.OnCollectionChanged(e);
			Scheduler.RaiseItemsCollectionChanged(new ItemsCollectionChangedEventArgs(ItemType.StatusItem, e, this));
			if(e.OldItems != null) {
				foreach(AppointmentStatusItem item in e.OldItems)
					Unsubscribe(item);
			}
			if(e.NewItems != null) {
				foreach(AppointmentStatusItem item in e.NewItems) {
					Subscribe(item);
				}
			}
		}
		#region PropertyChanged Notify
		void Subscribe(AppointmentStatusItem item) {
			item.PropertyChanged += OnItemPropertyChanged;
		}
		void Unsubscribe(AppointmentStatusItem item) {
			item.PropertyChanged -= OnItemPropertyChanged;
		}
		/// <summary>
		/// Relays each subscribed item's property change to the scheduler as a status-item change.
		/// </summary>
		void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			var item = (AppointmentStatusItem)sender;
			string name = e.PropertyName;
			Scheduler.RaiseItemPropertyChanged(new ItemPropertyChangedEventArgs(ItemType.StatusItem, item, name));
		}
		#endregion
	}
}
