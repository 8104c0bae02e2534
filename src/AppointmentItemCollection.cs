using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scheduler's appointments. Each item is joined to the scheduler as it enters; bound to
	/// a data source, the items follow DataTimeSavingMode and ResourceSharing of the source. The
	/// collection keeps the series of its patterns and the tree that finds the appointments of an
	/// interval in step with its items.
	/// </summary>
	public class AppointmentItemCollection : SchedulerBoundCollectionBase<AppointmentItem> {
		/// <summary>
		/// How an item entered the series and the tree, so that it leaves them the same way after
		/// it changed.
		/// </summary>
		class Registration {
			public AppointmentType Type;
			public object RecurrenceInfoId;
			public int RecurrenceIndex;
			public DateTimeRange? TreeInterval;
		}
		readonly Dictionary<AppointmentItem, Registration> registrations = new Dictionary<AppointmentItem, Registration>();
		public AppointmentItemCollection(SchedulerControl scheduler)
			: base(scheduler) {
			PatternController = new PatternController((pattern, index, start) => pattern.CreateOccurrence(index, start), occurrence => occurrence.AssignRecurrenceInfoFromPattern(null));
			TreeController = new AppointmentTreeController(PatternController);
		}
		/// <summary>
		/// Whether an appointment is new: not one of the scheduler's yet.
		/// </summary>
		public bool IsNew(AppointmentItem appointment) {
			return !Contains(appointment);
		}
		internal PatternController PatternController { get; private set; }
		internal AppointmentTreeController TreeController { get; private set; }
		/// <summary>
		/// A pattern enters the series of its id and the tree at the span of its series; a changed
		/// or deleted occurrence enters its series only; any other item enters the tree at its
		/// interval.
		/// </summary>
		void Register(AppointmentItem item) {
			Registration registration = new Registration { Type = item.Type, RecurrenceInfoId = item.RecurrenceInfoId, RecurrenceIndex = item.RecurrenceIndex };
			registrations[item] = registration;
			if(item.Type == AppointmentType.Pattern) {
				if(item.RecurrenceInfoId == null)
					return;
				PatternController.Add(item.RecurrenceInfoId, item);
				registration.TreeInterval = item.QueryInterval;
			} else if(item.Type == AppointmentType.ChangedOccurrence || item.Type == AppointmentType.DeletedOccurrence)
				PatternController.AddException(item.RecurrenceInfoId, item.RecurrenceIndex, item);
			else
				registration.TreeInterval = item.Interval;
			if(registration.TreeInterval.HasValue)
				TreeController.Add(registration.TreeInterval.Value, item);
		}
		void Unregister(AppointmentItem item) {
			Registration registration;
			if(!registrations.TryGetValue(item, out registration))
				return;
			registrations.Remove(item);
			if(registration.TreeInterval.HasValue)
				TreeController.Remove(registration.TreeInterval.Value, item);
			if(registration.Type == AppointmentType.Pattern)
				PatternController.Remove(registration.RecurrenceInfoId, false);
			else if(registration.Type == AppointmentType.ChangedOccurrence || registration.Type == AppointmentType.DeletedOccurrence)
				PatternController.RemoveException(registration.RecurrenceInfoId, registration.RecurrenceIndex);
		}
		/// <summary>
		/// A pattern whose series widened or narrowed moves in the tree; a change of what places an
		/// item registers it anew.
		/// </summary>
		void UpdateRegistration(AppointmentItem item, string propertyName) {
			Registration registration;
			if(!registrations.TryGetValue(item, out registration))
				return;
			if(propertyName == "QueryInterval") {
				if(!registration.TreeInterval.HasValue)
					return;
				TreeController.Remove(registration.TreeInterval.Value, item);
				registration.TreeInterval = item.QueryInterval;
				TreeController.Add(item.QueryInterval, item);
				return;
			}
			if(propertyName == "Type" && item.Type == AppointmentType.Occurrence) {
				// An exception set back to an occurrence leaves, with its source object: its
				// series yields that occurrence again.
				Remove(item);
				return;
			}
			if(propertyName == "Type" || propertyName == "Start" || propertyName == "End" || propertyName == "RecurrenceInfo" || propertyName == "RecurrenceInfoId" || propertyName == "RecurrenceIndex") {
				Unregister(item);
				Register(item);
			}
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
		protected override void SetItem(int index, AppointmentItem item) {
			InitItem(item);
			base.SetItem(index, item);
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
			if(e.OldItems != null) {
				foreach(AppointmentItem item in e.OldItems) {
					item.PropertyChanged -= OnItemPropertyChanged;
					Unregister(item);
				}
			}
			if(e.NewItems != null) {
				foreach(AppointmentItem item in e.NewItems) {
					item.PropertyChanged += OnItemPropertyChanged;
					Register(item);
				}
			}
			Scheduler.RaiseItemsCollectionChanged(new ItemsCollectionChangedEventArgs(ItemType.AppointmentItem, e, this));
		}
		protected override void OnCollectionClearing() {
			foreach(AppointmentItem item in this)
				item.PropertyChanged -= OnItemPropertyChanged;
			registrations.Clear();
			TreeController.Clear();
			PatternController.Clear(true);
			base.OnCollectionClearing();
		}
		void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			UpdateRegistration((AppointmentItem)sender, e.PropertyName);
			Scheduler.RaiseItemPropertyChanged(new ItemPropertyChangedEventArgs(ItemType.AppointmentItem, sender, e.PropertyName));
		}
	}
}
