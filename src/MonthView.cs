/*
 * Drives a scheduler's month view, which shows WeekCount whole weeks starting on the scheduler's
 * first day of the week. The static constructor registers the dependency properties, and their
 * change callbacks refresh the view control, recompute the visible intervals or queue
 * apply-changes actions. Navigation and scrolling shift the start by whole weeks. They either
 * update the visible intervals directly or, when a limit interval is set, go through a
 * MonthLimitIntervalCalculator that exists only for that call. CalculateVisibleIntervals also
 * keeps ViewInterval, a wider scrollable range about a year on each side, clipped to the limit
 * interval when there is one. IntersectWithVisibleIntervals clips selections to the visible range
 * and, with ShowWorkDaysOnly, trims them to work days.
 */
using System;

namespace DevExpress.Xpf.Scheduling {
    #region MonthView
    /// <summary>
    /// These two attributes declare that CellStyle targets MonthCellControl and AppointmentStyle
    /// targets MonthAppointmentControl, so styles assigned to those properties are typed against
    /// those controls.
    /// </summary>
    [System.Windows.StyleTypedProperty(Property = "CellStyle", StyleTargetType = typeof(DevExpress.Xpf.Scheduling.Visual.MonthCellControl))]
    [System.Windows.StyleTypedProperty(Property = "AppointmentStyle", StyleTargetType = typeof(DevExpress.Xpf.Scheduling.Visual.MonthAppointmentControl))]
    public class MonthView : SchedulerViewBase {
        /// <summary>
        /// Each DependencyProperty field in this class is assigned through an out parameter in the
        /// static constructor, not at its declaration. This one defaults to true, and a change
        /// calls UpdateViewControl.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DateHeaderUseUpperCaseProperty;

        public static readonly System.Windows.DependencyProperty DateHeaderStringFormatProperty;

        /// <summary>
        /// Its default is picked from one of two FormatHelper lists, depending on
        /// SchedulerControl.UseClassicStyle as read when the static constructor runs.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DateHeaderStringFormatsProperty;

        public static readonly System.Windows.DependencyProperty AppointmentContentTemplateProperty;

        public static readonly System.Windows.DependencyProperty AppointmentContentTemplateSelectorProperty;

        public static readonly System.Windows.DependencyProperty AppointmentMinHeightProperty;

        public static readonly System.Windows.DependencyProperty AppointmentStyleProperty;

        public static readonly System.Windows.DependencyProperty CellContentTemplateProperty;

        public static readonly System.Windows.DependencyProperty CellContentTemplateSelectorProperty;

        public static readonly System.Windows.DependencyProperty CellStyleProperty;

        public static readonly System.Windows.DependencyProperty IsDeferredVerticalScrollingEnabledProperty;

        public static readonly System.Windows.DependencyProperty IsVerticalScrollSnappingEnabledProperty;

        public static readonly System.Windows.DependencyProperty IsHorizontalScrollSnappingEnabledProperty;

        public static readonly System.Windows.DependencyProperty IsHorizontalPerPixelScrollingEnabledProperty;

        public static readonly System.Windows.DependencyProperty IsVerticalPerPixelScrollingEnabledProperty;

        public static readonly System.Windows.DependencyProperty StretchAppointmentsProperty;

        /// <summary>
        /// Defaults to 4. A change goes to OnWeekCountChanged, which recomputes the visible
        /// intervals from Scheduler.Start.
        /// </summary>
        public static readonly System.Windows.DependencyProperty WeekCountProperty;

        public bool DateHeaderUseUpperCase {
            get { return (bool)GetValue(DateHeaderUseUpperCaseProperty); }
            set { SetValue(DateHeaderUseUpperCaseProperty, value); }
        }

        public string DateHeaderStringFormat {
            get { return (string)GetValue(DateHeaderStringFormatProperty); }
            set { SetValue(DateHeaderStringFormatProperty, value); }
        }

        public System.Collections.Generic.IEnumerable<string> DateHeaderStringFormats {
            get { return (System.Collections.Generic.IEnumerable<string>)GetValue(DateHeaderStringFormatsProperty); }
            set { SetValue(DateHeaderStringFormatsProperty, value); }
        }

