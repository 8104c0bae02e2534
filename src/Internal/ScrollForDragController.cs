/*
 * Scrolls the scheduler automatically while the pointer rests in a hot zone near an edge of a
 * scroll viewer during a drag. CreateScrollViewersAndHotZones finds the named viewers and their
 * hot zone list; CreateActualHotZoneAndActualScrollViewer then picks, for each pointer position,
 * the first hot zone containing the pointer and computes its scroll offset. StartScroll runs a
 * two-stage timer that waits a fixed delay and then repeatedly passes the chosen zone to the
 * viewer's ChangeScroll until the zone is suspended or StopScroll is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.Panels;
using DevExpress.Xpf.Scheduling.Visual;
using System.Windows.Threading;
namespace DevExpress.Xpf.Scheduling.Internal {
    internal class ScrollForDragController {
        readonly DragTimer timer;
        SchedulerScrollViewer actualViewer;
        HotZoneInfo actualInfo;
        public ScrollForDragController() {
            timer = new DragTimer();
            timer.Tick += OnActionTick;
        }
        public bool IsEmpty { get { return actualViewer == null || actualInfo == null; } }
        /// <summary>
        /// Requires a chosen, unsuspended zone and a timer past its delay stage; a stopped timer
        /// also meets the last condition.
        /// </summary>
        public bool IsActive { get { return actualInfo != null && !actualInfo.IsSuspended && !timer.IsDelayModeEnabled; } }
        public SchedulerScrollViewer PrimaryScrollViewer { get; private set; }
        public SchedulerScrollViewer SecondaryScrollViewer { get; private set; }
        public List<HotZoneInfo> ScrollViewerHotZoneInfos { get; private set; }
        /// <summary>
        /// Nothing is chosen when no viewers were found. The primary viewer is tried first; a zone
        /// from the secondary viewer is accepted only for a horizontal direction. When neither
        /// yields a zone, the previous choice is cleared.
        /// </summary>
        public void CreateActualHotZoneAndActualScrollViewer(SchedulerControl scheduler, Point currentMousePosition) {
            if(PrimaryScrollViewer == null) {
                actualInfo = null;
                actualViewer = null;
                return;
            }
            var primaryInfo = CreateActualHotZoneInfo(scheduler, currentMousePosition, PrimaryScrollViewer);
            if(primaryInfo != null) {
                actualViewer = PrimaryScrollViewer;
                actualInfo = primaryInfo;
                return;
            }
            if(SecondaryScrollViewer != null) {
                var secondaryInfo = CreateActualHotZoneInfo(scheduler, currentMousePosition, SecondaryScrollViewer);
                if(secondaryInfo != null && secondaryInfo.Direction != Direction.Up && secondaryInfo.Direction != Direction.Down) {
                    actualViewer = PrimaryScrollViewer;
                    actualInfo = secondaryInfo;
                    return;
                }
            }
            ClearScroll();
        }
        /// <summary>
        /// Stops whichever timer stage runs and detaches the handler from the primary viewer; the
        /// chosen zone stays.
        /// </summary>
        public void StopScroll(SchedulerMouseInputHandler handler) {
            timer.Stop();
            if(PrimaryScrollViewer != null) {
                handler.UnSubscribeOfficeScrollChanged(PrimaryScrollViewer);
            }
        }
        /// <summary>
        /// Requires a chosen zone, whose Delay becomes the tick interval. A running timer with the
        /// same interval is left alone; a changed interval stops the action stage, so Start resumes
        /// only after a new initial delay.
        /// </summary>
        public void StartScroll(SchedulerMouseInputHandler handler) {
            if(PrimaryScrollViewer != null) {
                handler.SubscribeOfficeScrollChanged(PrimaryScrollViewer);
            }
            timer.Interval = actualInfo.Delay;
            timer.Start();
        }
        public void ClearScroll() {
            actualInfo = null;
            actualViewer = null;
        }
        /// <summary>
        /// Each zone in turn is un-suspended and, when the pointer lies strictly inside its band,
        /// updated; the first zone with Line mode or a nonzero offset is returned. Null results
        /// with no zones, non-FrameworkElement content, or a pointer outside the presenter.
        /// </summary>
        public HotZoneInfo CreateActualHotZoneInfo(SchedulerControl scheduler, Point currentMousePosition, SchedulerScrollViewer viewer) {
            if(ScrollViewerHotZoneInfos == null)
                return null;
            if(!(viewer.Content is FrameworkElement))
                return null;
            var presenter = (FrameworkElement)viewer.Content;
            if(presenter == null)
                return null;
            if(!TryGetRelativeScrollMousePosition(scheduler, currentMousePosition, presenter, out Point relativePosition))
                return null;
            foreach(var info in ScrollViewerHotZoneInfos) {
                info.IsSuspended = false;
                var hotZoneSize = info.HotZoneSize;
                switch(info.Direction) {
                    case Direction.Left: {
                            // Size 25, X = 10 gives factor 25 - 10 = 15 and offset 15 / 25 * 2 =
                            // 1.2; nearer the edge the offset approaches 2. Suspended once
                            // scrolled fully left.
                            var position = relativePosition.X;
                            if(!CheckValidPosition(position, hotZoneSize))
                                continue;
                            info.Update(CreateBeginSpeedFactor(position, hotZoneSize), viewer.HorizontalOffset == 0);
                            break;
                        }
                    case Direction.Right: {
                            // Shifts X so the band starts at 0 near the right edge: width 400,
                            // size 25, X = 390 gives position 15, factor min(15, 25) = 15 and
                            // offset 1.2; X = 375 gives 0, outside the band.
                            var position = relativePosition.X - presenter.ActualWidth + hotZoneSize;
                            if(!CheckValidPosition(position, hotZoneSize))
                                continue;
                            info.Update(CreateEndSpeedFactor(position, hotZoneSize), viewer.ScrollableWidth == viewer.HorizontalOffset);
                            break;
                        }
                    case Direction.Up: {
                            // Up and Down repeat the Left and Right scheme on the Y axis,
                            // suspended at the top or at the full scrollable height.
                            var position = relativePosition.Y;
                            if(!CheckValidPosition(position, hotZoneSize))
                                continue;
                            info.Update(CreateBeginSpeedFactor(position, hotZoneSize), viewer.VerticalOffset == 0);
                            break;
                        }
                    case Direction.Down: {
                            var position = relativePosition.Y - presenter.ActualHeight + hotZoneSize;
                            if(!CheckValidPosition(position, hotZoneSize))
                                continue;
                            info.Update(CreateEndSpeedFactor(position, hotZoneSize), viewer.ScrollableHeight == viewer.VerticalOffset);
                            break;
                        }
                }
                if(info.Type == OfficeScrollChangeMode.Line || info.Offset != 0)
                    return info;
            }
            return null;
        }
        public void CreateScrollViewersAndHotZones(SchedulerControl scheduler) {
            // Looks up the main viewer, then the all-day viewer, by name; the lookup stops at the
            // first missing or invalid one, so the all-day viewer is never used alone. When none
            // qualify, earlier viewers and zones stay as they were.
            var viewers = GetOrderedScrollViewers(GetVisibleScrollViewers(scheduler), "scrollViewer", "allDayScrollViewer");
            if(viewers == null || viewers.Count == 0)
                return;
            PrimaryScrollViewer = viewers[0];
            // The secondary viewer is only set when both are found, and an earlier value is
            // cleared otherwise.
            if(viewers.Count == 2)
                SecondaryScrollViewer = viewers[1];
            else
                SecondaryScrollViewer = null;
            // Zones come from the primary viewer for the active view type and grouping, and the
            // secondary viewer is checked against the same list.
            ScrollViewerHotZoneInfos = PrimaryScrollViewer == null ? null : PrimaryScrollViewer.CreateHotZoneInfos(scheduler.ActiveView.Type, scheduler.GroupType);
        }
        protected virtual bool TryGetRelativeScrollMousePosition(SchedulerControl scheduler, Point currentMousePosition, FrameworkElement presenter, out Point relativePosition) {
            // Converts scheduler coordinates into the presenter's and fails when the point lies
            // outside its bounds, edges counting as inside.
            relativePosition = scheduler.TranslatePoint(currentMousePosition, presenter);
            return CheckValidRelativePosition(relativePosition, presenter);
        }
        protected virtual IEnumerable<SchedulerScrollViewer> GetVisibleScrollViewers(SchedulerControl scheduler) {
            // Null when the scheduler has no scroll viewer children at all; otherwise only visible
            // ones, which may be empty.
            var viewers = LayoutTreeHelper.GetVisualChildren(scheduler).OfType<SchedulerScrollViewer>();
            return viewers != null && viewers.Count() != 0 ? viewers.Where(v => v.IsVisible) : null;
        }
        void OnActionTick(object sender, EventArgs e) {
            if(actualInfo == null)
                return;
            // Once the zone is suspended, ticking stops until StartScroll runs again.
            actualViewer.ChangeScroll(actualInfo);
            if(actualInfo.IsSuspended)
                timer.Stop();
        }
        bool CheckValidRelativePosition(Point relativePosition, FrameworkElement presenter) {
            return relativePosition.X >= 0 && relativePosition.X <= presenter.ActualWidth && relativePosition.Y >= 0 && relativePosition.Y <= presenter.ActualHeight;
        }
        double CreateBeginSpeedFactor(double position, double hotZoneSize) {
            return Math.Max(0, hotZoneSize - position);
        }
        double CreateEndSpeedFactor(double position, double hotZoneSize) {
            return Math.Min(position, hotZoneSize);
        }
        bool CheckValidPosition(double position, double hotZoneSize) {
            // Strict bounds: 0 or exactly the zone size fall outside the band.
            return position > 0 && position < hotZoneSize;
        }
        IList<SchedulerScrollViewer> GetOrderedScrollViewers(IEnumerable<SchedulerScrollViewer> viewers, params string[] scrollViewerNames) {
            if(viewers == null || viewers.Count() == 0)
                return null;
            IList<SchedulerScrollViewer> result = new List<SchedulerScrollViewer>();
            foreach(var name in scrollViewerNames) {
                var scrollViewer = viewers.Where(v => v.Name == name).FirstOrDefault();
                if(!(CheckValidScrollViewer(scrollViewer)))
                    break;
                result.Add(scrollViewer);
            }
            return result;
        }
        bool CheckValidScrollViewer(SchedulerScrollViewer scrollViewer) {
            if(scrollViewer == null)
                return false;
            var content = scrollViewer.Content;
            return content != null && content is ScrollPanelPresenter;
        }
        /// <summary>
        /// One edge band: direction, size in pixels, mode and tick delay, plus an offset and
        /// suspended state recomputed by each Update.
        /// </summary>
        public class HotZoneInfo {
            internal static TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(150);
            internal static double DefaultHotZoneSize = 25d;
            double offset;
            TimeSpan delay;
            public HotZoneInfo(OfficeScrollChangeMode type, Direction direction, double hotZoneSize, TimeSpan delay, bool endless) {
                Type = type;
                Direction = direction;
                HotZoneSize = hotZoneSize;
                Endless = endless;
                this.delay = delay;
            }
            internal Direction Direction { get; set; }
            internal double HotZoneSize { get; set; }
            internal bool Endless { get; set; }
            internal OfficeScrollChangeMode Type { get; set; }
            internal bool IsSuspended { get; set; }
            internal TimeSpan Delay { get { return delay; } }
            internal double Offset { get { return offset; } }
            internal void Update(double speedFactor, bool isSuspendedViewer) {
                offset = CalculateOffset(speedFactor);
                // Suspended when the viewer is already at its limit in this direction or the
                // offset is 0.
                IsSuspended = isSuspendedViewer || offset == 0;
            }
            double CalculateOffset(double speedFactor) {
                // Maps a factor from 0 to the zone size linearly onto 0 to 2; factor 12.5 with
                // size 25 gives 1.
                return speedFactor / HotZoneSize * 2;
            }
        }
        /// <summary>
        /// Two stages: a delay timer fires once after 150 ms and hands over to an action timer
        /// raising Tick at Interval until stopped; the stages never run together.
        /// </summary>
        class DragTimer {
            static TimeSpan DefaultTimerDelay = TimeSpan.FromMilliseconds(150);
            readonly DispatcherTimer delayTimer;
            readonly DispatcherTimer actionTimer;
            public DragTimer() {
                delayTimer = new DispatcherTimer() { Interval = DefaultTimerDelay };
                delayTimer.Tick += OnDelayTimerTick;
                actionTimer = new DispatcherTimer();
                actionTimer.Tick += OnActionTimerTick;
            }
            internal TimeSpan Interval {
                get {
                    return actionTimer.Interval;
                }
                set {
                    // A different interval stops a running action stage without restarting it; the
                    // next Start begins again with the delay stage.
                    if(value != actionTimer.Interval) {
                        if(IsActionModeEnabled)
                            StopActionTimer();
                        actionTimer.Interval = value;
                    }
                }
            }
            internal bool IsDelayModeEnabled { get { return delayTimer.IsEnabled; } }
            bool IsActionModeEnabled { get { return actionTimer.IsEnabled; } }
            bool IsEnabled { get { return IsDelayModeEnabled || IsActionModeEnabled; } }
            internal event EventHandler Tick;
            internal void Start() {
                // Does nothing while either stage runs, so repeated calls do not restart the
                // delay.
                if(!IsEnabled)
                    StartDelayTimer();
            }
            internal void Stop() {
                if(IsDelayModeEnabled)
                    StopDelayTimer();
                else if(IsActionModeEnabled)
                    StopActionTimer();
            }
            void StartActionTimer() {
                actionTimer.Start();
            }
            void StartDelayTimer() {
                delayTimer.Start();
            }
            void StopActionTimer() {
                actionTimer.Stop();
            }
            void StopDelayTimer() {
                delayTimer.Stop();
            }
            void OnDelayTimerTick(object sender, EventArgs e) {
                StopDelayTimer();
                StartActionTimer();
            }
            void OnActionTimerTick(object sender, EventArgs e) {
                if(Tick != null)
                    Tick(this, e);
            }
        }
    }
}
