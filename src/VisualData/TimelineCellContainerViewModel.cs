/*
 * Builds the cells and appointment layout of one timeline row for one resource and decides for
 * each cell whether a more button shows. Cells come from the view's main time scale, one per
 * interval info, each marked as work time or not for the resource. The shared calculator lays out
 * appointments using the view's snapping mode, its minimum width and this row's cell width. A
 * wider viewport or a new cell width rebuilds the appointments, and the button pass compares the
 * array the calculator filled with the current viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Panels;
using DevExpress.XtraScheduler;


namespace DevExpress.Xpf.Scheduling.VisualData {
	public class TimelineCellContainerViewModel : CellContainerViewModel<TimelineCellViewModel>, IMoreButtonsControlViewModel {
		double cellWidth;
		double actualAppointmentsViewport;
		double[] maxIndexPositionByCells;

		public TimelineCellContainerViewModel(TimelineView view, IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource, double cellWidth)
			: base(view, intervals, interval, resource) {
			this.cellWidth = cellWidth;
			((ISupportDataVirtualization)this).IsVisible = true;
			SetDirtyState();
		}
		public double CellWidth {
			get { return cellWidth; }
			// A change raises its notification and then calls OnCellWidthChanged, which rebuilds
			// the appointments because their layout uses this width.
			set { this.SetProperty(ref cellWidth, value, () => CellWidth, OnCellWidthChanged); }
		}
		internal override IEnumerable<AppointmentViewModel> CreateDragResizeAppointments(AppointmentsCache cache) {
			// The positions that the more buttons read stay those of the container's own appointments.
			double[] positions = maxIndexPositionByCells;
			IEnumerable<AppointmentViewModel> result = CreateAppointmentsCore(
				(i, r, apt) => AppointmentViewModelCalculator.CreateDragResizeViewModel(View.Scheduler, i, r, apt),
				(i, r) => cache.GetAppointments(i, r.Id));
			// CreateAppointmentsCore replaced the field with a fresh array unless the recorded
			// viewport was zero, so this restores the earlier one.
			maxIndexPositionByCells = positions;
			return result;
		}
		protected override void CreateAppointments() {
			// With no cells or no main scale there is nothing to lay out, and the recorded
			// viewport is left as it was.
			if (Cells == null || ((TimelineView)View).ScaleController.MainScaleInfo == null) {
				return;
			}
			actualAppointmentsViewport = AppointmentsViewport;
			Appointments = CreateAppointmentsCore((i, r, apt) => AppointmentViewModelCalculator.CreateViewModel(View.Scheduler, i, r, apt),
				(i, r) => View.GetCachedAppointments(i, r));
			UpdateMoreButtons();
			ChangeLayoutContextStateToActual();
		}
		protected override void CreateCells() {
			var tlView = (TimelineView)View;
			var timeScaleInfo = tlView.ScaleController.MainScaleInfo;
			if (timeScaleInfo == null) {
				return;
			}
			var items = new DXObservableCollection<TimelineCellViewModel>();
			foreach (var info in timeScaleInfo.IntervalInfos) {
				var timeInterval = info.Interval.ToTimeInterval();
				var interval = new DateTimeRange(timeInterval.Start, timeInterval.End);
				// Work time is judged per cell against the work times the view returns for this
				// cell's interval and resource.
				var workTimes = tlView.TryGetWorkTimes(interval, Resource);
				bool isWorkTime = DaysHelper.IsWorkTime(workTimes, timeInterval);
				var cell = new TimelineCellViewModel(interval, Resource, isWorkTime);
				if(HasSelection) {
					cell.IsSelected = CellSelection.Contains(timeInterval);
				}
				items.Add(cell);
			}
			Cells = items;
		}
		protected override void OnAppointmentsViewportChanged() {
			base.OnAppointmentsViewportChanged();
			// Only growth rebuilds: a layout built at 60 and grown to 90 rebuilds, while one
			// shrunk to 40 only reruns the button pass.
			if(actualAppointmentsViewport<AppointmentsViewport) {
				InvalidateAppointments();
			}
			UpdateMoreButtons();
		}
		IEnumerable<AppointmentViewModel> CreateAppointmentsCore(Func<DateTimeRange, ResourceItem, AppointmentItem, AppointmentViewModel> createViewModel,
			Func<DateTimeRange, ResourceItem, IEnumerable<AppointmentItem>> getAppointments) {
			// A zero recorded viewport gives an empty list and leaves maxIndexPositionByCells
			// unchanged.
			if(actualAppointmentsViewport == 0)
				return new ObservableCollection<AppointmentViewModel>();
			var count = ConvertAppointmentsViewport(actualAppointmentsViewport);
			var view = ((TimelineView)View);
			maxIndexPositionByCells = Enumerable.Repeat(-1.0, Intervals.Count()).ToArray();
			return AppointmentViewModelsCalculator.CreateSchedulerViewModels(
				(i, r, apt) => createViewModel(i, r, apt),
				(i, r) => getAppointments(i, r),
				Intervals, Interval, Resource,
				Cells,
				view.SnapToCellsMode,
				view.AppointmentMinWidth,
				CellWidth,
				view.StretchAppointments,
				count,
				maxIndexPositionByCells);
		}
		void OnCellWidthChanged() {
			InvalidateAppointments();
		}
		void InvalidateMoreButtons() {
			if(IsVisible) {
				UpdateMoreButtons();
			}
		}
		void UpdateMoreButtons() {
			if(maxIndexPositionByCells == null)
				return;
			var moreButtonsVisibility = View.MoreButtonsVisibility;
			var cellsCount = Cells.Count;
			if(moreButtonsVisibility == MoreButtonVisibility.Never) {
				for(int i=0; i<cellsCount; i++) {
					Cells[i].ShowDownMoreButton = false;
					Cells[i].GoDownCommand = null;
				}
				return;
			}
			var scheduler = View.Scheduler;
			for(int i = 0; i<cellsCount; i++) {
				var cell = Cells[i];
				var maxPosition = maxIndexPositionByCells[i];
				// A button is needed when the slot was set and is at or past the count converted
				// from the current viewport: with a converted count of 3, a slot of 3 qualifies
				// and a slot of 2 does not.
				var showMoreButton = maxPosition >=0 && maxPosition >= ConvertAppointmentsViewport(AppointmentsViewport);
				// Always shows each button but enables its command only where needed; otherwise
				// the button and command exist only where needed.
				if(moreButtonsVisibility == MoreButtonVisibility.Always) {
					cell.ShowDownMoreButton = true;
					Func<bool> getCanExecute1 = () => true;
					Func<bool> getCanExecute2 = () => false;
					cell.GoDownCommand = new DelegateCommand(() => scheduler.OnMoreButtonClick(cell.Interval, cell.Resource),
						showMoreButton ? getCanExecute1 : getCanExecute2, false);
				} else {
					cell.ShowDownMoreButton = showMoreButton;
					cell.GoDownCommand = showMoreButton ? new DelegateCommand(() => scheduler.OnMoreButtonClick(cell.Interval, cell.Resource), false) : null;
				}
			}
		}
		void IMoreButtonsControlViewModel.InvalidateMoreButtons() {
			InvalidateMoreButtons();
		}
	}
}
