/*
 * Holds the input state of one mouse or drag gesture over the scheduler. Modifier keys are read
 * from the keyboard service on each access, and button states come from the mouse service applied
 * to the last stored MouseEventArgs. Callers store the position and event args through
 * InitMousePosition, then CalculateCurrentHitInfos builds hit infos at that position, which the
 * hit, layout-hit and appointment properties read. During drag and drop it also caches a drop
 * position and the drag args' effects, so they can be written back later.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.VisualData;
namespace DevExpress.Xpf.Scheduling.Internal {
    internal class MouseInputContext {
        /// <summary>
        /// Marks "no position" for both positions, so a drag position cached at exactly (0,0) also
        /// reads as empty through IsEmptyDragDropPosition.
        /// </summary>
        static readonly Point EmptyPoint = new Point(0, 0);
        readonly IKeyboardService keyboardService;
        readonly IMouseButtonStateService mouseService;
        readonly ScrollForDragController scrollController;
        MouseEventArgs currentMouseEventArgs;
        DragEventArgs currentDragEventArgs;
        Point currentMousePosition = EmptyPoint;
        Point currentDragDropPosition = EmptyPoint;
        DragDropEffects? currentDragDropEffects = null;
        SchedulerHitInfoCollection currentHitInfos = null;
        public MouseInputContext(IKeyboardService keyboardService, IMouseButtonStateService mouseService, ScrollForDragController scrollController) {
            this.keyboardService = keyboardService;
            this.mouseService = mouseService;
            this.scrollController = scrollController;
        }
        protected IKeyboardService KeyboardService { get { return keyboardService; } }
        protected IMouseButtonStateService MouseService { get { return mouseService; } }
        public ScrollForDragController ScrollController { get { return scrollController; } }
        public bool IsMultipleSelection { get { return IsCtrlPressed || IsShiftPressed; } }
        public bool IsShiftPressed {
            get {
                return keyboardService.IsKeyDown(Key.LeftShift) || keyboardService.IsKeyDown(Key.RightShift);
            }
        }
        public bool IsCtrlPressed {
            get {
                return keyboardService.IsKeyDown(Key.LeftCtrl) || keyboardService.IsKeyDown(Key.RightCtrl);
            }
        }
        public bool IsEscapePressed {
            get {
                return keyboardService.IsKeyDown(Key.Escape);
            }
        }
        /// <summary>
        /// Reads the last MouseEventArgs given to InitMousePosition; the DragEventArgs overload
        /// does not replace it, so during a drag this reflects the last mouse event.
        /// </summary>
        public bool IsLeftButtonPressed {
            get { return mouseService.IsLeftButtonPressed(currentMouseEventArgs); }
        }
        public bool IsRightButtonPressed {
            get { return mouseService.IsRightButtonPressed(currentMouseEventArgs); }
        }
        public MouseEventArgs CurrentMouseEventArgs { get { return currentMouseEventArgs; } }
        public Point CurrentMousePosition { get { return currentMousePosition; } }
        public DragEventArgs CurrentDragEventArgs { get { return currentDragEventArgs; } }
        public Point CurrentDragDropPosition { get { return currentDragDropPosition; } }
        public DragDropEffects? CurrentDragDropEffects { get { return currentDragDropEffects; } }
        public SchedulerHitInfoCollection CurrentHitInfos {
            get {
                return currentHitInfos;
            }
            protected set {
                currentHitInfos = value;
            }
        }
        /// <summary>
        /// Null until CalculateCurrentHitInfos has run; otherwise the first entry, which
        /// CurrentHitAppointment also relies on.
        /// </summary>
        public ISchedulerHitInfo CurrentHitInfo { get { return CurrentHitInfos == null ? null : CurrentHitInfos.FirstOrDefault(); } }
        /// <summary>
        /// The cell, all-day cell or time ruler cell under the mouse, which a drag, a resize or a
        /// selection works on; a ruler cell has no interval of its own.
        /// </summary>
        public ISchedulerHitInfo CurrentLayoutHitInfo { get { return CurrentHitInfos == null ? null : CurrentHitInfos.FindHitInfo(SchedulerHitTestType.Cell | SchedulerHitTestType.AllDayArea | SchedulerHitTestType.Ruler); } }
        public AppointmentItem CurrentHitAppointment {
            get {
                var info = CurrentHitInfo;
                if(info == null)
                    return null;
                // An item results only when the first hit's view model is an AppointmentViewModel;
                // any other hit, such as a cell, gives null.
                var viewModel = info.ViewModel as AppointmentViewModel;
                if(viewModel != null)
                    return viewModel.Appointment;
                return null;
            }
        }
        public bool IsEmptyDragDropPosition { get { return currentDragDropPosition == EmptyPoint; } }
        public void InitMousePosition(Point poition, MouseEventArgs e) {
            currentMousePosition = poition;
            currentMouseEventArgs = e;
        }
        public void InitMousePosition(Point poition, DragEventArgs e) {
            currentMousePosition = poition;
            currentDragEventArgs = e;
        }
        public void CalculateCurrentHitInfos(SchedulerControl scheduler) {
            // Hit testing uses the position from the latest InitMousePosition call, so that call
            // must come first; the result replaces the previous collection.
            currentHitInfos = scheduler.ActiveView.HitInfoBuilder.Build(scheduler, currentMousePosition);
        }
        /// <summary>
        /// Resets the drop position to the empty marker and takes the new drag args, but keeps
        /// cached effects for a later RestoreCurrentDragEffects.
        /// </summary>
        public void ClearDragPosition(DragEventArgs e) {
            currentDragDropPosition = EmptyPoint;
            currentDragEventArgs = e;
        }
        public void CacheCurrentDragPosition() {
            currentDragDropPosition = currentMousePosition;
        }
        public void CacheCurrentDragEffects() {
            currentDragDropEffects = currentDragEventArgs.Effects;
        }
        public void RestoreCurrentDragEffects() {
            // Falls back to None when nothing was cached, and marks the event handled.
            currentDragEventArgs.Effects = currentDragDropEffects ?? DragDropEffects.None;
            currentDragEventArgs.Handled = true;
        }
        public DragDropKeyStates CreateDragDropKeyStates() {
            // Left wins over right, Ctrl is the only modifier added and Shift is ignored: left
            // plus Ctrl gives LeftMouseButton | ControlKey, and no pressed button gives None even
            // with Ctrl down.
            if(IsLeftButtonPressed)
                return IsCtrlPressed ? DragDropKeyStates.LeftMouseButton | DragDropKeyStates.ControlKey : DragDropKeyStates.LeftMouseButton;
            if(IsRightButtonPressed)
                return IsCtrlPressed ? DragDropKeyStates.RightMouseButton | DragDropKeyStates.ControlKey : DragDropKeyStates.RightMouseButton;
            return DragDropKeyStates.None;
        }
    }
}
