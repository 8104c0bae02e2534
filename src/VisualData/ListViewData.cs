/*
 * Connects the scheduler's list view to the grid that shows it, mapping grid rows back to
 * appointment view models. It finds the element of the grid's current row by scanning the visible
 * row handles and matching each row's data to the current appointment. Selection changes made in
 * the list are forwarded to the scheduler's appointment selection controller. ScrollTipInfo is a
 * small dependency object that carries the interval shown in a scroll tip.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class ListViewVisualData : ListViewVisualDataBase {
		AppointmentViewModel focusedAppointment;
		public ListViewVisualData(ListView view) : base(view) { }
		/// <summary>
		/// OnFocusedAppointmentChanged runs after the backing field has taken the new value.
		/// </summary>
		public override AppointmentViewModel FocusedAppointment { get { return focusedAppointment; } set { SetProperty(ref focusedAppointment, value, "FocusedAppointment", OnFocusedAppointmentChanged); } }
		/// <summary>
		/// Returns the row element whose view model wraps the grid's current appointment, or null
		/// when there is no grid, the current item is not an appointment, or no visible row
		/// matches.
		/// </summary>
		internal FrameworkElement TryGetRowElement(GridControl gridControl) {
			var gridAppointment = GetGridAppointment(gridControl);
			if(gridAppointment == null) return null;
			var rowCount = gridControl.VisibleRowCount;
			var view = gridControl.View;
			// Row handles 0 to VisibleRowCount − 1 are tried in order, and the first matching row
			// wins.
			for(int i = 0; i < rowCount; i++) {
				var gridRowElement = view.GetRowElementByRowHandle(i);
				if(HasAppointmentViewModel(gridRowElement, vm => vm.Appointment == gridAppointment))
					return gridRowElement;
			}
			return null;
		}
		/// <summary>
		/// AllAppointments must be an ObservableCollection, or the cast throws.
		/// </summary>
		internal void UpdateAppointments() {
			if(AllAppointments != null) {
				var al = (ObservableCollection<AppointmentViewModel>)AllAppointments;
				var count = al.Count;
				for(int i = 0; i < count; i++) {
					if(SelectedAppointments.Contains(al[i]))
						al.Move(i, i);
				}
			}
		}
		protected override void AddSelection(IEnumerable<AppointmentViewModel> newItems) {
			Scheduler.AppointmentSelectionController.SelectedAppointments.AddRange(newItems.Select(vm => vm.Appointment));
		}
		protected override void RemoveSelection(IEnumerable<AppointmentViewModel> oldItems) {
			// Only the first removed item's appointment is deselected, and First throws on an
			// empty sequence.
			Scheduler.AppointmentSelectionController.RemoveAppointmentSelection(oldItems.First().Appointment);
		}
		protected override void ResetSelection() {
			Scheduler.AppointmentSelectionController.ClearSelection();
		}
		internal override UIElement TryGetContextMenuAppointmentElement() {
			var rowElement = TryGetRowElement(TryGetGridControl());
			if(rowElement != null)
				return LayoutTreeHelper.GetVisualChildren(rowElement).OfType<CellsControl>().FirstOrDefault();
			return null;
		}
		protected override DependencyObject GetParentElement() {
			if(Scheduler == null)
				return null;
			var element = LayoutHelper.FindElementByType<Visual.ListViewControl>(Scheduler);
			return element;
		}
		AppointmentItem GetGridAppointment(GridControl gridControl) {
			if(gridControl == null)
				return null;
			// CurrentItem is the grid's current row item, and only an AppointmentViewModel yields
			// an appointment.
			var dataContext = gridControl.CurrentItem;
			if(!(dataContext is AppointmentViewModel)) return null;
			return ((AppointmentViewModel)dataContext).Appointment;
		}
		bool HasAppointmentViewModel(FrameworkElement gridRowElement, Predicate<AppointmentViewModel> predicator) {
			if(gridRowElement == null)
				return false;
			var dataContext = gridRowElement.DataContext;
			// A grid row that wraps its item in RowData gives it through Row; one that shows its
			// item directly has it as its DataContext.
			var rowData = dataContext is RowData ? ((RowData)dataContext).Row : dataContext;
			// The predicate is called only for a non-null AppointmentViewModel; any other row data
			// gives false.
			return rowData != null && (rowData is AppointmentViewModel) && predicator((AppointmentViewModel)rowData);
		}
	}
	public class ScrollTipInfo : DependencyObject {
		public static readonly DependencyProperty IntervalStartProperty;
		public static readonly DependencyProperty IntervalEndProperty;
		public static readonly DependencyProperty IntervalProperty;
		/// <summary>
		/// Both dates default to DateTime.MinValue and the range to DateTimeRange.Empty until a
		/// scroll tip sets them.
		/// </summary>
		static ScrollTipInfo() {
			DependencyPropertyRegistrator<ScrollTipInfo>
					.New()
						.Register(x => x.IntervalStart, out IntervalStartProperty, DateTime.MinValue)
						.Register(x => x.IntervalEnd, out IntervalEndProperty, DateTime.MinValue)
						.Register(x => x.Interval, out IntervalProperty, DateTimeRange.Empty);
		}
		public DateTime IntervalStart { get { return (DateTime)GetValue(IntervalStartProperty); } set { SetValue(IntervalStartProperty, value); } }
		public DateTime IntervalEnd { get { return (DateTime)GetValue(IntervalEndProperty); } set { SetValue(IntervalEndProperty, value); } }
		public DateTimeRange Interval { get { return (DateTimeRange)GetValue(IntervalProperty); } set { SetValue(IntervalProperty, value); } }
	}
}
