/*
 * Base class for keyboard cell selection in a month view. The constructor takes a one-time
 * snapshot of the scheduler's selection, time scale and optional limit calculator. MoveSelection
 * sends each direction to a handler that returns the new range and resource, or null when no move
 * is possible. The result then either extends the current selection or replaces it. Subclasses
 * supply left/right and up/down moves, and this class handles page and home/end moves, clamped to
 * the limit interval when the view has one.
 */
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using System;
using System.Linq;
using DevExpress.Mvvm;
namespace DevExpress.Xpf.Scheduling.Internal {
	abstract class MonthViewCellSelectionManager {
		protected MonthViewCellSelectionManager(SchedulerControl scheduler, MonthView view) {
			this.Scheduler = scheduler;
			this.View = view;
			this.TimeCellScale = View.GetBaseTimeScale();
			this.SelectedInterval = Scheduler.SelectedInterval;
			this.SelectedResource = Scheduler.SelectedResource;
			var start = Scheduler.CellSelectionController.SelectedInterval.Start;
			this.SelectionStart = start;
			DateTime end;
			// SelectionEnd is the moving edge. If the selection begins before the anchor, that
			// edge is the selection start. Otherwise it is the last cell, found as the range
			// before End. For example, an anchor on day 3 with a selection of days 3–6 gives day
			// 5.
			if (SelectedInterval.Start < SelectionStart)
				end = SelectedInterval.Start;
			else
				end = TimeCellScale.GetPrevTimeRange(SelectedInterval.End).Start;
			this.SelectionEnd = end;
			// CheckValidDate accepts every date when no limit calculator exists.
			if (view.HasLimitInterval)
				LimitIntervalCalculator = new MonthLimitIntervalCalculator(view);
		}
		protected SchedulerControl Scheduler { get; set; }
		protected MonthView View { get; set; }
		protected ITimeScale TimeCellScale { get; private set; }
		protected DateTimeRange SelectedInterval { get; private set; }
		protected ResourceItem SelectedResource { get; private set; }
		protected DateTime SelectionStart { get; private set; }
		protected DateTime SelectionEnd { get; private set; }
		protected MonthLimitIntervalCalculator LimitIntervalCalculator { get; private set; }
		public void MoveSelection(SelectionAction direction, bool continueSelection) {
			DateTimeRangeResource range = MoveSelectionCore(direction, continueSelection);
			if (range == null)
				return;
			if (continueSelection) {
				// Extending the selection keeps the resource and does not scroll to it.
				Scheduler.CellSelectionController.ContinueSelection(range.Interval, false);
				return;
			}
			Scheduler.CellSelectionController.SetSelection(range.Interval, range.Resource);
			View.EnsureResourceVisible(range.Resource);
		}
		DateTimeRangeResource MoveSelectionCore(SelectionAction direction, bool continueSelection) {
			switch (direction) {
				case SelectionAction.Left:
				case SelectionAction.Right:
					return MoveSelectionLeftRight(direction, continueSelection);
				case SelectionAction.Up:
				case SelectionAction.Down:
					return MoveSelectionUpDown(direction, continueSelection);
				case SelectionAction.PageUp:
				case SelectionAction.PageDown:
					return MoveSelectionPageUpDown(direction);
				case SelectionAction.Home:
				case SelectionAction.End:
					return MoveSelectionHomeEnd(direction);
				default:
					// Any other action keeps the current selection.
					return new DateTimeRangeResource(Scheduler.SelectedInterval, Scheduler.SelectedResource);
			}
		}
		DateTimeRangeResource MoveSelectionPageUpDown(SelectionAction direction) {
			var visibleIntervals = Scheduler.VisibleIntervals;
			// Paging moves 7 days per visible interval, so 5 visible intervals give 35 days.
			int offset = 7 * visibleIntervals.Count();
			int shift = direction == SelectionAction.PageDown ? offset : -offset;
			var date = SelectionEnd.AddDays(shift);
			if (!CheckValidDate(date)) {
				// If the target falls outside the limit, it clamps to the limit's actual end, or
				// to its start when paging back. If the selection is already at that day, the
				// result is null.
				if (shift > 0) {
					var end = DaysHelper.GetActualEnd(Scheduler.LimitInterval.End);
					if (SelectionEnd.Date < end.Date)
						date = end;
					else
						return null;
				} else {
					var start = Scheduler.LimitInterval.Start;
					if (SelectionEnd.Date > start.Date)
						date = start;
					else
						return null;
				}
			}
			var visibleStart = visibleIntervals.First().Start.Date;
			var start1 = visibleStart;
			// If the target leaves the visible range, the view start moves by the same shift.
			if (date >= visibleIntervals.Last().End.Date)
				start1 = start1.AddDays(shift);
			else if (date < visibleStart)
				start1 = start1.AddDays(shift);
			UpdateStart(start1);
			var resource = Scheduler.SelectedResource;
			return CreateMovedSelectionCore(date, resource);
		}
		DateTimeRangeResource MoveSelectionHomeEnd(SelectionAction direction) {
			DateTime date;
			if (direction == SelectionAction.Home) {
				// The week start is moved forward to a work day when only work days are shown.
				date = GetStartOfWeek(SelectionEnd);
				if (!CheckValidDate(date)) {
					var start = Scheduler.LimitInterval.Start;
					if (SelectionEnd.Date > start.Date)
						date = start;
					else
						return null;
				}
			} else {
				date = GetEndOfWeek(SelectionEnd);
				if (!CheckValidDate(date)) {
					var limitEnd = DaysHelper.GetActualEnd(Scheduler.LimitInterval.End);
					if (SelectionEnd.Date < limitEnd.Date)
						date = limitEnd;
					else
						return null;
				}
			}
			var resource = Scheduler.SelectedResource;
			return CreateMovedSelectionCore(date, resource);
		}
		protected void UpdateStart(DateTime start) {
			Scheduler.UpdateStart(start);
		}
		protected DateTimeRangeResource CreateMovedSelectionCore(DateTime selectedDate, ResourceItem selectedResource) {
			bool isWorkTime;
			// The selection becomes the time-scale cell that contains the date, and the work-time
			// flag is discarded.
			var newIntervalSelection = TimeCellScale.GetTimeRange(selectedDate, out isWorkTime);
			return new DateTimeRangeResource(newIntervalSelection, selectedResource);
		}
		protected DateTimeRangeResource CreateMovedSelection(DateTime visibleStart, DateTime visibleEnd, DateTime selectedDate, ResourceItem selectedResource) {
			var start =  CreateStart(visibleStart, visibleEnd, selectedDate);
			UpdateStart(start);
			return CreateMovedSelectionCore(selectedDate, selectedResource);
		}
		protected DateTime CreateStart(DateTime visibleStart, DateTime visibleEnd, DateTime selectedDate) {
			// Scrolls one week when the date falls outside the visible range.
			if (selectedDate >= visibleEnd)
				return visibleStart.AddDays(7);
			if (selectedDate < visibleStart)
				return visibleStart.AddDays(-7);
			return visibleStart;
		}
		protected bool CheckValidDate(DateTime date) {
			if (LimitIntervalCalculator == null)
				return true;
			return CheckValidDateCore(date, Scheduler.LimitInterval);
		}
		protected bool CheckValidDateCore(DateTime date, DateTimeRange limitedRange) {
			// Compared by date only, with the limit end exclusive.
			return date.Date >= limitedRange.Start.Date && date.Date < limitedRange.End.Date;
		}
		/// <summary>
		/// step is +1 or -1 and gives the search direction. With no work day set, the date stays.
		/// </summary>
		protected DateTime GetValidDate(DateTime date, int step) {
			if (!View.ShowWorkDaysOnly)
				return date;
			var workDays = Scheduler.WorkDays;
			while ((workDays & WeekDays.EveryDay) != 0 && !DaysHelper.IsWorkDay(date.DayOfWeek, workDays))
				date = date.AddDays(step);
			return date;
		}
		protected int GetWeekNumber(DateTime date) {
			int days = (date - Scheduler.VisibleIntervals[0].Start).Days;
			int weekNumber = days / 7;
			// Floors toward negative weeks, so -1 day gives week -1 and -7 days also gives week
			// -1.
			if (days < 0 && days % 7 != 0)
				weekNumber--;
			return weekNumber;
		}
		protected DateTime GetStartOfWeek(DateTime date) {
			return GetValidDate(DaysHelper.CreateWeekStart(date, Scheduler.FirstDayOfWeek), 1);
		}
		protected DateTime GetEndOfWeek(DateTime date) {
			// The last week day is moved backward to a work day when only work days are shown.
			return GetValidDate(DaysHelper.CreateWeekStart(date, Scheduler.FirstDayOfWeek).AddDays(6), -1);
		}
		protected abstract DateTimeRangeResource MoveSelectionLeftRight(SelectionAction direction, bool continueSelection);
		protected abstract DateTimeRangeResource MoveSelectionUpDown(SelectionAction direction, bool continueSelection);
	}
}
