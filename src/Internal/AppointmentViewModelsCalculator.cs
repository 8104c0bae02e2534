using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Lays the appointments of a container out over its cells. In a row of cells (month,
	/// timeline) each appointment takes the first row free in all the cells it crosses; in a day
	/// column the appointments that overlap share the width in columns. Each view model's visible
	/// interval is the part of its appointment that it shows: its cells when snapped to them.
	/// </summary>
	static class AppointmentViewModelsCalculator {
		/// <summary>
		/// The view models of the appointments shown in rows over the cells: maxRowCount rows at
		/// most. maxIndexPositionByCells gets, for each cell, the highest row that an appointment
		/// needs there, shown or not, so that a cell knows when some are out of view.
		/// </summary>
		public static ObservableCollection<AppointmentViewModel> CreateSchedulerViewModels<TCell>(
			Func<DateTimeRange, ResourceItem, AppointmentItem, AppointmentViewModel> createViewModel,
			Func<DateTimeRange, ResourceItem, IEnumerable<AppointmentItem>> getAppointments,
			IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource,
			IList<TCell> cells, SnapToCellsMode snapToCellsMode, double appointmentMinWidth, double cellWidth,
			bool stretchAppointments, int maxRowCount, double[] maxIndexPositionByCells) {
			var result = new ObservableCollection<AppointmentViewModel>();
			if(intervals == null || intervals.Count == 0)
				return result;
			IEnumerable<AppointmentItem> appointments = getAppointments(interval, resource) ?? Enumerable.Empty<AppointmentItem>();
			var busyRows = new List<HashSet<int>>();
			for(int i = 0; i < intervals.Count; i++)
				busyRows.Add(new HashSet<int>());
			foreach(AppointmentItem appointment in appointments.OrderBy(x => x.Start).ThenByDescending(x => x.Duration)) {
				int first, last;
				if(!FindCells(intervals, appointment.Interval, out first, out last))
					continue;
				int row = 0;
				while(Enumerable.Range(first, last - first + 1).Any(i => busyRows[i].Contains(row)))
					row++;
				for(int i = first; i <= last; i++) {
					busyRows[i].Add(row);
					if(maxIndexPositionByCells != null && i < maxIndexPositionByCells.Length && row > maxIndexPositionByCells[i])
						maxIndexPositionByCells[i] = row;
				}
				if(row >= maxRowCount)
					continue;
				DateTimeRange cellsRange = new DateTimeRange(intervals[first].Start, intervals[last].End);
				DateTimeRange shown = snapToCellsMode == SnapToCellsMode.Always ? cellsRange : cellsRange.Intersect(appointment.Interval);
				AppointmentViewModel viewModel = createViewModel(shown, resource, appointment);
				viewModel.FirstCellIndex = first;
				viewModel.LastCellIndex = last;
				viewModel.Row = row;
				viewModel.RowSpan = 1;
				viewModel.Column = first;
				viewModel.LastColumnPosition = last;
				viewModel.ColumnsCount = intervals.Count;
				viewModel.InitSelectableInterval(shown);
				result.Add(viewModel);
			}
			return result;
		}
		/// <summary>
		/// The view models of the appointments of a day column: each overlapping group shares the
		/// width, an appointment taking the first column free at its start.
		/// </summary>
		public static ObservableCollection<AppointmentViewModel> CreateDayViewModels(
			Func<DateTimeRange, ResourceItem, AppointmentItem, AppointmentViewModel> createViewModel,
			IEnumerable<AppointmentItem> appointments, DateTimeRange interval, ResourceItem resource) {
			var result = new ObservableCollection<AppointmentViewModel>();
			var group = new List<AppointmentViewModel>();
			var columnEnds = new List<DateTime>();
			DateTime groupEnd = DateTime.MinValue;
			foreach(AppointmentItem appointment in appointments.OrderBy(x => x.Start).ThenByDescending(x => x.Duration)) {
				DateTimeRange visible = interval.Intersect(appointment.Interval);
				if(visible.IsEmpty && !(appointment.Duration == TimeSpan.Zero && interval.Contains(appointment.Start)))
					continue;
				if(group.Count > 0 && visible.Start >= groupEnd) {
					CloseGroup(group, columnEnds.Count);
					columnEnds.Clear();
				}
				int column = columnEnds.FindIndex(x => x <= visible.Start);
				if(column < 0) {
					column = columnEnds.Count;
					columnEnds.Add(visible.End);
				} else
					columnEnds[column] = visible.End;
				DateTimeRange shown = visible.IsEmpty ? new DateTimeRange(appointment.Start, appointment.Start) : visible;
				AppointmentViewModel viewModel = createViewModel(shown, resource, appointment);
				viewModel.Column = column;
				viewModel.LastColumnPosition = column;
				viewModel.InitSelectableInterval(shown);
				group.Add(viewModel);
				result.Add(viewModel);
				groupEnd = visible.End > groupEnd || group.Count == 1 ? visible.End : groupEnd;
			}
			CloseGroup(group, columnEnds.Count);
			return result;
		}
		static void CloseGroup(List<AppointmentViewModel> group, int columnsCount) {
			foreach(AppointmentViewModel viewModel in group)
				viewModel.ColumnsCount = Math.Max(1, columnsCount);
			group.Clear();
		}
		/// <summary>
		/// The first and last of the intervals that the range meets; false when it meets none.
		/// </summary>
		static bool FindCells(IList<DateTimeRange> intervals, DateTimeRange range, out int first, out int last) {
			first = -1;
			last = -1;
			for(int i = 0; i < intervals.Count; i++) {
				DateTimeRange cell = intervals[i];
				bool meets = cell.Start < range.End && range.Start < cell.End || (range.Duration == TimeSpan.Zero && cell.Start <= range.Start && range.Start < cell.End);
				if(!meets)
					continue;
				if(first < 0)
					first = i;
				last = i;
			}
			return first >= 0;
		}
	}
}
