/*
 * Builds and keeps the visual model of a month view: one day group per visible resource, each
 * holding one cell container per week of the view interval, plus a row of day-of-week date headers
 * both inside each group and at the top level. CreateCellContainers drives the rebuild through
 * ContainerByIntervalResourceBuilder.BuildIncrementally, which receives the existing collections,
 * a factory for new items and, for week cells, an update step for existing ones. It then scrolls
 * to the row of the first visible interval and refreshes selection and the horizontal offset. The
 * vertical scroll offset is a week-row index into the first group's containers, and
 * scrollToRowLocker keeps a change arriving in OnVerticalScrollOffsetChanged while ScrollToRow
 * runs from pushing a start date back to the view. The horizontal offset mirrors the view's first
 * visible resource index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class MonthViewVisualData : ViewVisualData {
		IEnumerable<DateHeaderViewModel> dateHeaders;
		/// <summary>
		/// Held while ScrollToRow runs; OnVerticalScrollOffsetChanged skips its view update while
		/// it is held, and ScrollToRow itself does nothing if it is already held.
		/// </summary>
		SchedulerLocker scrollToRowLocker = new SchedulerLocker();
		IEnumerable<ResourceHeaderViewModel> resourceHeaders;
		IEnumerable<DayGroupViewModel> dayGroups;
		/// <summary>
		/// Last whole row handled by OnVerticalScrollOffsetChanged, so repeated offsets that
		/// truncate to the same row are ignored.
		/// </summary>
		int topRowIndex;
		/// <summary>
		/// Starts at 7 and is replaced after each rebuild by the number of header days, for example
		/// 5 when only Monday to Friday work days are shown.
		/// </summary>
		int weekDayCount;
		public MonthViewVisualData(MonthView view)
			: base(view) {
			this.dateHeaders = new ObservableCollection<DateHeaderViewModel>();
			this.resourceHeaders = new ObservableCollection<ResourceHeaderViewModel>();
			this.dayGroups = new ObservableCollection<DayGroupViewModel>();
			this.ShouldScrollToStart = true;
			this.ScrollTipInfo = new ScrollTipInfo();
			this.weekDayCount = 7;
			this.OnReportExtendBoundaryCommand = new DelegateCommand(OnReportExtendBoundary);
		}
		public DelegateCommand OnReportExtendBoundaryCommand { get; private set; }
		public new IEnumerable<DateHeaderViewModel> DateHeaders { get { return dateHeaders; } private set { SetProperty(ref dateHeaders, value, () => DateHeaders); } }
		public new IEnumerable<ResourceHeaderViewModel> ResourceHeaders { get { return resourceHeaders; } private set { SetProperty(ref resourceHeaders, value, () => ResourceHeaders); } }
		public new IEnumerable<DayGroupViewModel> DayGroups { get { return dayGroups; } private set { SetProperty(ref dayGroups, value, () => DayGroups); } }
		public int WeekDayCount { get { return weekDayCount; } private set { SetProperty(ref weekDayCount, value, () => WeekDayCount); } }
		public ScrollTipInfo ScrollTipInfo { get; private set; }
		internal bool ShouldScrollToStart { get; set; }
		internal override IEnumerable<ICellContainerViewModel> AllCellContainers { get { return DayGroups.SelectMany(x => x.CellContainers); } }
		/// <summary>
		/// Rounds the offset to a row and spans as many rows as there are visible intervals.
		/// Example: offset 2.4 with 6 visible intervals uses containers 2 through 7, so the tip
		/// runs from the start of row 2 to the end of row 7. The first group must hold at least
		/// offset + count rows.
		/// </summary>
		internal void UpdateScrollIntervals(double offset) {
			DayGroupViewModel firstGroup = DayGroups.FirstOrDefault();
			if(firstGroup == null)
				return;
			int intOffset = (int)Math.Round(offset);
			ICellContainerViewModel start = firstGroup.CellContainers[intOffset];
			ICellContainerViewModel end = firstGroup.CellContainers[intOffset + View.InnerActualVisibleIntervals.Count - 1];
			ScrollTipInfo.IntervalStart = start.Interval.Start;
			ScrollTipInfo.IntervalEnd = end.Interval.End;
			ScrollTipInfo.Interval = new Mvvm.DateTimeRange(ScrollTipInfo.IntervalStart, ScrollTipInfo.IntervalEnd);
		}
		internal override void UpdateMoreButtons() {
			this.AllCellContainers.OfType<IMoreButtonsControlViewModel>().ToList().ForEach(x => x.InvalidateMoreButtons());
		}
		internal override void SetFirstVisibleResourceIndex() {
			// With date grouping the resource index is rounded to a whole number; otherwise a
			// fractional index is kept.
			this.HorizontalScrollOffset = View.GroupType == SchedulerGroupType.Date ? Math.Round(View.FirstVisibleResourceIndex) : View.FirstVisibleResourceIndex;
		}
		/// <summary>
		/// A month container that does not overlap the selected interval has its selection cleared
		/// directly; every other container goes through the base logic.
		/// </summary>
		internal override void UpdateContainerSelection(ICellContainerViewModel container) {
			MonthCellContainerViewModel monthContainer = container as MonthCellContainerViewModel;
			if(monthContainer != null) {
				TimeInterval selectedInterval = View.SelectedInterval;
				TimeInterval containerInterval = monthContainer.Interval.ToTimeInterval();
				// Bounds are excluded, so a week that ends exactly where the selection starts
				// counts as not overlapping.
				if(!containerInterval.IntersectsWithExcludingBounds(selectedInterval)) {
					monthContainer.UpdateSelection(null, View.SelectedResource);
					return;
				}
			}
			base.UpdateContainerSelection(container);
		}
		internal override void CreateCellContainers() {
			IList<TimeInterval> intervals = View.InnerActualVisibleIntervals;
			if(intervals == null || intervals.Count == 0)
				return;
			IList<ResourceItem> resources = View.VisibleResources;
			if(resources == null)
				return;
			UpdateResourcesCount();
			// One interval from the start of the first visible interval to the end of the last,
			// used for header placement, cell states and the initial scroll row.
			TimeInterval selectedIntervals = new TimeInterval(intervals.First().Start, intervals.Last().End);
			MonthView view = (MonthView)View;
			Mvvm.DateTimeRange totalInterval = view.ViewInterval;
			WeekDays workDays = view.WorkDays;
			bool showWorkDaysOnly = view.ShowWorkDaysOnly;
			DateTime totalStart = totalInterval.Start;
			DateTime totalEnd = totalInterval.End;
			IList<Mvvm.DateTimeRange> weekDayIntervals = CreateWeekDayIntervals(totalStart, intervals, selectedIntervals, workDays, showWorkDaysOnly);
			List<DateTimeRangeResource> dateTimeRangeResources = new List<DateTimeRangeResource>();
			foreach(ResourceItem resource in resources) {
				dateTimeRangeResources.Add(new DateTimeRangeResource(totalInterval, resource));
			}
			// One day group and one resource header per visible resource, each keyed to the whole
			// view interval.
			ContainerByIntervalResourceBuilder.BuildIncrementally(dateTimeRangeResources,
				dayGroups.AsListOrDefault(),
				(x) => new DayGroupViewModel(x.Interval, x.Resource),
				resourceHeaders.AsListOrDefault(),
				(ir) => new ResourceHeaderViewModel(Mvvm.DateTimeRange.Empty, ir.Resource));
			// Each group gets its own set of day-of-week headers for its resource.
			foreach(DayGroupViewModel group in dayGroups) {
				List<DateTimeRangeResource> currentDateTimeRangeResources = weekDayIntervals.Select(x =>
					new DateTimeRangeResource(x, group.Resource)).ToList();
				ContainerByIntervalResourceBuilder.BuildIncrementally(currentDateTimeRangeResources,
					group.DateHeaders.AsListOrDefault(),
					(x) => new DateHeaderViewModel(View.Scheduler, x.Interval, x.Resource, GetDateHeaderDisplayTexts(x.Interval.Start)));
			}
			// The top-level headers use the empty resource.
			List<DateTimeRangeResource> currentDateTimeRangeResourcesForEmptyResource = weekDayIntervals.Select(x =>
					new DateTimeRangeResource(x, ResourceItemEmpty.Resource)).ToList();
			ContainerByIntervalResourceBuilder.BuildIncrementally(currentDateTimeRangeResourcesForEmptyResource,
				this.DateHeaders.AsListOrDefault(),
				(x) => new DateHeaderViewModel(View.Scheduler, x.Interval, x.Resource, GetDateHeaderDisplayTexts(x.Interval.Start)));
			// Week cells must exist before ScrollToRow, because it searches the first group's
			// containers for the target row.
			CalculateDayGroups(view, totalInterval.Start, totalInterval.End, selectedIntervals, workDays, showWorkDaysOnly);
			this.ScrollToRow(selectedIntervals.Start);
			this.ShouldScrollToStart = false;
			this.WeekDayCount = weekDayIntervals.Count;
			this.UpdateCellSelection();
			this.SetFirstVisibleResourceIndex();
		}
		/// <summary>
		/// Applies each of the view's date header formats to the date, optionally upper-cases the
		/// texts, and materializes the list so it is not re-evaluated later.
		/// </summary>
		IEnumerable<string> GetDateHeaderDisplayTexts(DateTime date) {
			MonthView monthView = (MonthView)View;
			IEnumerable<string> result = monthView.ActualDateHeaderStringFormats.SafeStringFormat(date);
			if(monthView.DateHeaderUseUpperCase)
				result = result.Select(x => x.ToUpper());
			return result.ToList();
		}
		protected override void CreateNavigationCommands() {
			View.CreateNavigationCommands(DayGroups);
		}
		protected override void OnVerticalScrollOffsetChanged() {
			// Truncates the offset, so 3.9 selects row 3.
			int newOffset = (int)VerticalScrollOffset;
			if(newOffset == topRowIndex)
				return;
			topRowIndex = newOffset;
			// Does nothing if there is no group or the row lies outside the first group's
			// containers; otherwise the view's start date moves to that row's start.
			scrollToRowLocker.DoLockedActionIfNotLocked(() => {
				DayGroupViewModel dayGroup = DayGroups.FirstOrDefault();
				if(dayGroup == null)
					return;
				IList<ICellContainerViewModel> containers = dayGroup.CellContainers;
				if(newOffset < 0 || newOffset >= containers.Count)
					return;
				ICellContainerViewModel container = containers[newOffset];
				((MonthView)View).UpdateStartOnScroll(container.Interval.Start);
			});
		}
		protected override void OnHorizontalScrollOffsetChanged() {
			UpdateFirstVisibleResourceIndex();
		}
		/// <summary>
		/// The header week starts at the visible interval that contains the current time if there
		/// is one, otherwise at the view start. The days come from a seven-day span from that
		/// point.
		/// </summary>
		IList<Mvvm.DateTimeRange> CreateWeekDayIntervals(DateTime totalStart, IList<TimeInterval> visibleIntervals, TimeInterval visibleInterval, WeekDays workDays, bool showWorkDaysOnly) {
			DateTime weekStart = visibleInterval.Contains(DateTime.Now) ? visibleIntervals.First(vi => vi.Contains(DateTime.Now)).Start : totalStart;
			return CreateWeekDayIntervals(weekStart, weekStart.AddDays(7), workDays, showWorkDaysOnly);
		}
		/// <summary>
		/// Steps one day at a time from start up to end. With showWorkDaysOnly, non-work days are
		/// dropped, so a seven-day span with Monday to Friday work days yields five one-day ranges.
		/// </summary>
		IList<Mvvm.DateTimeRange> CreateWeekDayIntervals(DateTime start, DateTime end, WeekDays workDays, bool showWorkDaysOnly) {
			IList<Mvvm.DateTimeRange> result = new DXObservableCollection<Mvvm.DateTimeRange>();
			TimeSpan day = TimeSpan.FromDays(1);
			for(DateTime currentWeekDayStart = start; currentWeekDayStart < end; currentWeekDayStart += day) {
				if(!showWorkDaysOnly || DaysHelper.IsWorkDay(currentWeekDayStart.DayOfWeek, workDays)) {
					result.Add(new Mvvm.DateTimeRange(currentWeekDayStart, day));
				}
			}
			return result;
		}
		/// <summary>
		/// Splits the view interval into seven-day rows from totalStart for every group. Each row
		/// is 7 days long unless fewer remain before DateTime.MaxValue, which keeps weekStart plus
		/// the span from overflowing.
		/// </summary>
		void CalculateDayGroups(MonthView monthView, DateTime totalStart, DateTime totalEnd, TimeInterval visibleInterval, WeekDays workDays, bool showWorkDaysOnly) {
			foreach(DayGroupViewModel dayGroup in DayGroups) {
				List<DateTimeRangeResource> dateTimeRangeResources = new List<DateTimeRangeResource>();
				TimeSpan weekSpan = TimeSpan.FromDays(7);
				for(DateTime weekStart = totalStart; weekStart < totalEnd; weekStart += weekSpan)
					dateTimeRangeResources.Add(new DateTimeRangeResource(new Mvvm.DateTimeRange(weekStart, XtraScheduler.Native.DateTimeHelper.Min(DateTime.MaxValue - weekStart, weekSpan)), dayGroup.Resource));
				// A new cell gets its per-day ranges and a visible interval trimmed to its first
				// and last shown day. Cells lying inside the visible interval start dirty.
				ContainerByIntervalResourceBuilder.BuildIncrementally(dateTimeRangeResources, dayGroup.CellContainers, (x) => {
					Mvvm.DateTimeRange interval = x.Interval;
					IList<Mvvm.DateTimeRange> discreteIntervals = CreateWeekDayIntervals(interval.Start, interval.End, workDays, showWorkDaysOnly);
					MonthCellContainerViewModel container = new MonthCellContainerViewModel(monthView, discreteIntervals, CreateVisibleInterval(interval, discreteIntervals), x.Resource);
					if(visibleInterval.Contains(container.Interval.ToTimeInterval()))
						container.SetDirtyState();
					return container;
				}, (container) => {
					if(!visibleInterval.Contains(container.Interval.ToTimeInterval()))
						container.SetEmptyState();
					else {
						if(container.State == ContainerState.Empty)
							container.SetDirtyState();
					}
				});
			}
		}
		/// <summary>
		/// Example: a Sunday-to-Saturday week showing only Monday to Friday gives Monday 0:00 to
		/// Saturday 0:00. With no shown day the full week interval is kept.
		/// </summary>
		Mvvm.DateTimeRange CreateVisibleInterval(Mvvm.DateTimeRange visibleInterval, IList<Mvvm.DateTimeRange> discreteIntervals) {
			if(discreteIntervals != null && discreteIntervals.Count != 0)
				return new Mvvm.DateTimeRange(discreteIntervals[0].Start, discreteIntervals.Last().End);
			return visibleInterval;
		}
		/// <summary>
		/// Asks the view to extend its boundary from the first visible interval when scrolled to
		/// the top, or past the group's row count minus WeekDayCount. With 20 rows and WeekDayCount
		/// 7, that means any offset above 13.
		/// </summary>
		void OnReportExtendBoundary() {
			if(VerticalScrollOffset.AreClose(0) || VerticalScrollOffset > GetCellContainersPerGroupCount() - WeekDayCount) {
				((MonthView)View).ExtentBoundary(View.InnerActualVisibleIntervals.First().Start);
			}
		}
		int GetCellContainersPerGroupCount() {
			DayGroupViewModel dayGroup = DayGroups.FirstOrDefault();
			return dayGroup == null ? 0 : dayGroup.CellContainers.Count;
		}
		/// <summary>
		/// With only work days shown, the target date first moves to a work day. The offset becomes
		/// the index of the first row whose start equals the date exactly; if no row matches, the
		/// offset is left unchanged.
		/// </summary>
		void ScrollToRow(DateTime date) {
			scrollToRowLocker.DoLockedActionIfNotLocked(() => {
				MonthView monthView = (MonthView)View;
				if(monthView.ShowWorkDaysOnly) {
					WeekDays workDays = monthView.WorkDays;
					// With only work days shown the start day may have no cell, so it moves
					// forward to the next work day. With no work day set, no day is shown and the
					// date stays.
					while((workDays & WeekDays.EveryDay) != 0 && !DaysHelper.IsWorkDay(date.DayOfWeek, workDays))
						date = date.AddDays(1);
				}
				DayGroupViewModel dayGroup = DayGroups.FirstOrDefault();
				if(dayGroup != null) {
					IList<ICellContainerViewModel> containers = dayGroup.CellContainers;
					for(int i = 0; i < containers.Count; i++) {
						if(containers[i].Interval.Start == date) {
							this.VerticalScrollOffset = i;
							break;
						}
					}
				}
			});
		}
		/// <summary>
		/// Passes the horizontal offset back to the view as its first visible resource index.
		/// </summary>
		void UpdateFirstVisibleResourceIndex() {
			View.SetFirstVisibleResourceIndex(this.HorizontalScrollOffset);
		}
	}
}
