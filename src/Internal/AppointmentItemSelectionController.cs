/*
 * Keeps the set of selected appointment items in an observable collection and, through its change
 * handler, sets the IsSelected flag of every appointment view model in the active view. Callers
 * replace, extend or shrink the selection, or filter it by visible resources or time intervals.
 * Occurrences of a recurring series are matched by their pattern and recurrence index, not by
 * instance. An optional external list can be bound both ways to the collection through each item's
 * source object. The selection can be saved as links and later rebuilt from the scheduler's
 * current items, and SwitchSelection swaps it with a second, cached set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.Xpf.Core;
namespace DevExpress.Xpf.Scheduling.Internal {
	class AppointmentItemSelectionController {
		SchedulerControl scheduler;
		DXObservableCollection<AppointmentItem> selectedAppointments;
		IList selectedAppointmentsSource;
		bool allowAppointmentMultiSelect;
		/// <summary>
		/// Handle of the binding to SelectedAppointmentsSource; it is disposed before another list
		/// is bound or when the source is set to null.
		/// </summary>
		IDisposable selectedAppointmentsBinding;
		/// <summary>
		/// Links written by SaveSelectedAppointments and used once by RestoreSelectedAppointments;
		/// null means there is nothing to restore.
		/// </summary>
		List<AppointmentItemLink> savedSelection;
		/// <summary>
		/// Second selection set that SwitchSelection exchanges with the live one; it starts empty.
		/// </summary>
		List<AppointmentItem> cachedSelectedAppointments;
		public AppointmentItemSelectionController(bool allowAppointmentMultiSelect, SchedulerControl control) {
			DevExpress.Utils.Guard.ArgumentNotNull(control, "control");
			this.allowAppointmentMultiSelect = allowAppointmentMultiSelect;
			this.scheduler = control;
			this.selectedAppointments = new DXObservableCollection<AppointmentItem>();
			// This handler is the only place that pushes selection changes to the view models'
			// IsSelected flags.
			this.selectedAppointments.CollectionChanged += OnSelectedAppointmentsChanged;
			this.cachedSelectedAppointments = new List<AppointmentItem>();
		}
		public bool AllowAppointmentMultiSelect {
			get { return allowAppointmentMultiSelect; }
			// Turning multi-select off trims the current selection to its last item through
			// ValidateMultiSelect; turning it on leaves the selection as it is.
			set {
				if (allowAppointmentMultiSelect == value) return;
				allowAppointmentMultiSelect = value;
				ValidateMultiSelect();
			}
		}
		public DXObservableCollection<AppointmentItem> SelectedAppointments {
			get { return selectedAppointments; }
		}
		public IList SelectedAppointmentsSource {
			get { return selectedAppointmentsSource; }
			set {
				if (selectedAppointmentsSource == value)
					return;
				selectedAppointmentsSource = value;
				if (selectedAppointmentsBinding != null) {
					selectedAppointmentsBinding.Dispose();
					selectedAppointmentsBinding = null;
				}
				if (value != null) {
					// External list items are source objects: they become AppointmentItems through
					// the scheduler's lookup, and go back through AppointmentItem.SourceObject.
					selectedAppointmentsBinding = CollectionBindingHelper.Bind(selectedAppointments,
						ConvertToSelectedAppointmentItem, ConvertBackSelectedAppointmentItem, selectedAppointmentsSource, false, false);
				}
			}
		}
		public void ClearSelection() {
			selectedAppointments.Clear();
		}
		internal void SwitchSelection() {
			// Swap in three steps: copy the cache, refill the cache from the live set, then refill
			// the live set from the copy.
			List<AppointmentItem> temp = new List<AppointmentItem>(cachedSelectedAppointments);
			cachedSelectedAppointments.Clear();
			cachedSelectedAppointments.AddRange(selectedAppointments);
			// The handler is detached while the live set is refilled, so the swap itself does not
			// recompute any IsSelected flags.
			selectedAppointments.CollectionChanged -= OnSelectedAppointmentsChanged;
			selectedAppointments.Clear();
			selectedAppointments.AddRange(temp);
			selectedAppointments.CollectionChanged += OnSelectedAppointmentsChanged;
		}
		/// <summary>
		/// Replaces the whole selection with the given items in their order.
		/// </summary>
		internal void SelectAppointments(IEnumerable<AppointmentItem> appointments) {
			ClearSelection();
			selectedAppointments.AddRange(appointments);
		}
		internal void SelectSingleAppointment(AppointmentItem appointment) {
			ClearSelection();
			ContinueSelectionAppointment(appointment);
		}
		/// <summary>
		/// With multi-select off, the selection is cleared first, so only this item stays selected.
		/// </summary>
		internal void ContinueSelectionAppointment(AppointmentItem appointment) {
			if (!AllowAppointmentMultiSelect)
				selectedAppointments.Clear();
			selectedAppointments.Add(appointment);
		}
		internal void RemoveAppointmentSelection(AppointmentItem appointment) {
			int index = IndexOfSelectedAppointment(appointment);
			// Removes the matched item by its index, so an occurrence found through the pattern
			// and index is removed even if the selected instance is a different object.
			if (index != -1)
				selectedAppointments.RemoveAt(index);
		}
		internal bool IsAppointmentSelected(AppointmentItem appointment) {
			return IndexOfSelectedAppointment(appointment) >= 0;
		}
		/// <summary>
		/// Each item is removed as RemoveAppointmentSelection would remove it, and a pattern also
		/// takes its selected occurrences with it.
		/// </summary>
		internal void RemoveAppointmentsFromSelection(IEnumerable<AppointmentItem> appointments) {
			if (selectedAppointments.Count == 0)
				return;
			foreach (var appointment in appointments)
				RemoveAppointmentFromSelection(appointment);
		}
		internal void RemovePatternOccurrences(AppointmentItem pattern) {
			// Walks backwards so that RemoveAt never shifts an item that has not been checked yet.
			for (int i = selectedAppointments.Count - 1; i >= 0; i--) {
				// Removes items whose pattern is the given one, and also every selected item whose
				// own type is Pattern.
				if (scheduler.GetPattern(selectedAppointments[i]) == pattern || selectedAppointments[i].Type == AppointmentType.Pattern) {
					selectedAppointments.RemoveAt(i);
				}
			}
		}
		internal void UpdateSelectedAppointmentsByResources(IList<ResourceItem> visibleResources) {
			// When the only visible resource is the empty placeholder, the selection is left
			// untouched.
			if (visibleResources.Count == 1 && visibleResources[0] == ResourceItemEmpty.Resource)
				return;
			var ids = visibleResources.Select(r => r.Id);
			for (int i = selectedAppointments.Count - 1; i >= 0; i--) {
				object resourceId = selectedAppointments[i].ResourceId;
				// Items with a null ResourceId stay selected. For example, with visible ids {1,
				// 2}, an item with ResourceId 3 is removed and one with ResourceId 1 stays.
				if (resourceId != null && visibleResources.Count > 0 && !ids.Contains(resourceId)) {
					selectedAppointments.RemoveAt(i);
				}
			}
		}
		internal void UpdateSelectedAppointmentsByIntervals(TimeIntervalCollection visibleIntervals) {
			// An item stays only if its time range intersects at least one visible interval; an
			// empty interval collection removes every selected item.
			for (int i = selectedAppointments.Count - 1; i >= 0; i--) {
				bool interavlsIntersect = false;
				foreach (TimeInterval visibleInterval in visibleIntervals) {
					if (visibleInterval.IntersectsWithExcludingBoundsEx(DateTimeRangeHelper.ToTimeInterval(selectedAppointments[i])))
						interavlsIntersect = true;
				}
				if (!interavlsIntersect) {
					selectedAppointments.RemoveAt(i);
				}
			}
		}
		internal void UpdateSelectedAppointmentsByInterval(TimeInterval interval) {
			for (int i = selectedAppointments.Count - 1; i >= 0; i--) {
				if (!interval.IntersectsWithExcludingBoundsEx(DateTimeRangeHelper.ToTimeInterval(selectedAppointments[i])))
					selectedAppointments.RemoveAt(i);
			}
		}
		internal void SaveSelectedAppointments() {
			// Stores links rather than the items themselves, so each can be looked up again later
			// by source object, id or pattern and index.
			savedSelection = selectedAppointments.Select(x => AppointmentItemLink.Create(x)).ToList();
		}
		internal void RestoreSelectedAppointments() {
			if (savedSelection == null) return;
			// Links that no longer resolve are dropped, and Distinct keeps two links that resolve
			// to the same item from selecting it twice.
			var selection = savedSelection.Select(x => x.GetAppointment(scheduler)).Where(x => x != null).Distinct().ToList();
			SelectAppointments(selection);
			// Clearing the saved links makes a second restore do nothing until the next save.
			savedSelection = null;
		}
		/// <summary>
		/// Yields nothing while there is no active view or its visual data is not built.
		/// </summary>
		protected virtual IEnumerable<AppointmentViewModel> ObtainAllAppointmentViewModels() {
			if(scheduler.ActiveView == null || scheduler.ActiveView.VisualData == null)
				return Enumerable.Empty<AppointmentViewModel>();
			return scheduler.ActiveView.VisualData.AllAppointments;
		}
		AppointmentItem ConvertToSelectedAppointmentItem(object arg) {
			AppointmentItem item = scheduler.GetAppointmentItemBySourceObject(arg);
			return item;
		}
		object ConvertBackSelectedAppointmentItem(AppointmentItem arg) {
			return arg.SourceObject;
		}
		/// <summary>
		/// Recomputes the flag for every view model in the view, not only for the items that
		/// changed.
		/// </summary>
		void OnSelectedAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			var viewModels = ObtainAllAppointmentViewModels();
			if(viewModels == null)
				return;
			foreach(var viewModel in viewModels) {
				viewModel.IsSelected = IsAppointmentSelected(viewModel.Appointment);
			}
		}
		void ValidateMultiSelect() {
			int newLen = selectedAppointments.Count;
			// Keeps only the newest item: with 3 selected, i runs 1 then 0, and the item at index
			// 2 remains.
			if (!allowAppointmentMultiSelect && newLen > 1) {
				for (int i = newLen - 2; i >= 0; i--)
					selectedAppointments.RemoveAt(i);
			}
		}
		#region Read
		/// <summary>
		/// Throws for null. In the list view, and for normal items and changed occurrences, the
		/// item is matched as itself. Occurrences and deleted occurrences are matched by pattern
		/// and index. Outside the list view any other type, such as Pattern, returns -1.
		/// </summary>
		int IndexOfSelectedAppointment(AppointmentItem appointment) {
			ValidateAppointment(appointment);
			if (scheduler.ActiveView is ListView)
				return selectedAppointments.IndexOf(appointment);
			if (appointment.Type == AppointmentType.Normal || appointment.Type == AppointmentType.ChangedOccurrence)
				return selectedAppointments.IndexOf(appointment);
			if (appointment.Type == AppointmentType.Occurrence || appointment.Type == AppointmentType.DeletedOccurrence) {
				return IndexOfSelectedOccurrence(appointment);
			}
			return -1;
		}
		int IndexOfSelectedOccurrence(AppointmentItem appointment) {
			// Without a pattern, an occurrence cannot be matched and counts as not selected.
			AppointmentItem pattern = scheduler.GetPattern(appointment);
			if (pattern == null)
				return -1;
			int recurrenceIndex = appointment.RecurrenceIndex;
			for (int i = 0; i < selectedAppointments.Count; i++) {
				AppointmentItem theSelectedAppointmentItem = selectedAppointments[i];
				if (IsTheSameOccurrence(pattern, recurrenceIndex, theSelectedAppointmentItem))
					return i;
			}
			return -1;
		}
		bool IsTheSameOccurrence(AppointmentItem recurrencePattern, int recurrenceIndex, AppointmentItem occurrence) {
			return scheduler.GetPattern(occurrence) == recurrencePattern && occurrence.RecurrenceIndex == recurrenceIndex;
		}
		void ValidateAppointment(AppointmentItem appointment) {
			if (appointment == null)
				Exceptions.ThrowArgumentException("appointment", appointment);
		}
		#endregion
		#region Write
		void RemoveAppointmentFromSelection(AppointmentItem appointment) {
			RemoveAppointmentSelection(appointment);
			if (appointment.Type == AppointmentType.Pattern) {
				RemovePatternOccurrences(appointment);
			}
		}
		#endregion
		abstract class AppointmentItemLink {
			/// <summary>
			/// Only the Occurrence type gets an occurrence link; all other types, patterns and
			/// changed occurrences included, are stored by id and source object.
			/// </summary>
			public static AppointmentItemLink Create(AppointmentItem apt)
			{
				if (apt.Type == AppointmentType.Occurrence)
					return new OccurrenceItemLink(apt);
				return new NormalAppointmentItemLink(apt);
			}
			public abstract AppointmentItem GetAppointment(SchedulerControl scheduler);
			public AppointmentItemLink(AppointmentItem item) { }
		}
		class OccurrenceItemLink : AppointmentItemLink {
			public OccurrenceItemLink(AppointmentItem apt) : base(apt) {
				RecurrenceIndex = apt.RecurrenceIndex;
				RecurrenceId = apt.RecurrenceInfoId;
			}
			int RecurrenceIndex { get; set; }
			object RecurrenceId { get; set; }
			/// <summary>
			/// Rebuilds the occurrence from the saved pattern id and recurrence index; it returns
			/// null when there is no data source or the pattern is gone.
			/// </summary>
			public override AppointmentItem GetAppointment(SchedulerControl scheduler) {
				var dataSource = scheduler.DataSource;
				if (dataSource == null)
					return null;
				var recurringApt = scheduler.GetPattern(RecurrenceId);
				if (recurringApt == null) return null;
				return scheduler.GetOccurrenceOrException(recurringApt, RecurrenceIndex);
			}
		}
		class NormalAppointmentItemLink : AppointmentItemLink {
			public NormalAppointmentItemLink(AppointmentItem apt) : base(apt) {
				Id = apt.Id;
				// The weak reference lets the saved link exist without keeping the source object
				// alive.
				SourceObject = new WeakReference(apt.SourceObject);
			}
			WeakReference SourceObject { get; set; }
			object Id { get; set; }
			public override AppointmentItem GetAppointment(SchedulerControl scheduler) {
				if (scheduler == null) return null;
				AppointmentItem item = null;
				// The source object is tried first while it is still alive; the id is the fallback
				// when that lookup fails or the object was collected.
				if (SourceObject.Target != null)
					item = scheduler.GetAppointmentItemBySourceObject(SourceObject.Target);
				if (item == null && Id != null)
					item = scheduler.GetAppointmentItemById(Id);
				return item;
			}
		}
	}
}
