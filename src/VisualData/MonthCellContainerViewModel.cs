/*
 * Builds the cells and appointment layout of one month-view row for one resource and decides for
 * each cell whether a more button shows. CreateAppointments records the viewport it was built for,
 * and the shared calculator lays out appointments and fills an array passed in for it. The button
 * pass compares that array with the current viewport. Drag and resize previews use the same layout
 * path but keep the array from the last real build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;


namespace DevExpress.Xpf.Scheduling.VisualData {
	public class MonthCellContainerViewModel : CellContainerViewModel<MonthCellViewModel>, IMoreButtonsControlViewModel {
		/// <summary>
		/// The viewport size that the current Appointments were built for; zero makes
		/// CreateAppointmentsCore return an empty list.
		/// </summary>
		double actualAppointmentsViewport;
		/// <summary>
		/// One slot per entry of Intervals, reset to -1 before each layout and passed to the
		/// calculator; a negative slot means no button, and the button pass does nothing while the
		/// array is null.
		/// </summary>
		double[] maxIndexPositionByCells;
		public MonthCellContainerViewModel(MonthView view, IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource)
			: base(view, intervals, interval, resource) {
			SetEmptyState();
		}
		internal override IEnumerable<AppointmentViewModel> CreateDragResizeAppointments(AppointmentsCache cache) {
			// The positions that the more buttons read stay those of the container's own appointments.
			double[] positions = maxIndexPositionByCells;
			IEnumerable<AppointmentViewModel> result = CreateAppointmentsCore(
				(i, r, apt) => AppointmentViewModelCalculator.CreateDragResizeViewModel(View.Scheduler, i, r, apt),
				(i, r) => cache.GetAppointments(i, r.Id));
			// CreateAppointmentsCore replaced the field with a fresh array unless the recorded
			// viewport was zero, so this puts the earlier one back.
			maxIndexPositionByCells = positions;
			return result;
		}
		protected override void CreateCells() {
			var items = new DXObservableCollection<MonthCellViewModel>();
			var timeScale = TimeSpan.FromDays(1);
			var monthView = (MonthView)View;
			var end = Interval.End;
			var workDays = monthView.WorkDays;
			var showWorkDaysOnly = monthView.ShowWorkDaysOnly;
			// Steps one day at a time up to but not including End. With ShowWorkDaysOnly set,
			// other days are skipped: a seven-day interval starting Monday, with Monday to Friday
			// as work days, gives five cells.
			for (var time = Interval.Start; time < end; time = time + timeScale) {
				if (!showWorkDaysOnly || DaysHelper.IsWorkDay(time.DayOfWeek, workDays)) {
					var interval = new DateTimeRange(time, timeScale);
					var cell = new MonthCellViewModel(View.Scheduler, interval, Resource);
					if (HasSelection) {
						cell.IsSelected = CellSelection.Contains(interval.ToTimeInterval());
					}
					items.Add(cell);
				}
			}
			Cells = items;
			InvalidateMoreButtons();
		}
		protected override void CreateAppointments() {
			actualAppointmentsViewport = AppointmentsViewport;
			Appointments = CreateAppointmentsCore((i, r, apt) => AppointmentViewModelCalculator.CreateViewModel(View.Scheduler, i, r, apt),
				(i, r) => View.GetCachedAppointments(i, r));
			UpdateMoreButtons();
			ChangeLayoutContextStateToActual();
		}
		protected override void OnAppointmentsViewportChanged() {
			base.OnAppointmentsViewportChanged();
			// Only a larger viewport forces a rebuild, since more appointments may then fit. A
			// viewport built at 60 and grown to 90 rebuilds; one shrunk to 40 keeps the layout and
			// only the button pass runs.
			if (actualAppointmentsViewport < AppointmentsViewport && Cells != null) {
				InvalidateAppointments();
			}
			UpdateMoreButtons();
		}
		IEnumerable<AppointmentViewModel> CreateAppointmentsCore(Func<DateTimeRange, ResourceItem, AppointmentItem, AppointmentViewModel> createViewModel,
			Func<DateTimeRange, ResourceItem, IEnumerable<AppointmentItem>> getAppointments) {
			if (actualAppointmentsViewport == 0)
				return new ObservableCollection<AppointmentViewModel>();
			var count = ConvertAppointmentsViewport(actualAppointmentsViewport);
			maxIndexPositionByCells = Enumerable.Repeat(-1.0, Intervals.Count()).ToArray();
			return AppointmentViewModelsCalculator.CreateSchedulerViewModels(
				(i, r, apt) => createViewModel(i, r, apt),
				(i, r) => getAppointments(i, r),
				Intervals, Interval, Resource,
				Cells,
				SnapToCellsMode.Always,
				0,
				0,
				((MonthView)View).StretchAppointments,
				count,
				maxIndexPositionByCells);
		}
		void InvalidateMoreButtons() {
			if (IsVisible) {
				UpdateMoreButtons();
			}
		}
		void UpdateMoreButtons() {
			if (maxIndexPositionByCells == null)
				return;
			var moreButtonsVisibility = View.MoreButtonsVisibility;
			var cellsCount = Cells.Count;
			if (moreButtonsVisibility == MoreButtonVisibility.Never) {
				for (int i = 0; i < cellsCount; i++) {
					Cells[i].ShowDownMoreButton = false;
					Cells[i].GoDownCommand = null;
				}
				return;
			}
			var scheduler = View.Scheduler;
			for (int i = 0; i < cellsCount; i++) {
				var cell = Cells[i];
				var maxPosition = maxIndexPositionByCells[i];
				// A button is needed when the slot was set and is at or past the count converted
				// from the current viewport: with a converted count of 3, a slot of 3 qualifies
				// and a slot of 2 does not.
				var showMoreButton = maxPosition >= 0 && maxPosition >= ConvertAppointmentsViewport(AppointmentsViewport);
				// Always shows each button but enables its command only where needed; any other
				// setting creates a button and command only where needed.
				if (moreButtonsVisibility == MoreButtonVisibility.Always) {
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
