/*
 * Builds the view models for a timeline view and drives its horizontal scrolling as an endless
 * strip. CreateCellContainers rebuilds date headers from every time scale, creates one cell
 * container and one resource header per visible resource across the main scale's intervals, and
 * then updates selection, the first visible resource and the current time marker. The horizontal
 * scrollbar is given an extent six times the interval count and starts centred. Each whole step
 * the offset moves is passed to the view as a shift of its start date. Near either end the offset
 * is pulled back toward the middle under a lock, so that repositioning does not shift the dates
 * again.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.Xpf.Scheduling.VisualData {
    public class TimelineViewVisualData : ViewVisualData {
        IEnumerable<TimelineDateHeaderViewModel> dateHeaders;
        IEnumerable<ResourceHeaderViewModel> resourceHeaders;
        IEnumerable<TimelineCellContainerViewModel> cellContainers;
        double horzScrollExtent;
        double horzScrollViewport;
        /// <summary>
        /// Holds the whole-number copy of the horizontal offset; each change of it moves the view's
        /// start by the difference.
        /// </summary>
        int horzScrollOffsetCore;
        /// <summary>
        /// While set, a change of the whole-number offset only repositions the scrollbar and does
        /// not move the view's start.
        /// </summary>
        bool lockScrollValueCoreChanged;
        /// <summary>
        /// Set while the scrollbar thumb is dragged, so edge checks wait until the drag ends.
        /// </summary>
        bool lockScrollExtending;
        double currentTimePosition;
        public TimelineViewVisualData(TimelineView view)
            : base(view) {
            this.dateHeaders = new ObservableCollection<TimelineDateHeaderViewModel>();
            this.resourceHeaders = new ObservableCollection<ResourceHeaderViewModel>();
            this.cellContainers = new ObservableCollection<TimelineCellContainerViewModel>();

            OnStartScrollThumbTrackCommand = new DelegateCommand(OnStartScrollThumbTrack);
            OnEndScrollThumbTrackCommand = new DelegateCommand(OnEndScrollThumbTrack);
            OnReportExtendBoundaryCommand = new DelegateCommand(OnReportExtendBoundary);
        }
        public DelegateCommand OnStartScrollThumbTrackCommand { get; private set; }
        public DelegateCommand OnEndScrollThumbTrackCommand { get; private set; }
        public DelegateCommand OnReportExtendBoundaryCommand { get; private set; }
        public IEnumerable<TimelineDateHeaderViewModel> DateHeaders { get { return dateHeaders; } private set { SetProperty(ref dateHeaders, value, "DateHeaders"); } }
        public IEnumerable<ResourceHeaderViewModel> ResourceHeaders { get { return resourceHeaders; } private set { SetProperty(ref resourceHeaders, value, "ResourceHeaders"); } }
        public IEnumerable<TimelineCellContainerViewModel> CellContainers { get { return cellContainers; } private set { SetProperty(ref cellContainers, value, "CellContainers"); } }
        public double HorizontalScrollExtent { get { return horzScrollExtent; } private set { SetProperty(ref horzScrollExtent, value, "HorizontalScrollExtent"); } }
        public double HorizontalScrollViewport { get { return horzScrollViewport; } private set { SetProperty(ref horzScrollViewport, value, "HorizontalScrollViewport"); } }
        public int HorizontalScrollOffsetCore {
            get { return horzScrollOffsetCore; }
            private set {
                var oldValue = horzScrollOffsetCore;
                // The old value is kept so the change can report a step count, not an absolute
                // position.
                if (SetProperty(ref horzScrollOffsetCore, value, "HorizontalScrollOffsetCore"))
                    OnHorizontalScrollOffsetCoreChanged(oldValue);
            }
        }
        public double CurrentTimePosition { get { return currentTimePosition; } private set { SetProperty(ref currentTimePosition, value, "CurrentTimePosition"); } }
        /// <summary>
        /// The largest offset the scrollbar allows: with 10 intervals the extent is 60, the
        /// viewport 10 and the maximum 50.
        /// </summary>
        double ScrollValueMax { get { return HorizontalScrollExtent - HorizontalScrollViewport; } }
        internal override IEnumerable<ICellContainerViewModel> AllCellContainers { get { return CellContainers; } }
        internal override void UpdateMoreButtons() {
            // ToList is needed because ForEach is a List method.
            AllCellContainers.OfType<IMoreButtonsControlViewModel>().ToList().ForEach(x => x.InvalidateMoreButtons());
        }
        internal override void SetFirstVisibleResourceIndex() {
            // Resources scroll vertically in the timeline, so the index maps straight to the
            // vertical offset.
            VerticalScrollOffset = View.FirstVisibleResourceIndex;
        }
        internal override void CreateCellContainers() {
            var controller = ((TimelineView)View).ScaleController;
            // Runs first, before the headers and containers are built.
            UpdateResourcesCount();
            // Date headers are replaced with a new collection on each rebuild, unlike the cell
            // containers.
            DateHeaders = new ObservableCollection<TimelineDateHeaderViewModel>(PrepareHeaders(controller.ScaleInfos));
            CreateCellContainersCore(controller);
            // Selection and the first visible resource are set only after the containers exist.
            UpdateCellSelection();
            SetFirstVisibleResourceIndex();
            UpdateCurrentTimePosition(controller);
        }
        protected override void CreateNavigationCommands() {
            View.CreateNavigationCommands(CellContainers);
        }
        protected override void OnCellWidthChanged() {
            base.OnCellWidthChanged();
            // Pushes the new width to each existing container, since containers keep the width
            // they were created with.
            CellContainers.ToList().ForEach(container => container.CellWidth = CellWidth);
        }
        protected override void OnHorizontalScrollOffsetChanged() {
            // Casting truncates, so an offset of 37.5 gives 37, and only whole steps reach the
            // view.
            HorizontalScrollOffsetCore = (int)HorizontalScrollOffset;
        }
        protected override void OnVerticalScrollOffsetChanged() {
            UpdateFirstVisibleResourceIndex();
        }
        internal override void UpdateCurrentTime() {
            UpdateCurrentTimePosition(((TimelineView)View).ScaleController);
        }
        IEnumerable<TimelineDateHeaderViewModel> PrepareHeaders(List<TimeScaleInfo> scaleInfos) {
            var inners = new List<TimelineDateHeaderViewModel>();
            // A null scale list gives no headers.
            if(scaleInfos == null)
                return inners;
            int scaleInfosCount = scaleInfos.Count;
            for(int i = 0; i < scaleInfosCount; i++) {
                var scaleInfo = scaleInfos[i];
                var intervalInfos = scaleInfo.IntervalInfos;
                int intervalInfosCount = intervalInfos.Count;
                for(int j = 0; j < intervalInfosCount; j++) {
                    var intervalInfo = intervalInfos[j];
                    // Headers from all scales go into one flat list with the empty resource, and
                    // each keeps the row and column placement of its interval.
                    inners.Add(new TimelineDateHeaderViewModel(View.Scheduler, intervalInfo.Interval, ResourceItemEmpty.Resource, intervalInfo.DisplayTexts) {
                        Row = intervalInfo.Row,
                        RowSpan = intervalInfo.RowSpan,
                        Column = intervalInfo.Column,
                        ColumnSpan = intervalInfo.ColumnSpan,
                        ColumnsCount = intervalInfo.ColumnsCount
                    });
                }
            }
            return inners;
        }
        void CreateCellContainersCore(TimeScaleController controller) {
            var visibleResources = View.VisibleResources;
            // Nothing is rebuilt when there are no visible resources or no main scale.
            if(visibleResources == null)
                return;
            var timelineView = (TimelineView)View;
            var mainScaleInfo = controller.MainScaleInfo;
            if(mainScaleInfo == null)
                return;
            var mainIntervalInfos = mainScaleInfo.IntervalInfos;
            var items = new List<DateTimeRangeResource>();
            // Each resource's container spans from the first main interval's start to the last
            // one's end, and gets every main interval as its cells.
            var intervalsStart = mainIntervalInfos.First().Start;
            var intervalsEnd = mainIntervalInfos.Last().End;
            var timeInterval = new TimeInterval(intervalsStart, intervalsEnd);
            foreach(var resource in visibleResources)
                items.Add(new DateTimeRangeResource(new DateTimeRange(intervalsStart, intervalsEnd), resource));

            ContainerByIntervalResourceBuilder.BuildIncrementally(items,
                                                                  CellContainers.AsListOrDefault(),
                                                                  x => new TimelineCellContainerViewModel(timelineView,
                                                                                                          new DXObservableCollection<DateTimeRange>(mainIntervalInfos.Select(i => i.Interval)),
                                                                                                          x.Interval,
                                                                                                          x.Resource,
                                                                                                          CellWidth));

            // The same items feed the headers, giving one resource header per visible resource.
            ContainerByIntervalResourceBuilder.BuildIncrementally(items,
                                                                  ResourceHeaders.AsListOrDefault(),
                                                                  x => new ResourceHeaderViewModel(x.Interval, x.Resource));

            var intervalsCount = controller.IntervalCount;
            var extentValue = intervalsCount * 6;
            // The scrollbar is reset only when the interval count changes, so a rebuild with the
            // same count keeps the current offset.
            if(HorizontalScrollExtent != extentValue) {
                lockScrollValueCoreChanged = true;
                HorizontalScrollViewport = intervalsCount;
                HorizontalScrollExtent = extentValue;
                // Starts in the middle: with 10 intervals the offset becomes (60 − 10) / 2 = 25,
                // leaving 25 steps of room either way.
                HorizontalScrollOffset = ScrollValueMax / 2;
                lockScrollValueCoreChanged = false;
            }
        }
        void UpdateFirstVisibleResourceIndex() {
            View.SetFirstVisibleResourceIndex(VerticalScrollOffset);
        }
        /// <summary>
        /// Scrolling from 25 to 27 moves the view's start by 2 intervals, unless the lock is set.
        /// </summary>
        void OnHorizontalScrollOffsetCoreChanged(int oldValue) {
            if(!lockScrollValueCoreChanged)
                ((TimelineView)View).UpdateStartOnScroll(HorizontalScrollOffsetCore - oldValue);
        }
        void ExtendScroll() {
            // Does nothing while the thumb is being dragged.
            if(lockScrollExtending) return;
            // At the right end, with a maximum of 50, the offset drops by 12.5 to 37.5, and the
            // lock keeps that jump from moving the dates.
            if(HorizontalScrollOffsetCore == ScrollValueMax) {
                lockScrollValueCoreChanged = true;
                HorizontalScrollOffset -= ScrollValueMax / 4;
                lockScrollValueCoreChanged = false;
            } else if(HorizontalScrollOffsetCore == 0) {
                lockScrollValueCoreChanged = true;
                HorizontalScrollOffset += ScrollValueMax / 4;
                lockScrollValueCoreChanged = false;
            }
        }
        void OnStartScrollThumbTrack() {
            lockScrollExtending = true;
        }
        void OnEndScrollThumbTrack() {
            lockScrollExtending = false;
            // The edge check skipped during the drag runs once when the drag ends.
            ExtendScroll();
        }
        void OnReportExtendBoundary() {
            ExtendScroll();
        }
        /// <summary>
        /// With no scheduler the current time position is left unchanged.
        /// </summary>
        void UpdateCurrentTimePosition(TimeScaleController scaleController) {
            if(View.Scheduler == null)
                return;
            var now = View.Scheduler.GetClientTime();
            CurrentTimePosition = CalculateDateTimePosition(now, scaleController);
        }
        /// <summary>
        /// Returns the time's position in interval units across the main scale, or −1 when there
        /// are no intervals or none holds the time.
        /// </summary>
        double CalculateDateTimePosition(DateTime dateTime, TimeScaleController scaleController) {
            var view = (TimelineView)View;
            if(scaleController.IntervalCount <= 0) return -1;
            // Intervals are half-open, so a time equal to an interval's end belongs to the next
            // one.
            var intervalInfo = scaleController.MainScaleInfo.IntervalInfos.FirstOrDefault(x => dateTime >= x.Start && dateTime < x.End);
            if(intervalInfo == null) return -1;
            // Half an hour into a one-hour interval gives 0.5; in the third interval, index 2 is
            // added, giving 2.5.
            var timePassed = (double)(dateTime - intervalInfo.Start).Ticks / ((intervalInfo.End - intervalInfo.Start).Ticks);
            timePassed += scaleController.MainScaleInfo.IntervalInfos.IndexOf(intervalInfo);
            return timePassed;
        }
    }
}
