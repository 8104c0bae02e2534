using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// What a list or agenda view shows: the view models of the appointments of its intervals,
	/// the ones selected in the grid (kept in step with the scheduler's selection) and the
	/// focused one.
	/// </summary>
	public abstract class ListViewVisualDataBase : BindableBase, IViewVisualData {
		readonly ListViewBase view;
		IEnumerable<AppointmentViewModel> allAppointments;
		readonly ObservableCollection<AppointmentViewModel> selectedAppointments = new ObservableCollection<AppointmentViewModel>();
		readonly Locker selectionLocker = new Locker();
		bool isSubscribed;
		protected ListViewVisualDataBase(ListViewBase view) {
			this.view = view;
			selectedAppointments.CollectionChanged += OnSelectedAppointmentsChanged;
			if(Scheduler != null)
				Scheduler.SelectedAppointments.CollectionChanged += OnSchedulerSelectedAppointmentsChanged;
			isSubscribed = true;
			InvalidateAppointments();
		}
		protected ListViewBase View { get { return view; } }
		protected SchedulerControl Scheduler { get { return view.Scheduler; } }
		public IEnumerable<AppointmentViewModel> AllAppointments {
			get { return allAppointments; }
			private set { SetProperty(ref allAppointments, value, () => AllAppointments); }
		}
		/// <summary>
		/// The appointments selected in the grid.
		/// </summary>
		public ObservableCollection<AppointmentViewModel> SelectedAppointments { get { return selectedAppointments; } }
		public abstract AppointmentViewModel FocusedAppointment { get; set; }
		/// <summary>
		/// The focused row's appointment is the one selected in the grid, and so the scheduler's.
		/// </summary>
		protected void OnFocusedAppointmentChanged() {
			selectionLocker.DoLockedActionIfNotLocked(() => {
				selectedAppointments.Clear();
				if(FocusedAppointment != null)
					selectedAppointments.Add(FocusedAppointment);
			});
		}
		/// <summary>
		/// The scheduler's first selected appointment is focused in the grid.
		/// </summary>
		void OnSchedulerSelectedAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			selectionLocker.DoLockedActionIfNotLocked(() => {
				AppointmentItem appointment = Scheduler.SelectedAppointments.FirstOrDefault();
				FocusedAppointment = appointment == null || AllAppointments == null ? null : AllAppointments.FirstOrDefault(x => x.Appointment == appointment);
			});
		}
		protected abstract void AddSelection(IEnumerable<AppointmentViewModel> newItems);
		protected abstract void RemoveSelection(IEnumerable<AppointmentViewModel> oldItems);
		protected abstract void ResetSelection();
		internal abstract UIElement TryGetContextMenuAppointmentElement();
		protected abstract DependencyObject GetParentElement();
		/// <summary>
		/// The view models of the appointments of each of the view's intervals, in order; the
		/// grid, losing its row, keeps the scheduler's selection, whose new row it focuses.
		/// </summary>
		internal void InvalidateAppointments() {
			if(Scheduler == null)
				return;
			var result = new ObservableCollection<AppointmentViewModel>();
			foreach(DateTimeRange interval in view.GetIntervals())
				foreach(AppointmentItem appointment in view.GetLayoutAppointments(interval).OrderBy(x => x.Start))
					result.Add(AppointmentViewModelCalculator.CreateViewModel(Scheduler, interval, appointment));
			selectionLocker.DoLockedAction(() => AllAppointments = result);
			OnSchedulerSelectedAppointmentsChanged(null, null);
		}
		/// <summary>
		/// Focuses the first view model of the appointment.
		/// </summary>
		internal void MakeAppointmentVisible(AppointmentItem appointment) {
			if(AllAppointments == null)
				return;
			AppointmentViewModel viewModel = AllAppointments.FirstOrDefault(x => x.Appointment == appointment);
			if(viewModel != null)
				FocusedAppointment = viewModel;
		}
		/// <summary>
		/// The grid of the view, when it is shown.
		/// </summary>
		internal GridControl TryGetGridControl() {
			DependencyObject parent = GetParentElement();
			return parent == null ? null : parent as GridControl ?? LayoutTreeHelper.GetVisualChildren(parent).OfType<GridControl>().FirstOrDefault();
		}
		/// <summary>
		/// Stops carrying the grid's selection to the scheduler.
		/// </summary>
		internal void UnSubscribeAppointmentsSelection() {
			if(!isSubscribed)
				return;
			selectedAppointments.CollectionChanged -= OnSelectedAppointmentsChanged;
			if(Scheduler != null)
				Scheduler.SelectedAppointments.CollectionChanged -= OnSchedulerSelectedAppointmentsChanged;
			isSubscribed = false;
		}
		void OnSelectedAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(Scheduler == null)
				return;
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
					AddSelection(e.NewItems.Cast<AppointmentViewModel>());
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveSelection(e.OldItems.Cast<AppointmentViewModel>());
					break;
				case NotifyCollectionChangedAction.Replace:
					RemoveSelection(e.OldItems.Cast<AppointmentViewModel>());
					AddSelection(e.NewItems.Cast<AppointmentViewModel>());
					break;
				case NotifyCollectionChangedAction.Reset:
					ResetSelection();
					break;
			}
		}
	}
	/// <summary>
	/// What the agenda shows: day by day, the appointments that each day holds, an appointment
	/// over several days once a day.
	/// </summary>
	public class AgendaViewVisualData : ListViewVisualDataBase {
		AppointmentViewModel focusedAppointment;
		public AgendaViewVisualData(AgendaView view)
			: base(view) {
		}
		public override AppointmentViewModel FocusedAppointment { get { return focusedAppointment; } set { SetProperty(ref focusedAppointment, value, "FocusedAppointment", OnFocusedAppointmentChanged); } }
		protected override void AddSelection(IEnumerable<AppointmentViewModel> newItems) {
			foreach(AppointmentViewModel viewModel in newItems)
				if(!Scheduler.SelectedAppointments.Contains(viewModel.Appointment))
					Scheduler.SelectedAppointments.Add(viewModel.Appointment);
		}
		protected override void RemoveSelection(IEnumerable<AppointmentViewModel> oldItems) {
			foreach(AppointmentViewModel viewModel in oldItems)
				Scheduler.AppointmentSelectionController.RemoveAppointmentSelection(viewModel.Appointment);
		}
		protected override void ResetSelection() {
			Scheduler.AppointmentSelectionController.ClearSelection();
		}
		internal override UIElement TryGetContextMenuAppointmentElement() {
			GridControl grid = TryGetGridControl();
			if(grid == null || FocusedAppointment == null)
				return null;
			return grid.ItemContainerGenerator.ContainerFromItem(FocusedAppointment) as UIElement;
		}
		protected override DependencyObject GetParentElement() {
			return Scheduler;
		}
	}
}
