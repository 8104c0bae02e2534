/*
 * Drives a mouse resize of one appointment through start, repeated continue steps, and then commit
 * or cancel. Create asks the active view for a concrete subclass, and Init builds a single
 * drag-resize view model and publishes it to the mouse handler, where the appointment cache's
 * factory reads it. Each accepted start or continue step stores the hit info and has the subclass
 * compute a hit time and push it into the view model. It then recalculates the edited appointment
 * and its conflicts, raises the resize event, and redraws the preview appointments. Commit and
 * cancel remove the previews, select the changed or the original appointment, and restore the
 * scheduler's default mouse state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Mvvm;
using System.Windows;
using DevExpress.Mvvm.Native;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal
{
    abstract class AppointmentResizeController
    {
        #region Fields

        /// <summary>
        /// Reused buffer for the active view's visible intervals; UpdateCache refills it before
        /// every preview redraw and hands it to the cache.
        /// </summary>
        readonly List<DateTimeRange> visibleIntervals = new List<DateTimeRange>();

        /// <summary>
        /// Built in Init. Its factory reads the mouse handler's DragResizeViewModels when it runs,
        /// so it sees the one-element list set in Init until Clear sets that property to null.
        /// </summary>
        AppointmentsCache cache;

        /// <summary>
        /// Written only when CreateMouseHitTime yields a value, so a failed calculation keeps the
        /// previous time.
        /// </summary>
        DateTime mouseHitTime;

        /// <summary>
        /// Last hit info passed to SetLayoutHitInfo. ContinueResize compares the next hit against
        /// it in snap-to-cell mode, and CanResizeFromEvent reads its interval and resource.
        /// </summary>
        ISchedulerHitInfo layoutHitInfo;

        AppointmentDragResizeViewModel viewModel;

        MouseInputContext context;

        SchedulerMouseInputStateController controller;

        #endregion

        #region Static

        /// <summary>
        /// Returns null when the active view is not a SchedulerViewBase; otherwise the view picks
        /// the subclass. Init must run before any other member, because viewModel and cache are
        /// assigned only there.
        /// </summary>
        public static AppointmentResizeController Create(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, AppointmentItem pressedAppointment, ResizedSide resizedSide) {
            var schedulerViewBase = scheduler.ActiveView as SchedulerViewBase;
            if (schedulerViewBase == null)
                return null;

            var controllerResult = schedulerViewBase.CreateResizeController();
            controllerResult.Init(scheduler, context, controller, pressedAppointment, resizedSide);

            return controllerResult;
        }
        #endregion

        #region Properties

        internal DateTime MouseHitTime { get { return mouseHitTime; } }

        internal ISchedulerHitInfo LayoutHitInfo { get { return layoutHitInfo; } }

        internal AppointmentDragResizeViewModel ViewModel { get { return viewModel; } }

        internal ResizedSide ResizedSide { get; set; }

        /// <summary>
        /// When true, ContinueResize ignores pointer moves that stay over the same layout element.
        /// </summary>
        internal virtual bool IsSnapToCell { get { return viewModel.Scheduler.AppointmentResizeMode == AppointmentDragResizeMode.SnapToCell; } }

        internal ViewVisualData VisualData { get { return (ViewVisualData)viewModel.Scheduler.ActiveView.VisualData; } }
        #endregion

        #region Methods

        internal void SetLayoutHitInfo(ISchedulerHitInfo value) {
            layoutHitInfo = value;
        }

        /// <summary>
        /// The range is checked before the hit info is stored. CanResize runs before
        /// IsDataManipulationAllowed is switched off, so a rejected start leaves that flag
        /// untouched. On success the previews get the Move effect and are drawn.
        /// </summary>
        internal bool StartResize(ISchedulerHitInfo layoutHitInfo) {
            if (!CheckValidLayoutInterval(layoutHitInfo)) return false;

            SetLayoutHitInfo(layoutHitInfo);
            if (!CanResize(ResizeState.Start)) return false;

            viewModel.Scheduler.IsDataManipulationAllowed = false;
            UpdateAppointmentResizeEffects(DragDropEffects.Move);
            CreateResizeAppointment();

            return true;
        }

        /// <summary>
        /// Returns false without changing anything when the hit is outside a valid range or, in
        /// snap-to-cell mode, over the element already stored. Past that point the hit info is
        /// stored even if CanResize then rejects the step.
        /// </summary>
        internal bool ContinueResize(ISchedulerHitInfo layoutHitInfo) {
            if (!CheckValidLayoutInterval(layoutHitInfo) || CheckEqualLayoutInfo(layoutHitInfo)) return false;

            SetLayoutHitInfo(layoutHitInfo);
            if (!CanResize(ResizeState.Continue)) return false;

            CreateResizeAppointment();

            return true;
        }

        internal bool CalculateHitTime() {
            DateTime? time = CreateMouseHitTime();
            if (!time.HasValue) return false;
            mouseHitTime = time.Value;
            return true;
        }

        /// <summary>
        /// Previews are removed first. If no hit info was ever stored or the final hit is null, the
        /// original appointment is reselected. Otherwise the changed one is selected only when the
        /// final hit is in range, there are no conflicts and the Commit event allows it. The event
        /// itself reads the stored LayoutHitInfo, not this parameter. Clear runs on every path.
        /// </summary>
        internal void CommitResize(ISchedulerHitInfo layoutHitInfo) {
            ClearResizeAppointment();

            if (LayoutHitInfo == null || layoutHitInfo == null) {
                SelectAppointment(viewModel.Appointment);
                Clear();
                return;
            }
            if (CheckValidLayoutInterval(layoutHitInfo) && !viewModel.HasConflicts && CanResizeFromEvent(ResizeState.Commit)) {
                SelectAppointment(viewModel.GetChangedAppointment());
            } else
                SelectAppointment(viewModel.Appointment);

            Clear();
        }

        /// <summary>
        /// Drops the previews and reselects the unchanged appointment before returning to the
        /// default state.
        /// </summary>
        internal void CancelResize() {
            ClearResizeAppointment();
            SelectAppointment(viewModel.Appointment);
            Clear();
        }
        #region protected
        /// <summary>
        /// Publishes the new view model to the mouse handler as a one-element sequence; the cache
        /// created below reads that sequence later.
        /// </summary>
        protected void Init(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, AppointmentItem appointment, ResizedSide resizedSide)
        {
            ResizedSide = resizedSide;
            this.context = context;
            this.controller = controller;

            viewModel = scheduler.WindowsBehavior.CreateDragResizeViewModel(appointment);
            scheduler.MouseHandler.DragResizeViewModels = viewModel.Yield();

            cache = new AppointmentsCache(x => AppointmentDragResizeCalculationHelper.GetAppointments(scheduler.MouseHandler.DragResizeViewModels, x));
        }
        #endregion
        void ClearResizeAppointment() {
            VisualData.ClearDragResizeAppointments();
        }

        /// <summary>
        /// Compares the two Element values by reference; it can be true only in snap-to-cell mode
        /// and when both hit infos exist.
        /// </summary>
        bool CheckEqualLayoutInfo(ISchedulerHitInfo layoutHitInfo) {
            return IsSnapToCell && this.layoutHitInfo != null && layoutHitInfo != null && this.layoutHitInfo.Element == layoutHitInfo.Element;
        }

        /// <summary>
        /// Steps run in order: compute the hit time (false if none), let the subclass apply it to
        /// the view model, then try to calculate the edited appointment. Conflicts are recalculated
        /// on both branches, so HasConflicts reflects the latest attempt. The event is raised only
        /// when the edit succeeds.
        /// </summary>
        bool CanResize(ResizeState state) {
            if (!CalculateHitTime()) return false;
            ChangeViewModelTime();
            if (!viewModel.TryCalculateEditedAppointment()) {
                CalculateConflicts();
                return false;
            }
            CalculateConflicts();
            return CanResizeFromEvent(state);
        }

        void CalculateConflicts() {
            viewModel.CalculateConflicts(viewModel.EditedAppointment.Yield().ToList());
        }

        /// <summary>
        /// Null hit info counts as invalid; otherwise the scheduler decides whether its interval
        /// lies in the allowed range.
        /// </summary>
        bool CheckValidLayoutInterval(ISchedulerHitInfo layoutHitInfo) {
            return layoutHitInfo != null && viewModel.Scheduler.CheckValidRange(layoutHitInfo.ViewModel.Interval);
        }
        #region abstract
        internal abstract DateTime? CreateMouseHitTime();

        internal abstract void ChangeViewModelTime();
        #endregion
        #region virtual
        /// <summary>
        /// When the view reports no visible intervals, the cache is still given the emptied list,
        /// so it receives no intervals.
        /// </summary>
        protected virtual void UpdateCache() {
            cache.Clear();
            visibleIntervals.Clear();
            var intervals = ((SchedulerViewBase)viewModel.Scheduler.ActiveView).InnerActualVisibleIntervals;
            if (intervals != null) {
                visibleIntervals.AddRange(intervals.Select(x => x.ToDateTimeRange()));
                cache.UpdateIntervals(visibleIntervals);
            }
            else
                cache.UpdateIntervals(visibleIntervals);
        }
        #endregion
        /// <summary>
        /// The cache is refreshed before the visual data rebuilds the preview appointments from it.
        /// </summary>
        void CreateResizeAppointment() {
            UpdateCache();
            VisualData.CalculateDragResizeAppointments(cache);
        }

        void UpdateAppointmentResizeEffects(DragDropEffects effects) {
            VisualData.UpdateAppointmentsDragDropEffects(effects);
        }

        void SelectAppointment(AppointmentItem appointment) {
            viewModel.Scheduler.AppointmentSelectionController.SelectSingleAppointment(appointment);
        }

        /// <summary>
        /// Undoes StartResize: clears effects, re-enables data manipulation, closes any in-place
        /// editor and drops the published view models before switching the input state back.
        /// </summary>
        void Clear() {
            UpdateAppointmentResizeEffects(DragDropEffects.None);
            var scheduler = viewModel.Scheduler;
            scheduler.IsDataManipulationAllowed = true;
            scheduler.InplaceEditorController.Close();
            scheduler.MouseHandler.DragResizeViewModels = null;
            controller.SwitchToDefaultState(scheduler, context);
        }

        /// <summary>
        /// The args carry the stored hit's interval and resource plus the resized side and state,
        /// and handlers veto by clearing Allow. LayoutHitInfo must be non-null here; CommitResize
        /// checks this, and CanResize runs only after it is set.
        /// </summary>
        bool CanResizeFromEvent(ResizeState state) {
            var layoutHitInfo = LayoutHitInfo;
            var vm = layoutHitInfo.ViewModel;
            var args = new AppointmentItemResizeEventArgs(viewModel, vm.Interval, vm.Resource, ResizedSide, state);
            viewModel.Scheduler.RaiseAppointmentResize(args);
            return args.Allow;
        }
        #endregion
    }
}
