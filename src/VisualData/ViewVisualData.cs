/*
 * Keeps lists of cell containers in step with a new sequence of interval and resource pairs, and
 * gives view data its shared cell, scroll and selection handling.
 * ContainerByIntervalResourceBuilder reuses matching containers, creates new ones where the
 * sequence differs and trims the surplus, and can mirror those edits into parallel lists.
 * ViewVisualData holds cell size, scroll offsets and the count of visible resources. It drives all
 * cell containers through their states: ClearCells marks non-empty containers Dirty,
 * InvalidateCells and ProcessCells act on Dirty ones, and InvalidateAppointments acts only after a
 * container reaches LayoutContextProcessed. Scheduler change actions decide when cells are
 * rebuilt, when selection is refreshed and when buttons are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.VisualData {
	internal static class ContainerByIntervalResourceBuilder {
		internal static void BuildIncrementally<T>(List<DateTimeRangeResource> newIntervalResources, IList<T> containers, Func<DateTimeRangeResource, T> create)
			where T : IIntervalResource
		{
			BuildIncrementallyCore<T>(newIntervalResources, containers, create, null, null, null, null);
		}
		/// <summary>
		/// The update callback runs on each container that is kept because it already matches.
		/// </summary>
		internal static void BuildIncrementally<T>(List<DateTimeRangeResource> newIntervalResources, IList<T> containers, Func<DateTimeRangeResource, T> create, Action<T> update)
			where T : IIntervalResource {
			BuildIncrementallyCore<T>(newIntervalResources, containers, create, null, null, null, update);
		}
		/// <summary>
		/// Only containers1 is compared with the new pairs. containers2 receives the same appends,
		/// inserts and removals by index, so it must start with the same length and order as
		/// containers1.
		/// </summary>
		internal static void BuildIncrementally<T1, T2>(List<DateTimeRangeResource> newIntervalResources, 
			IList<T1> containers1, Func<DateTimeRangeResource, T1> create1,
			IList<T2> containers2, Func<DateTimeRangeResource, T2> create2)
			where T1 : IIntervalResource
			where T2 : IIntervalResource
		{
			Action<DateTimeRangeResource> add = (x) => { containers2.Add(create2(x)); };
			Action<DateTimeRangeResource, int> insert = (x, i) => { containers2.Insert(i, create2(x)); };
			Action<int> remove = (i) => { containers2.RemoveAt(i); };
			BuildIncrementallyCore<T1>(newIntervalResources, containers1, create1, add, insert, remove, null);
		}
		/// <summary>
		/// Same as the two-list form, with containers2 and containers3 both mirroring containers1
		/// by index. No update callback is passed.
		/// </summary>
		internal static void BuildIncrementally<T1, T2, T3>(List<DateTimeRangeResource> newIntervalResources,
			IList<T1> containers1, Func<DateTimeRangeResource, T1> create1,
			IList<T2> containers2, Func<DateTimeRangeResource, T2> create2,
			IList<T3> containers3, Func<DateTimeRangeResource, T3> create3)
			where T1 : IIntervalResource
			where T2 : IIntervalResource
			where T3 : IIntervalResource
		{
			Action<DateTimeRangeResource> add = (x) => { containers2.Add(create2(x)); containers3.Add(create3(x)); };
			Action<DateTimeRangeResource, int> insert = (x, i) => { containers2.Insert(i, create2(x)); containers3.Insert(i, create3(x)); };
			Action<int> remove = (i) => { containers2.RemoveAt(i); containers3.RemoveAt(i); };
			BuildIncrementallyCore<T1>(newIntervalResources, containers1, create1, add, insert, remove, null);
		}
		/// <summary>
		/// Walks the new pairs by index. A matching container is kept, and a mismatch gets a new
		/// container inserted before the old one, which then moves down to be compared with the
		/// next pair. Anything past the new count is removed. For example, [A,B,C] against [A,X,B]
		/// keeps A, inserts X, keeps B, then removes the trailing C. With [A,B,C] against [A,C],
		/// the inserted C replaces B and both old entries are trimmed.
		/// </summary>
		static void BuildIncrementallyCore<T>(
			List<DateTimeRangeResource> newIntervalResources, 
			IList<T> containers,
			Func<DateTimeRangeResource, T> createContainerHandler,
			Action<DateTimeRangeResource> add,
			Action<DateTimeRangeResource, int> insert,
			Action<int> remove,
			Action<T> update)
			where T : IIntervalResource
		{
			int newCount = newIntervalResources.Count;
			for(int i = 0; i < newCount; i++) {
				DateTimeRangeResource intervalResource = newIntervalResources[i];
				// The list is shorter than the new sequence, so the new container is appended.
				if(containers.Count <= i) {
					containers.Add(createContainerHandler(intervalResource));
					if(add != null)
						add(intervalResource);
				}
				else {
					T container = containers[i];
					if(intervalResource.Equals(container.Interval, container.Resource)) {
						if(update != null)
							update(container);
						continue;
					}
					containers.Insert(i, createContainerHandler(intervalResource));
					if(insert != null)
						insert(intervalResource, i);
				}
			}
			int oldCount = containers.Count;
			// Runs oldCount minus newCount times. Every pass removes at index newCount, because
			// each removal shifts the remaining tail down.
			for(int i = newCount; i < oldCount; i++) {
				containers.RemoveAt(newCount);
				if(remove != null)
					remove(newCount);
			}
		}
	}
	public abstract class ViewVisualData : DevExpress.Mvvm.BindableBase, IViewVisualData {
		/// <summary>
		/// Cell sizes stay NaN until a layout sets them.
		/// </summary>
		private double cellWidth = Double.NaN, cellHeight = Double.NaN;
		private double resourcesCount;
		private double vertScrollOffset;
		private double horzScrollOffset;
		private SchedulerViewBase view;
		protected ViewVisualData(SchedulerViewBase view) {
			this.view = view;
			OnZoomGestureCommand = new Mvvm.DelegateCommand<ZoomGestureEventArgs>(OnZoomGesture);
		}
		public double ResourcesCount {
			get { return resourcesCount; }
			private set { SetProperty(ref resourcesCount, value, "ResourcesCount"); }
		}
		public double CellWidth {
			get { return cellWidth; }
			set {
				// The changed callback runs when SetProperty stores a different value, which lets
				// subclasses react through the virtual hooks.
				SetProperty(ref cellWidth, value, "CellWidth", new Action(() => {
					OnCellWidthChanged();
				}));
			}
		}
		public double CellHeight {
			get { return cellHeight; }
			set {
				SetProperty(ref cellHeight, value, "CellHeight", new Action(() => {
					OnCellHeightChanged();
				}));
			}
		}
		public double VerticalScrollOffset {
			get { return vertScrollOffset; }
			set {
				SetProperty(ref vertScrollOffset, value, "VerticalScrollOffset", new Action(() => {
					OnVerticalScrollOffsetChanged();
				}));
			}
		}
		public double HorizontalScrollOffset {
			get { return horzScrollOffset; }
			set {
				SetProperty(ref horzScrollOffset, value, "HorizontalScrollOffset", new Action(() => {
					OnHorizontalScrollOffsetChanged();
				}));
			}
		}
		/// <summary>
		/// Skips containers whose Appointments is null.
		/// </summary>
		IEnumerable<AppointmentViewModel> IViewVisualData.AllAppointments {
			get { return AllCellContainers.Where(x=>x.Appointments != null).SelectMany(x=>x.Appointments); }
		}
		internal abstract IEnumerable<ICellContainerViewModel> AllCellContainers { get; }
		public DevExpress.Mvvm.DelegateCommand<ZoomGestureEventArgs> OnZoomGestureCommand { get; private set; }
		internal SchedulerViewBase View { get { return view; } }
		internal abstract void CreateCellContainers();
		protected abstract void CreateNavigationCommands();
		/// <summary>
		/// Does nothing without a view or while no resources are visible.
		/// </summary>
		internal void UpdateNavigationButtons() {
			if(view == null)
				return;
			IList<ResourceItem> resources = view.VisibleResources;
			if(resources == null || resources.Count == 0)
				return;
			CreateNavigationCommands();
		}
		internal virtual void UpdateMoreButtons() {
		}
		internal virtual void SetFirstVisibleResourceIndex() {
		}
		internal virtual void UpdateCurrentTime() {
		}
		/// <summary>
		/// Returns null when nothing is selected or there are no containers. Otherwise it returns a
		/// lazy filter of the containers that intersect the selection.
		/// </summary>
		internal IEnumerable<ICellContainerViewModel> TryGetSelectedContainers() {
			TimeInterval viewSelection = view.SelectedInterval;
			if(viewSelection == null)
				return null;
			IEnumerable<ICellContainerViewModel> cellContainers = AllCellContainers;
			return cellContainers == null ? null : cellContainers.Where((x) => x.IsIntersectSelection(viewSelection));
		}
		
		internal void ClearDragResizeAppointments() {
			AllCellContainers.Where((c) => c.State != ContainerState.Empty).ForEach((c) => c.ClearDragResizeAppointments());
		}
		internal void CalculateDragResizeAppointments(AppointmentsCache cache) {
			AllCellContainers.Where((c) => c.State != ContainerState.Empty).ForEach((c) => c.CalculateDragResizeAppointments(cache));
		}
		internal void UpdateAppointmentsDragDropEffects(DragDropEffects effects) {
			AllCellContainers.Where((c) => c.State != ContainerState.Empty).ForEach((c) => c.UpdateAppointmentDragDropEffects(effects));
		}

		/// <summary>
		/// Rebuilds containers when the visible intervals change, or when visible resources change
		/// under grouping. Without grouping, a resource change alone does not rebuild them.
		/// </summary>
		internal void CreateCells(SchedulerChangeActions actions) {
			if(SchedulerChangeActionsHelper.Contains(actions, SchedulerChangeActions.RaiseVisibleIntervalsChanged) || 
				(SchedulerChangeActionsHelper.Contains(actions, SchedulerChangeActions.UpdateVisibleResources) && view.GroupType != SchedulerGroupType.None)) {
				CreateCellContainers();
				InvalidateCells();
			}
		}
		internal void UpdateCellSelection(SchedulerChangeActions actions) {
			if (SchedulerChangeActionsHelper.Contains(actions, SchedulerChangeActions.UpdateCellSelection))
				UpdateCellSelection();
		}
		internal void UpdateButtons(SchedulerChangeActions actions) {
			if(SchedulerChangeActionsHelper.Contains(actions, SchedulerChangeActions.UpdateNavigationButtons))
				UpdateNavigationButtons();
			if(SchedulerChangeActionsHelper.Contains(actions, SchedulerChangeActions.UpdateMoreButtons))
				UpdateMoreButtons();
		}

		/// <summary>
		/// Only non-empty containers become Dirty. This is the state that InvalidateCells and
		/// ProcessCells look for.
		/// </summary>
		internal void ClearCells() {
			AllCellContainers.Where((c) => c.State != ContainerState.Empty).ForEach((c) => c.SetDirtyState());
		}
		internal void InvalidateCells() {
			AllCellContainers.Where((c) => c.State == ContainerState.Dirty).ForEach((c) => c.InvalidateCells());
		}
		/// <summary>
		/// Reaches only containers already moved to LayoutContextProcessed, so ProcessCells must
		/// run first.
		/// </summary>
		internal void InvalidateAppointments() {
			AllCellContainers.Where((c) => c.State == ContainerState.LayoutContextProcessed).ForEach((c) => c.InvalidateAppointments());
		}
		internal void ProcessCells() {
			AllCellContainers.Where((c) => c.State == ContainerState.Dirty).ForEach((c) => c.SetLayoutContextProcessedState());
		}
		/// <summary>
		/// Marks as processed every container holding the given appointment, whatever its current
		/// state.
		/// </summary>
		internal void ProcessCells(AppointmentItem appointment) {
			AllCellContainers.Where((c) => c.Contains(appointment)).ForEach((c) => c.SetLayoutContextProcessedState());
		}
		protected void UpdateCellSelection() {
			foreach(ICellContainerViewModel container in AllCellContainers) 
				UpdateContainerSelection(container);
		}
		internal virtual void UpdateContainerSelection(ICellContainerViewModel container) {
			container.UpdateSelection(View.SelectedInterval, View.SelectedResource);
		}
		protected virtual void OnVerticalScrollOffsetChanged() { }
		protected virtual void OnHorizontalScrollOffsetChanged() { }
		protected virtual void OnCellWidthChanged() { }
		protected virtual void OnCellHeightChanged() { }
		/// <summary>
		/// Zero when the view reports no visible resources.
		/// </summary>
		protected void UpdateResourcesCount() {
			IList<ResourceItem> resources = View.VisibleResources;
			ResourcesCount = resources == null ? 0 : resources.Count;
		}
		/// <summary>
		/// Pinching below 0.9 moves to the next view, and spreading above 1.1 moves to the previous
		/// one. A scale between the two, such as 1.05, does nothing.
		/// </summary>
		void OnZoomGesture(ZoomGestureEventArgs ea) {
			double scale = ea.Scale;
			if(scale < 0.9)
				View.Scheduler.SwitchToNextView();
			else if(scale > 1.1)
				View.Scheduler.SwitchToPrevView();
		}
	}
}
