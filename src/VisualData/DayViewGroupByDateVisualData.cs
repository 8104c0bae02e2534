/*
 * Builds the view models for a day view grouped by date, where each visible day holds its own row
 * of resources. CreateCellContainersCore works in two passes: it first lines up one day group and
 * one date header per visible interval, then fills each group with a cell container, an all-day
 * container and a resource header per visible resource. The base class reads the containers back
 * through GetCellContainers and GetAllDayCellContainers, which flatten the containers of every day
 * group. Because resources sit inside each day, the first visible resource index is kept in step
 * with the horizontal scroll offset in both directions.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling.VisualData {
    /// <summary>
    /// The two collections start empty and are filled in place by the builder, so bindings made
    /// before the first build stay attached.
    /// </summary>
    public class DayViewGroupByDateVisualData : DayViewVisualDataBase {
        IEnumerable<DayGroupViewModel> dayGroups;
        IEnumerable<DateHeaderViewModel> dateHeaders;
        public DayViewGroupByDateVisualData(DayViewBase view) : base(view) {
            this.dateHeaders = new ObservableCollection<DateHeaderViewModel>();
            this.dayGroups = new ObservableCollection<DayGroupViewModel>();
        }
        public IEnumerable<DateHeaderViewModel> DateHeaders { get { return dateHeaders; } private set { SetProperty(ref dateHeaders, value, "DateHeaders"); } }
        public IEnumerable<DayGroupViewModel> DayGroups { get { return dayGroups; } private set { SetProperty(ref dayGroups, value, () => DayGroups); } }
        internal override void SetFirstVisibleResourceIndex() {
            // Resources scroll sideways in this layout, so the index becomes the horizontal
            // offset, rounded to a whole step.
            HorizontalScrollOffset = Math.Round(View.FirstVisibleResourceIndex);
        }
        internal override IEnumerable<DayCellContainerViewModel> GetCellContainers() {
            // Flattens the per-day containers into one sequence in day order, then resource order
            // within each day.
            return DayGroups.SelectMany(x => x.CellContainers.OfType<DayCellContainerViewModel>());
        }
        internal override IEnumerable<AllDayCellContainerViewModel> GetAllDayCellContainers() {
            return DayGroups.SelectMany(x => x.AllDayCellContainers.OfType<AllDayCellContainerViewModel>());
        }
        protected override void CreateCellContainersCore() {
            var items = new List<DateTimeRangeResource>();
            // Day headers and groups carry the empty resource, since at this level one entry
            // stands for a whole day across all resources.
            foreach (var interval in View.InnerActualVisibleIntervals)
                items.Add(new DateTimeRangeResource(DateTimeRangeHelper.ToDateTimeRange(interval), ResourceItemEmpty.Resource));

            ContainerByIntervalResourceBuilder.BuildIncrementally(items,
                                                                  DayGroups.AsListOrDefault(),
                                                                  x => new DayGroupViewModel(x.Interval, x.Resource),
                                                                  DateHeaders.AsListOrDefault(),
                                                                  x => new DateHeaderViewModel(View.Scheduler, x.Interval, x.Resource, GetDateHeaderDisplayTexts(x.Interval.Start)));

            // This pass must follow the one above, because it walks the DayGroups that the first
            // build has just brought up to date.
            foreach (var visibleItem in DayGroups) {
                var visibleItems = new List<DateTimeRangeResource>();
                // Pairs the day's interval with every visible resource, so 3 days and 2 resources
                // give 6 cell containers, 6 all-day containers and 6 resource headers.
                foreach (var resource in View.VisibleResources) {
                    visibleItems.Add(new DateTimeRangeResource(visibleItem.Interval, resource));
                }

                var dayView = (DayViewBase)View;
                ContainerByIntervalResourceBuilder.BuildIncrementally(visibleItems,
                                                                      visibleItem.CellContainers,
                                                                      x => CreateDayCellContainerViewModel(x.Interval, x.Resource, dayView.ActualVisibleTime.Start),
                                                                      visibleItem.AllDayCellContainers,
                                                                      x => CreateAllDayCellContainerViewModel(dayView, x.Interval.Start, x.Resource),
                                                                      visibleItem.ResourceHeaders,
                                                                      x => new ResourceHeaderViewModel(x.Interval, x.Resource));
            }
        }
        /// <summary>
        /// Formats the date once per format in the view's date header formats, so two formats give
        /// two header lines.
        /// </summary>
        IEnumerable<string> GetDateHeaderDisplayTexts(DateTime date) {
            var view = (DayViewBase)View;
            var stringFormats = FormatHelper.SafeStringFormat(view.ActualDateHeaderStringFormats, date);
            if (view.DateHeaderUseUpperCase)
                stringFormats = stringFormats.Select(x => x.ToUpper());
            // ToList runs the formatting and upper-casing once, so the header keeps fixed strings.
            return stringFormats.ToList<string>();
        }
        DayCellContainerViewModel CreateDayCellContainerViewModel(DateTimeRange interval, ResourceItem resource, TimeSpan visibleStartTime) {
            // The last argument is the day's start moved back by the start of the view's visible
            // time.
            return new DayCellContainerViewModel(this, CreateIntervals(interval), interval, resource, interval.Start - visibleStartTime);
        }
        AllDayCellContainerGroupByDateViewModel CreateAllDayCellContainerViewModel(DayViewBase dayView, DateTime startTime, ResourceItem resource) {
            // The all-day range is built from the day's start with a count of 1, giving each day's
            // all-day cell its own range.
            var range = CreateAllDayDateTimeRange(startTime, 1);
            return new AllDayCellContainerGroupByDateViewModel(dayView, CreateIntervals(range), range, resource);
        }
        protected override int GetDayCount() {
            // The day count equals the number of visible intervals, one interval per day.
            return View.InnerActualVisibleIntervals.Count;
        }
        protected override void UpdateFirstVisibleResourceIndex() {
            View.SetFirstVisibleResourceIndex(HorizontalScrollOffset);
        }
    }
}
