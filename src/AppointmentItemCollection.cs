using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scheduler's appointments. Each item is joined to the scheduler as it enters; bound to
	/// a data source, the items follow DataTimeSavingMode and ResourceSharing of the source.
	/// </summary>
	public class AppointmentItemCollection : SchedulerBoundCollectionBase<AppointmentItem> {
		public AppointmentItemCollection(SchedulerControl scheduler)
			: base(scheduler) {
		}
		public DateTimeSavingMode DateTimeSavingMode { get; private set; }
		public bool ResourceSharing { get; private set; }
		/// <summary>
		/// Takes both options from the scheduler's data source (their defaults without one) and
		/// makes the bound items anew when they changed.
		/// </summary>
		internal void UpdateResourceSharingAndDateTimeSavingMode() {
			DataSource dataSource = Scheduler.DataSource;
			DateTimeSavingMode mode = dataSource == null ? DateTimeSavingMode.Storage : dataSource.DateTimeSavingMode;
			bool sharing = dataSource != null && dataSource.ResourceSharing;
			if(mode == DateTimeSavingMode && sharing == ResourceSharing)
				return;
			DateTimeSavingMode = mode;
			ResourceSharing = sharing;
			if(IsBound)
				Reload();
		}
		void InitItem(AppointmentItem item) {
			item.Init(Scheduler, Scheduler.TimeZoneEngine, DateTimeSavingMode, ResourceSharing);
		}
		protected override AppointmentItem CreateItemCore(object sourceObject) {
			var item = new AppointmentItem();
			InitItem(item);
			item.Bind(sourceObject, Mappings);
			return item;
		}
		protected override void SetSourceObject(AppointmentItem item, object sourceObject) {
			InitItem(item);
			base.SetSourceObject(item, sourceObject);
		}
		protected override void InsertItem(int index, AppointmentItem item) {
			InitItem(item);
			base.InsertItem(index, item);
		}
		protected override object CreateSourceObjectCore() {
			DataSource dataSource = Scheduler.DataSource;
			if(dataSource == null)
				return base.CreateSourceObjectCore();
			CreateSourceObjectEventArgs e = new CreateSourceObjectEventArgs(ItemType.AppointmentItem);
			dataSource.RaiseCreateSourceObject(e);
			return e.Instance ?? base.CreateSourceObjectCore();
		}
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			Scheduler.RaiseItemsCollectionChanged(new ItemsCollectionChangedEventArgs(ItemType.AppointmentItem, e, this));
			if(e.OldItems != null) {
				foreach(AppointmentItem item in e.OldItems)
					item.PropertyChanged -= OnItemPropertyChanged;
			}
			if(e.NewItems != null) {
				foreach(AppointmentItem item in e.NewItems)
					item.PropertyChanged += OnItemPropertyChanged;
			}
		}
		protected override void OnCollectionClearing() {
			foreach(AppointmentItem item in this)
				item.PropertyChanged -= OnItemPropertyChanged;
			base.OnCollectionClearing();
		}
		void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			Scheduler.RaiseItemPropertyChanged(new ItemPropertyChangedEventArgs(ItemType.AppointmentItem, sender, e.PropertyName));
		}
	}
}
