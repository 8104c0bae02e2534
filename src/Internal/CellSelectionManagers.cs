using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Keyboard moves in a month view grouped by resource: left and right go a day, up and down
	/// a week, within the selected resource.
	/// </summary>
	class MonthViewGroupByResourceSelectionManager : MonthViewCellSelectionManager {
		public MonthViewGroupByResourceSelectionManager(SchedulerControl scheduler, MonthView view)
			: base(scheduler, view) {
		}
		protected override DateTimeRangeResource MoveSelectionLeftRight(SelectionAction direction, bool continueSelection) {
			int step = direction == SelectionAction.Left ? -1 : 1;
			return CreateRange(GetValidDate(SelectionEnd.Date.AddDays(step), step), SelectedResource);
		}
		protected override DateTimeRangeResource MoveSelectionUpDown(SelectionAction direction, bool continueSelection) {
			int step = direction == SelectionAction.Up ? -1 : 1;
			return CreateRange(GetValidDate(SelectionEnd.Date.AddDays(7 * step), step), SelectedResource);
		}
		protected DateTimeRangeResource CreateRange(DateTime date, ResourceItem resource) {
			if(!CheckValidDate(date))
				return null;
			return new DateTimeRangeResource(new DateTimeRange(date, TimeSpan.FromDays(1)), resource);
		}
	}
	/// <summary>
	/// Keyboard moves in a month view grouped by date: left and right go through the resources
	/// of a day, then on to the next or previous day; up and down go a week.
	/// </summary>
	class MonthViewGroupByDateCellSelectionManager : MonthViewGroupByResourceSelectionManager {
		public MonthViewGroupByDateCellSelectionManager(SchedulerControl scheduler, MonthView view)
			: base(scheduler, view) {
		}
		protected override DateTimeRangeResource MoveSelectionLeftRight(SelectionAction direction, bool continueSelection) {
			IList<ResourceItem> resources = View.VisibleResources;
			int step = direction == SelectionAction.Left ? -1 : 1;
			int index = resources == null ? -1 : resources.IndexOf(SelectedResource);
			if(continueSelection || index < 0 || resources.Count < 2)
				return base.MoveSelectionLeftRight(direction, continueSelection);
			int next = index + step;
			if(next >= 0 && next < resources.Count)
				return CreateRange(SelectionEnd.Date, resources[next]);
			return CreateRange(GetValidDate(SelectionEnd.Date.AddDays(step), step), resources[step > 0 ? 0 : resources.Count - 1]);
		}
	}
	/// <summary>
	/// Keyboard moves in a day view: up and down go a cell of the time scale, page up and down a
	/// screen of rows, home and end to the first and last row, left and right a day; a move past
	/// the days shown moves the view.
	/// </summary>
	class DayViewCellSelectionManager {
		readonly SchedulerControl scheduler;
		readonly DayViewBase view;
		public DayViewCellSelectionManager(SchedulerControl scheduler, DayViewBase view) {
			this.scheduler = scheduler;
			this.view = view;
		}
		public void MoveSelection(SelectionAction direction, bool continueSelection) {
			DateTimeRange selection = scheduler.SelectedInterval;
			if(selection.IsEmpty)
				selection = view.CreateDefaultSelectedInterval();
			TimeSpan scale = view.TimeScale;
			TimeSpanRange visibleTime = view.ActualVisibleTime;
			DateTime current = continueSelection && selection.Start < scheduler.CellSelectionController.SelectedInterval.Start ? selection.Start : selection.End - scale;
			DateTime day = current.Date;
			DateTime target;
			switch(direction) {
				case SelectionAction.Up:
					target = current - scale;
					break;
				case SelectionAction.Down:
					target = current + scale;
					break;
				case SelectionAction.PageUp:
					target = current - TimeSpan.FromTicks(scale.Ticks * RowsInView());
					break;
				case SelectionAction.PageDown:
					target = current + TimeSpan.FromTicks(scale.Ticks * RowsInView());
					break;
				case SelectionAction.Home:
					target = day + visibleTime.Start;
					break;
				case SelectionAction.End:
					target = day + visibleTime.End - scale;
					break;
				case SelectionAction.Left:
					target = current.AddDays(-1);
					break;
				default:
					target = current.AddDays(1);
					break;
			}
			if(target.TimeOfDay < visibleTime.Start || target.Date != day && (direction == SelectionAction.Up || direction == SelectionAction.Down || direction == SelectionAction.PageUp || direction == SelectionAction.PageDown))
				target = target < current ? day + visibleTime.Start : day + visibleTime.End - scale;
			if(target.TimeOfDay >= visibleTime.End)
				target = target.Date + visibleTime.End - scale;
			DateTimeRange cell = new DateTimeRange(target, scale);
			if(view.HasLimitInterval && !scheduler.CheckValidRange(cell))
				return;
			DateTimeRange visible = view.InnerActualVisibleIntervals.Interval.ToDateTimeRange();
			if(cell.Start < visible.Start)
				view.NavigatePrevInterval();
			else if(cell.End > visible.End)
				view.NavigateNextInterval();
			if(continueSelection)
				scheduler.CellSelectionController.ContinueSelection(cell, false);
			else
				scheduler.CellSelectionController.SetSelection(cell, scheduler.SelectedResource);
			DayViewVisualDataBase visualData = view.VisualData as DayViewVisualDataBase;
			if(visualData != null)
				visualData.EnsureIntervalVisible(cell);
		}
		int RowsInView() {
			DayViewVisualDataBase visualData = view.VisualData as DayViewVisualDataBase;
			double rows = visualData == null ? double.NaN : visualData.ViewportRowCount;
			return double.IsNaN(rows) || rows < 1 ? 1 : (int)rows;
		}
	}
}
