using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Panels;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// What a view shows: the containers of its cells and their appointments.
	/// </summary>
	public interface IViewVisualData {
		IEnumerable<AppointmentViewModel> AllAppointments { get; }
	}
	static class ViewVisualDataExtensions {
		public static void ClearDragResizeAppointments(this IViewVisualData visualData) {
			ViewVisualData viewVisualData = visualData as ViewVisualData;
			if(viewVisualData != null)
				viewVisualData.ClearDragResizeAppointments();
		}
	}
	/// <summary>
	/// A row or column of cells of one resource over an interval, with the appointments laid out
	/// in it. Its state tells how far it is built: Empty (out of view), Dirty (its cells are to be
	/// made), LayoutContextProcessed (its appointments are to be laid out) and Actual.
	/// </summary>
	public interface ICellContainerViewModel : IIntervalResource {
		IEnumerable<AppointmentViewModel> Appointments { get; }
		ContainerState State { get; }
		bool Contains(AppointmentItem appointment);
		bool IsIntersectSelection(TimeInterval selection);
		void UpdateSelection(TimeInterval selection, ResourceItem resource);
		void SetEmptyState();
		void SetDirtyState();
		void SetLayoutContextProcessedState();
		void InvalidateCells();
		void InvalidateAppointments();
		void ClearDragResizeAppointments();
		void CalculateDragResizeAppointments(AppointmentsCache cache);
		void UpdateAppointmentDragDropEffects(DragDropEffects effects);
	}
	/// <summary>
	/// A container whose cells can show "more" buttons for appointments out of view.
	/// </summary>
	public interface IMoreButtonsControlViewModel {
		void InvalidateMoreButtons();
	}
	public abstract class CellContainerViewModel<TCell> : IntervalResourceViewModel, ICellContainerViewModel, ISupportDataVirtualization, IAppointmentsContainer where TCell : CellViewModel {
		readonly SchedulerViewBase view;
		readonly IList<DateTimeRange> intervals;
		IList<TCell> cells;
		IEnumerable<AppointmentViewModel> appointments;
		IEnumerable<AppointmentViewModel> dragResizeAppointments;
		double appointmentsViewport;
		bool isVisible;
		protected CellContainerViewModel(SchedulerViewBase view, IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource)
			: base(interval, resource) {
			this.view = view;
			this.intervals = intervals;
		}
		internal SchedulerViewBase View { get { return view; } }
		/// <summary>
		/// The parts of Interval that have cells, in order.
		/// </summary>
		public IList<DateTimeRange> Intervals { get { return intervals; } }
		public IList<TCell> Cells {
			get { return cells; }
			protected set { this.SetProperty(ref cells, value, () => Cells); }
		}
		public IEnumerable<AppointmentViewModel> Appointments {
			get { return appointments; }
			protected set { this.SetProperty(ref appointments, value, () => Appointments); }
		}
		/// <summary>
		/// The appointments that a drag or resize would give, drawn over the others.
		/// </summary>
		public IEnumerable<AppointmentViewModel> DragResizeAppointments {
			get { return dragResizeAppointments; }
			private set { this.SetProperty(ref dragResizeAppointments, value, () => DragResizeAppointments); }
		}
		/// <summary>
		/// How many rows of appointments the panel has room for; the panel sets it.
		/// </summary>
		public double AppointmentsViewport {
			get { return appointmentsViewport; }
			set { this.SetProperty(ref appointmentsViewport, value, () => AppointmentsViewport, OnAppointmentsViewportChanged); }
		}
		public ContainerState State { get; private set; }
		/// <summary>
		/// The part of the selection that falls into this container; null when none does.
		/// </summary>
		internal TimeInterval CellSelection { get; set; }
		protected bool HasSelection { get { return CellSelection != null; } }
		protected bool IsVisible { get { return isVisible; } }
		bool ISupportDataVirtualization.IsVisible {
			get { return isVisible; }
			set {
				if(isVisible == value)
					return;
				isVisible = value;
				if(value && State == ContainerState.Empty)
					SetDirtyState();
			}
		}
		/// <summary>
		/// Builds the cells and the appointments anew.
		/// </summary>
		void ISupportDataVirtualization.Invalidate() {
			InvalidateCells();
			InvalidateAppointments();
		}
		protected abstract void CreateCells();
		protected abstract void CreateAppointments();
		internal virtual IEnumerable<AppointmentViewModel> CreateDragResizeAppointments(AppointmentsCache cache) {
			return null;
		}
		protected virtual void OnAppointmentsViewportChanged() {
		}
		/// <summary>
		/// The number of whole appointment rows that a viewport holds.
		/// </summary>
		protected int ConvertAppointmentsViewport(double viewport) {
			return double.IsNaN(viewport) || viewport < 0 ? 0 : (int)Math.Floor(viewport);
		}
		public void SetEmptyState() {
			State = ContainerState.Empty;
			Cells = null;
			Appointments = null;
		}
		public void SetDirtyState() {
			State = ContainerState.Dirty;
		}
		public void SetLayoutContextProcessedState() {
			State = ContainerState.LayoutContextProcessed;
		}
		protected void ChangeLayoutContextStateToActual() {
			State = ContainerState.Actual;
		}
		public void InvalidateCells() {
			if(State == ContainerState.Empty)
				return;
			CreateCells();
		}
		public void InvalidateAppointments() {
			if(State == ContainerState.Empty || Cells == null)
				return;
			CreateAppointments();
		}
		/// <summary>
		/// Whether the appointment meets this container: its interval and, when the container has
		/// a resource, one of its resources.
		/// </summary>
		public bool Contains(AppointmentItem appointment) {
			if(!Interval.IntersectsWith(appointment.Interval) && !(appointment.Duration == TimeSpan.Zero && Interval.Contains(appointment.Start)))
				return false;
			return Resource == null || Resource == ResourceItemEmpty.Resource || appointment.HasEmptyResource() || appointment.HasResource(Resource.Id);
		}
		public bool IsIntersectSelection(TimeInterval selection) {
			TimeInterval interval = Interval.ToTimeInterval();
			return interval.IntersectsWithExcludingBounds(selection) || (selection.Duration == TimeSpan.Zero && interval.Contains(selection.Start));
		}
		/// <summary>
		/// Selects the cells that lie in the selection when it is of this container's resource,
		/// or of any resource when the container has none (a view that doesn't group).
		/// </summary>
		public void UpdateSelection(TimeInterval selection, ResourceItem resource) {
			bool selected = selection != null && (Resource == ResourceItemEmpty.Resource || Equals(Resource, resource)) && IsIntersectSelection(selection);
			CellSelection = selected ? selection : null;
			if(Cells == null)
				return;
			foreach(TCell cell in Cells)
				cell.IsSelected = selected && selection.Contains(cell.Interval.ToTimeInterval());
		}
		public void ClearDragResizeAppointments() {
			DragResizeAppointments = null;
		}
		public void CalculateDragResizeAppointments(AppointmentsCache cache) {
			DragResizeAppointments = CreateDragResizeAppointments(cache);
		}
		public void UpdateAppointmentDragDropEffects(DragDropEffects effects) {
			if(DragResizeAppointments == null)
				return;
			foreach(AppointmentViewModel viewModel in DragResizeAppointments)
				viewModel.DragDropEffects = effects;
		}
	}
}