        /// <summary>
        /// A single DateHeaderStringFormat overrides the list. When it is set, a one-item list
        /// holding it is returned; only when it is null does DateHeaderStringFormats come back as
        /// it stands. For example, a format of "d" yields just { "d" }, whatever the list holds.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<string> ActualDateHeaderStringFormats {
            get {
                if (DateHeaderStringFormat == null)
                    return DateHeaderStringFormats;
                return new System.Collections.Generic.List<string>() { DateHeaderStringFormat };
            }
        }

        /// <summary>
        /// Number of weeks the view shows at once. ZoomIn lowers it but never below 1, while
        /// ZoomOut raises it with no upper bound in this class. The value also sets how far
        /// navigation moves and how far ViewInterval is padded when a limit interval cuts it short.
        /// </summary>
        [DevExpressXpfSchedulingLocalizedDescription("MonthViewWeekCount")]
        public int WeekCount {
            get { return (int)GetValue(WeekCountProperty); }
            set { SetValue(WeekCountProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewAppointmentMinHeight")]
        public double AppointmentMinHeight {
            get { return (double)GetValue(AppointmentMinHeightProperty); }
            set { SetValue(AppointmentMinHeightProperty, value); }
        }

        /// <summary>
        /// A change queues an ActiveViewChanged action instead of only refreshing the view control,
        /// so the active view is re-applied.
        /// </summary>
        [DevExpressXpfSchedulingLocalizedDescription("MonthViewStretchAppointments")]
        public bool StretchAppointments {
            get { return (bool)GetValue(StretchAppointmentsProperty); }
            set { SetValue(StretchAppointmentsProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewIsVerticalScrollSnappingEnabled")]
        public bool IsVerticalScrollSnappingEnabled {
            get { return (bool)GetValue(IsVerticalScrollSnappingEnabledProperty); }
            set { SetValue(IsVerticalScrollSnappingEnabledProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewIsHorizontalScrollSnappingEnabled")]
        public bool IsHorizontalScrollSnappingEnabled {
            get { return (bool)GetValue(IsHorizontalScrollSnappingEnabledProperty); }
            set { SetValue(IsHorizontalScrollSnappingEnabledProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewIsDeferredVerticalScrollingEnabled")]
        public bool IsDeferredVerticalScrollingEnabled {
            get { return (bool)GetValue(IsDeferredVerticalScrollingEnabledProperty); }
            set { SetValue(IsDeferredVerticalScrollingEnabledProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewIsHorizontalPerPixelScrollingEnabled")]
        public bool IsHorizontalPerPixelScrollingEnabled {
            get { return (bool)GetValue(IsHorizontalPerPixelScrollingEnabledProperty); }
            set { SetValue(IsHorizontalPerPixelScrollingEnabledProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewIsVerticalPerPixelScrollingEnabled")]
        public bool IsVerticalPerPixelScrollingEnabled {
            get { return (bool)GetValue(IsVerticalPerPixelScrollingEnabledProperty); }
            set { SetValue(IsVerticalPerPixelScrollingEnabledProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewCellStyle")]
        public System.Windows.Style CellStyle {
            get { return (System.Windows.Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewCellContentTemplate")]
        public System.Windows.DataTemplate CellContentTemplate {
            get { return (System.Windows.DataTemplate)GetValue(CellContentTemplateProperty); }
            set { SetValue(CellContentTemplateProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewCellContentTemplateSelector")]
        public System.Windows.Controls.DataTemplateSelector CellContentTemplateSelector {
            get { return (System.Windows.Controls.DataTemplateSelector)GetValue(CellContentTemplateSelectorProperty); }
            set { SetValue(CellContentTemplateSelectorProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewAppointmentStyle")]
        public System.Windows.Style AppointmentStyle {
            get { return (System.Windows.Style)GetValue(AppointmentStyleProperty); }
            set { SetValue(AppointmentStyleProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewAppointmentContentTemplate")]
        public System.Windows.DataTemplate AppointmentContentTemplate {
            get { return (System.Windows.DataTemplate)GetValue(AppointmentContentTemplateProperty); }
            set { SetValue(AppointmentContentTemplateProperty, value); }
        }

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewAppointmentContentTemplateSelector")]
        public System.Windows.Controls.DataTemplateSelector AppointmentContentTemplateSelector {
            get { return (System.Windows.Controls.DataTemplateSelector)GetValue(AppointmentContentTemplateSelectorProperty); }
            set { SetValue(AppointmentContentTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Defaults to false. A change calls ShowWorkDaysOnlyChanged, and
        /// IntersectWithVisibleIntervals reads the value on every call.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ShowWorkDaysOnlyProperty;

        [DevExpressXpfSchedulingLocalizedDescription("MonthViewShowWorkDaysOnly")]
        public bool ShowWorkDaysOnly {
            get { return (bool)GetValue(ShowWorkDaysOnlyProperty); }
            set { SetValue(ShowWorkDaysOnlyProperty, value); }
        }

        static MonthView() {
            // The registrator chain runs once per type. Besides registering this class's
            // properties, its OverrideMetadata calls change the month view's defaults for
            // base-class appointment display options: status, location, arrow, recurrence and
            // reminder images are on, while interval and description are off. Properties
            // registered with no callback, such as the scroll flags, styles and templates, trigger
            // nothing here when changed.
            DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<MonthView>.New()
                .Register(x => x.DateHeaderUseUpperCase, out DateHeaderUseUpperCaseProperty, true, x => x.UpdateViewControl())
                .Register(x => x.DateHeaderStringFormat, out DateHeaderStringFormatProperty, default(string), x => x.UpdateViewControl())
                .Register(x => x.DateHeaderStringFormats, out DateHeaderStringFormatsProperty, SchedulerControl.UseClassicStyle ? Internal.FormatHelper.MonthViewDateHeaderStringFormats_Classic : Internal.FormatHelper.MonthViewDateHeaderStringFormats, x => x.UpdateViewControl())
                .OverrideDefaultStyleKey()
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentStatusProperty, true)
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentIntervalProperty, false)
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentLocationProperty, true)
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentDescriptionProperty, false)
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentArrowImagesProperty, true)
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentRecurrenceImageProperty, true)
                .OverrideMetadata(SchedulerViewBase.ShowAppointmentReminderImageProperty, true)
                .Register(x => x.WeekCount, out WeekCountProperty, 4,
                (x, oldValue, newValue) => x.OnWeekCountChanged(oldValue, newValue))
                .Register(x => x.AppointmentMinHeight, out AppointmentMinHeightProperty, 20D)
                .Register(x => x.StretchAppointments, out StretchAppointmentsProperty, false,
                    x => x.QueueOrRunApplyChanges(Internal.SchedulerChangeActions.ActiveViewChanged))
                .Register(x => x.IsVerticalScrollSnappingEnabled, out IsVerticalScrollSnappingEnabledProperty, true)
                .Register(x => x.IsHorizontalScrollSnappingEnabled, out IsHorizontalScrollSnappingEnabledProperty, false)
                .Register(x => x.IsDeferredVerticalScrollingEnabled, out IsDeferredVerticalScrollingEnabledProperty, true)
                .Register(x => x.IsHorizontalPerPixelScrollingEnabled, out IsHorizontalPerPixelScrollingEnabledProperty, true)
                .Register(x => x.IsVerticalPerPixelScrollingEnabled, out IsVerticalPerPixelScrollingEnabledProperty, true)
                .Register(x => x.CellStyle, out CellStyleProperty, default(System.Windows.Style))
                .Register(x => x.CellContentTemplate, out CellContentTemplateProperty, default(System.Windows.DataTemplate))
                .Register(x => x.CellContentTemplateSelector, out CellContentTemplateSelectorProperty, default(System.Windows.Controls.DataTemplateSelector))
                .Register(x => x.AppointmentStyle, out AppointmentStyleProperty, default(System.Windows.Style))
                .Register(x => x.AppointmentContentTemplate, out AppointmentContentTemplateProperty, default(System.Windows.DataTemplate))
                .Register(x => x.AppointmentContentTemplateSelector, out AppointmentContentTemplateSelectorProperty, default(System.Windows.Controls.DataTemplateSelector))
                .Register(x => x.ShowWorkDaysOnly, out ShowWorkDaysOnlyProperty, false, x => x.ShowWorkDaysOnlyChanged());
        }

        public override ViewType Type { get { return ViewType.MonthView; } }

        internal override DevExpress.XtraScheduler.TimeIntervalCollection InnerActualVisibleIntervals {
            // Returns null while the view is not attached to a scheduler. Callers such as
            // UpdateStartOnScroll and MakeAppointmentVisible read it without a null check, so they
            // depend on a scheduler being present.
            get { return Scheduler == null? null : Scheduler.InnerVisibleIntervals; }
        }

        internal virtual DevExpress.XtraScheduler.WeekDays WorkDays {
            // With no scheduler, the default value from SchedulerControl.WorkDaysProperty metadata
            // is used, so the view still gets a work-day set while detached.
            get { return Scheduler == null?(DevExpress.XtraScheduler.WeekDays)DevExpress.Xpf.Scheduling.SchedulerControl.WorkDaysProperty.DefaultMetadata.DefaultValue:Scheduler.WorkDays; }
        }

        /// <summary>
        /// Passed to DoLockedActionIfNotLocked in OnWeekCountChanged, so that callback's update
        /// runs only when this locker is not already locked.
        /// </summary>
        DevExpress.Xpf.Core.Locker weekCountChangedLocker = new DevExpress.Xpf.Core.Locker();

        /// <summary>
        /// The whole range the month view can scroll through, which is wider than the visible
        /// weeks. It is set by UpdateViewInterval, ExtentBoundary and
        /// ApplyLimitIntervalToViewInterval, and those methods check IsEmpty on it before using it.
        /// </summary>
        internal DevExpress.Mvvm.DateTimeRange ViewInterval {
            get;
            set;
        }

        protected override bool IsRightCellContextMenuPlacementMode {
            get {
                // Right-side context menu placement is used only when a single week is shown, that
                // is when WeekCount is 1 or less.
                return WeekCount < 2;
            }
        }

        /// <summary>
        /// Typed reference to the same object RecreateVisualData stores in VisualData.
        /// UpdateViewInterval and UpdateVisibleIntervals use it to set ShouldScrollToStart, and
        /// both skip that step while it is null.
        /// </summary>
        DevExpress.Xpf.Scheduling.VisualData.MonthViewVisualData MonthViewVisualData {
            get;
            set;
        }
        /// <summary>
        /// Scrolls the view so it starts at start. The first visible interval's start is read
        /// before anything changes, because the selection shift is measured against it; this needs
        /// at least one visible interval. Without a limit interval, the selection moves by the
        /// distance from the old start to the week-rounded new start. With a limit interval, it
        /// shifts by whole weeks, truncated, so a 15-day move shifts 2 weeks. That branch is
        /// skipped while LimitIntervalCalculator is set, which happens only inside
        /// ShiftStartAndCellSelectionWithLimitInterval.
        /// </summary>
        internal void UpdateStartOnScroll(System.DateTime start) {
            System.DateTime oldVisibleStart = System.Linq.Enumerable.First(InnerActualVisibleIntervals).Start;
            if(!HasLimitInterval)
                Internal.VisibleIntervalsHelper.Update(this, start, Scheduler.CreateShiftedSelectedInterval(CalculateVisibleIntervals(start).Start - oldVisibleStart));
            else if(LimitIntervalCalculator == null)
                ShiftStartAndCellSelectionWithLimitInterval((start - oldVisibleStart).Days / 7);
        }

        /// <summary>
        /// Widens the scroll range so the WeekCount weeks from the week containing start fit. It
        /// runs as one batch, with selection intersection locked, so the changes are applied
        /// together by the single VisibleIntervalsChanged apply at the end. ViewInterval is
        /// rebuilt, padded by about a year, and then clipped by the week-rounded limit interval.
        /// </summary>
        internal void ExtentBoundary(DateTime start) {
            Scheduler.ActionQueue.Batch(() => {
                using (LockSelectionIntersectionWithVisibleInterval()) {
                    System.DateTime lastWeekStart = DevExpress.Xpf.Scheduling.Internal.DaysHelper.CreateWeekStart(start.Date, Scheduler.FirstDayOfWeek);
                    System.DateTime newViewEnd = lastWeekStart.AddDays(7 * WeekCount);
                    ViewInterval = CalculateTotalViewInterval(lastWeekStart, newViewEnd);
                    ApplyLimitIntervalToViewInterval(CreateWeekRoundedLimitInterval(newViewEnd));
                    Scheduler.ApplyChangesCore(Internal.SchedulerChangeActions.VisibleIntervalsChanged);
                }
            });
        }

        public override void NavigateForward() {
            // The visible duration is turned into whole weeks. With a 4-week view, 28 days / 7
            // moves forward by 4 weeks, which is a full page.
            var dayScaleWidthInFullWeek = 7;
            ShiftStartAndCellSelection(Scheduler.InnerVisibleIntervals.Interval.InnerDuration.Days / dayScaleWidthInFullWeek);
        }

        public override void NavigateBackward() {
            var dayScaleWidthInFullWeek = 7;
            // The negation applies to the day count before the integer division, so a 28-day view
            // gives -4 and moves back one full page.
            ShiftStartAndCellSelection(-Scheduler.InnerVisibleIntervals.Interval.InnerDuration.Days / dayScaleWidthInFullWeek);
        }

        /// <summary>
        /// Moves by exactly one week, unlike NavigateForward, which moves a whole page.
        /// </summary>
        internal override void NavigateNextInterval() {
            ShiftStartAndCellSelection(1);
        }

        internal override void NavigatePrevInterval() {
            ShiftStartAndCellSelection(-1);
        }

        /// <summary>
        /// Widens an interval to whole days: start is floored and end ceiled on the day time scale.
        /// For example, 10:30 on one day to 09:00 on the next would become midnight to midnight two
        /// days later.
        /// </summary>
        public override DevExpress.Mvvm.DateTimeRange RoundSelectedInterval(DevExpress.Mvvm.DateTimeRange interval) {
            System.DateTime start = interval.Start.Date;
            ITimeScale timeScale = GetBaseTimeScale();
            start = Internal.TimeScaleExtensions.Floor(timeScale, start);
            System.DateTime end = Internal.TimeScaleExtensions.Ceil(timeScale, interval.End);
            return new DevExpress.Mvvm.DateTimeRange(start, end);
        }

        /// <summary>
        /// Fewer weeks means a closer view. The CanZoomIn guard keeps WeekCount at 1 or more, and
        /// the setter's change callback does the recalculation.
        /// </summary>
        public override void ZoomIn() {
            if (!CanZoomIn())
                return;
            --WeekCount;
        }

        internal override bool CanZoomIn() {
            return WeekCount > 1;
        }

        public override void ZoomOut() {
            ++WeekCount;
        }

        internal override bool CanZoomOut() {
            return true;
        }

        /// <summary>
        /// Scrolls the resource page only as far as needed. With ResourcesPerPage 3,
        /// FirstVisibleResourceIndex 0 and index 5, the first index becomes 3, so resources 3 to 5
        /// are shown. A resource already on the page leaves the index unchanged.
        /// </summary>
        public override void EnsureResourceVisible(ResourceItem resource) {
            int index = VisibleResources.IndexOf(resource);
            if(FirstVisibleResourceIndex > index)
                FirstVisibleResourceIndex = index;
            else if(FirstVisibleResourceIndex + ResourcesPerPage <= index)
                FirstVisibleResourceIndex = index - ResourcesPerPage + 1;
        }

        internal override void MoveSelection(SelectionAction direction, bool continueSelection) {
            Scheduler.ActionQueue.Batch(() => {
                // Moving the cell selection clears any appointment selection first, all inside one
                // batch.
                Scheduler.AppointmentSelectionController.ClearSelection();
                DevExpress.Xpf.Scheduling.Internal.MonthViewCellSelectionManager manager = null;
                // Any group type other than Date uses the group-by-resource manager; only Date
                // grouping uses the group-by-date one.
                if(Scheduler.ActualGroupType != DevExpress.XtraScheduler.SchedulerGroupType.Date)
                    manager = new DevExpress.Xpf.Scheduling.Internal.MonthViewGroupByResourceSelectionManager(Scheduler, this);
                else
                    manager = new DevExpress.Xpf.Scheduling.Internal.MonthViewGroupByDateCellSelectionManager(Scheduler, this);
                // Only extending the selection runs under
                // LockSelectionIntersectionWithVisibleInterval; a plain move runs without it.
                if(continueSelection)
                    using(LockSelectionIntersectionWithVisibleInterval())
                        manager.MoveSelection(direction, continueSelection);
                else
                    manager.MoveSelection(direction, continueSelection);
            });
        }

        internal override Internal.AppointmentResizeController CreateResizeController() {
            return new Internal.AppointmentMonthViewResizeController();
        }

        internal override void MakeAppointmentVisible(AppointmentItem appointment) {
            // When the appointment does not intersect the visible interval, Scheduler.Start is
            // moved to the start of the week holding the appointment's start. The view is
            // otherwise left untouched.
            bool isIntersects = InnerActualVisibleIntervals.Interval.IntersectsWithExcludingBoundsEx(Internal.DateTimeRangeHelper.ToTimeInterval(appointment));
            if(!isIntersects) {
                System.DateTime start = DevExpress.Xpf.Scheduling.Internal.DaysHelper.CreateWeekStart(appointment.Start, Scheduler.FirstDayOfWeek);
                Scheduler.Start = start;
            }
        }

        internal override void RecreateVisualData() {
            if(Scheduler == null)
                return;
            // Both the base VisualData and the typed MonthViewVisualData point to the same new
            // object. With no scheduler, neither is replaced.
            VisualData = MonthViewVisualData = new DevExpress.Xpf.Scheduling.VisualData.MonthViewVisualData(this);
        }
        internal override ITimeScale GetBaseTimeScale() {
            // Every rounding, default selection and work-day step in this class uses one-day steps
            // from this scale.
            return new TimeScaleDay();
        }

        internal override DevExpress.Mvvm.DateTimeRange CreateDefaultSelectedInterval() {
            // Default selection is the one-day range on the day scale that holds the start of the
            // visible range.
            System.DateTime start = GetVisibleRange().Start;
            ITimeScale calculator = GetBaseTimeScale();
            Boolean rangeExceeded;
            return calculator.GetTimeRange(start, out rangeExceeded);
        }

        internal override DevExpress.XtraScheduler.TimeIntervalCollection CalculateVisibleIntervals(System.DateTime start) {
            // The cast expects CreateInnerVisibleIntervals to return a WeekIntervalCollection, as
            // the override below does.
            DevExpress.XtraScheduler.WeekIntervalCollection result = (DevExpress.XtraScheduler.WeekIntervalCollection)CreateInnerVisibleIntervals();
            // Rounds start back to a week start. With Monday as first day and start on a
            // Wednesday, viewStart is the Monday before, and with WeekCount 4 viewEnd is 28 days
            // later.
            System.DateTime viewStart = result.RoundToStart(new DevExpress.XtraScheduler.TimeInterval(start, TimeSpan.Zero));
            System.DateTime viewEnd = viewStart.AddDays(WeekCount * 7);
            result.Add(new DevExpress.XtraScheduler.TimeInterval(viewStart, viewEnd));
            // Side effect: ViewInterval is widened or re-aligned here, and it is clipped to the
            // limit interval only when it is not empty and a limit interval is set.
            UpdateViewInterval(viewStart, viewEnd);
            if (!ViewInterval.IsEmpty && HasLimitInterval)
                ApplyLimitIntervalToViewInterval(CreateWeekRoundedLimitInterval(viewEnd));
            return result;
        }

        internal override void UpdateVisibleIntervals(DevExpress.XtraScheduler.TimeIntervalCollection visibleIntervals) {
            base.UpdateVisibleIntervals(visibleIntervals);
            // After any visible-interval update, the visual data is told to scroll back to the
            // start.
            if(MonthViewVisualData != null)
                MonthViewVisualData.ShouldScrollToStart = true;
        }

        /// <summary>
        /// With work days only, the visible range is first cut to its first and last work day; this
        /// is kept only when start is still before end, which keeps an empty range from forming.
        /// With no work day set, no work day is searched for.
        /// </summary>
        internal override DevExpress.Mvvm.DateTimeRange IntersectWithVisibleIntervals(DevExpress.Mvvm.DateTimeRange selection) {
            DevExpress.Mvvm.DateTimeRange range = GetVisibleRange();
            DevExpress.XtraScheduler.WeekDays workDays = Scheduler.WorkDays;
            // The visible range is first narrowed to its work days, and the selection is clipped
            // against that narrower range below.
            if (ShowWorkDaysOnly && !range.IsEmpty && (workDays & DevExpress.XtraScheduler.WeekDays.EveryDay) != 0) {
                ITimeScale calculator = GetBaseTimeScale();
                DateTime start = range.Start;
                if (!Internal.DaysHelper.IsWorkDay(start.DayOfWeek, workDays))
                    start = Internal.TimeScaleExtensions.GetNextTimeRange(calculator, start, (interval) => Internal.DaysHelper.IsWorkDay(interval.Start.DayOfWeek, workDays)).Start;
                // End is always moved, unlike start, which moves only when its own day is not a
                // work day. It is replaced by the End of the work-day range GetPrevTimeRange finds
                // from range.End.
                DateTime end = Internal.TimeScaleExtensions.GetPrevTimeRange(calculator, range.End, (interval) => Internal.DaysHelper.IsWorkDay(interval.Start.DayOfWeek, workDays)).End;
                if (start < end)
                    range = new DevExpress.Mvvm.DateTimeRange(start, end);
            }
            DevExpress.Mvvm.DateTimeRange result = range.Intersect(selection);
            // The intersection is trimmed again, because a selection can begin or end on a
            // non-work day inside the narrowed range.
            if (ShowWorkDaysOnly && !result.IsEmpty && (workDays & DevExpress.XtraScheduler.WeekDays.EveryDay) != 0) {
                ITimeScale calculator = GetBaseTimeScale();
                DateTime start = result.Start;
                if (!Internal.DaysHelper.IsWorkDay(start.DayOfWeek, workDays))
                    start = Internal.TimeScaleExtensions.GetNextTimeRange(calculator, start, (interval) => Internal.DaysHelper.IsWorkDay(interval.Start.DayOfWeek, workDays)).Start;
                DateTime end = result.End;
                // End is exclusive, so its DayOfWeek is the day after the last covered day. It is
                // moved back only when that day is not a work day.
                if (!Internal.DaysHelper.IsWorkDay(end.DayOfWeek, workDays))
                    end = Internal.TimeScaleExtensions.GetPrevTimeRange(calculator, end, (interval) => Internal.DaysHelper.IsWorkDay(interval.Start.DayOfWeek, workDays)).End;
                // When trimming leaves start not before end, end is taken from the next day-scale
                // range after start, so a non-empty range at start is returned.
                return new DevExpress.Mvvm.DateTimeRange(start, start < end ? end : Internal.TimeScaleExtensions.GetNextTimeRange(calculator, start).Start);
            }
            return result;
        }

        protected override DevExpress.XtraScheduler.TimeIntervalCollection CreateInnerVisibleIntervals() {
            // The week collection starts its weeks on the scheduler's FirstDayOfWeek, and
            // CalculateVisibleIntervals relies on this for its cast and week rounding.
            return Internal.VisibleIntervalsHelper.CreateMonthIntervals(Scheduler.FirstDayOfWeek);
        }

        /// <summary>
        /// The empty override means a Start change runs none of the base class's core handling for
        /// this view.
        /// </summary>
        protected override void OnStartChangedCore(DateTime newValue) {
        //do nothing
        }

        void UpdateViewInterval(DateTime viewStart, DateTime viewEnd) {
            DayOfWeek firstDayOfWeek = Scheduler.FirstDayOfWeek;
            // ViewInterval is rebuilt only when it is empty or the visible weeks fall outside it.
            // Scrolling within the current range keeps it, so the scroll position is not reset.
            if (ViewInterval.IsEmpty || viewStart < ViewInterval.Start || viewEnd > ViewInterval.End) {
                ViewInterval = CalculateTotalViewInterval(viewStart, viewEnd);
                if(MonthViewVisualData != null)
                    MonthViewVisualData.ShouldScrollToStart = true;
            }
            // Moves both ends by the same number of days so the range begins on the first day of
            // the week and keeps its length. For example, first day Monday (1) and start Sunday
            // (0) gives +1, while first day Sunday and start Monday gives -1.
            if (!ViewInterval.IsEmpty && ViewInterval.Start.DayOfWeek != firstDayOfWeek) {
                int difference = (int)firstDayOfWeek - (int)ViewInterval.Start.DayOfWeek;
                ViewInterval = new DevExpress.Mvvm.DateTimeRange(ViewInterval.Start.AddDays(difference), ViewInterval.End.AddDays(difference));
            }
        }

        /// <summary>
        /// The limit interval is rounded to whole weeks. When the visible end passes its end, the
        /// end is stretched to viewEnd so the visible weeks stay inside.
        /// </summary>
        DevExpress.Mvvm.DateTimeRange CreateWeekRoundedLimitInterval(System.DateTime viewEnd) {
            var result = Internal.DaysHelper.CreateWeekRange(Scheduler.LimitInterval, Scheduler.FirstDayOfWeek);
            return viewEnd > result.End ? new DevExpress.Mvvm.DateTimeRange(result.Start, viewEnd) : result;
        }

        void ApplyLimitIntervalToViewInterval(DevExpress.Mvvm.DateTimeRange weekRoundedLimitInterval) {
            // After the intersection, a range shorter than WeekCount whole weeks is lengthened at
            // the end. With WeekCount 4 and 14 days left, 2 weeks remain, so 14 days are added. An
            // empty intersection counts as 0 weeks and gets the full WeekCount weeks.
            ViewInterval = ViewInterval.Intersect(weekRoundedLimitInterval);
            int weeks = ViewInterval.Duration.Days / 7;
            if (weeks < WeekCount) {
                int dayDifference = (WeekCount - weeks) * 7;
                ViewInterval = new DevExpress.Mvvm.DateTimeRange(ViewInterval.Start, ViewInterval.End.AddDays(dayDifference));
            }
        }

        /// <summary>
        /// The old and new values are not used. The visible intervals are recomputed from
        /// Scheduler.Start, and a VisibleIntervalsChanged action is queued or run.
        /// </summary>
        void OnWeekCountChanged(int oldValue, int newValue) {
            weekCountChangedLocker.DoLockedActionIfNotLocked(delegate {
                UpdateVisibleIntervals(Scheduler.Start);
                QueueOrRunApplyChanges(Internal.SchedulerChangeActions.VisibleIntervalsChanged);
            });
        }
        /// <summary>
        /// Intervals are updated first, then ActiveViewChanged is queued, because the work-day
        /// trimming in IntersectWithVisibleIntervals depends on the view's ranges.
        /// </summary>
        void ShowWorkDaysOnlyChanged() {
            Update(Internal.UpdateActions.UpdateIntervals);
            QueueOrRunApplyChanges(Internal.SchedulerChangeActions.ActiveViewChanged);
        }

        /// <summary>
        /// Without a limit interval, Start moves by shiftedWeeks × 7 days. The selection moves by
        /// the distance between the new week-rounded visible start and the current first visible
        /// start, so a shift of 1 normally moves it 7 days.
        /// </summary>
        void ShiftStartAndCellSelection(int shiftedWeeks) {
            if(!HasLimitInterval) {
                System.DateTime start = Scheduler.Start.AddDays(shiftedWeeks * 7);
                Internal.VisibleIntervalsHelper.Update(this, start, Scheduler.CreateShiftedSelectedInterval(CalculateVisibleIntervals(start).Start - InnerActualVisibleIntervals[0].Start));
            }
            else
                ShiftStartAndCellSelectionWithLimitInterval(shiftedWeeks);
        }

        /// <summary>
        /// LimitIntervalHelper returns null when the limit interval allows no shift, and then
        /// nothing changes. The calculator is set only for the Update call and reset to null
        /// afterwards; UpdateStartOnScroll tests for null to tell whether this shift is in
        /// progress.
        /// </summary>
        void ShiftStartAndCellSelectionWithLimitInterval(int shiftedWeeks) {
            System.DateTime? lastWeekStart = Internal.LimitIntervalHelper.CreateWeekStartOnShift(Scheduler.LimitInterval, Scheduler.FirstDayOfWeek, InnerActualVisibleIntervals.Start, Scheduler.Start, WeekCount, shiftedWeeks);
            if(!lastWeekStart.HasValue)
                return;
            LimitIntervalCalculator = new Internal.MonthLimitIntervalCalculator(this);
            System.DateTime newVisibleLastWeekStart = (System.DateTime)lastWeekStart;
            Internal.VisibleIntervalsHelper.Update(this, newVisibleLastWeekStart, LimitIntervalCalculator.CreateShiftedSelectedInterval(newVisibleLastWeekStart));
            LimitIntervalCalculator = null;
        }

        DevExpress.Mvvm.DateTimeRange CalculateTotalViewInterval(System.DateTime viewStart, System.DateTime viewEnd) {
            // Pads the visible range by a year on each side, with both ends snapped back to a week
            // start. That gives the view room to scroll before ViewInterval has to be rebuilt.
            return new DevExpress.Mvvm.DateTimeRange(
                Internal.DaysHelper.CreateWeekStart(viewStart.AddYears(-1), Scheduler.FirstDayOfWeek),
                Internal.DaysHelper.CreateWeekStart(viewEnd.AddYears(1), Scheduler.FirstDayOfWeek));
        }
    }
    #endregion
}
