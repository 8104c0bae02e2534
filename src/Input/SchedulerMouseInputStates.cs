using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Input {
	/// <summary>
	/// The state with no button held on an appointment: presses are routed by the controller.
	/// </summary>
	internal class SchedulerDefaultMouseInputState : SchedulerMouseInputState {
		public SchedulerDefaultMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller)
			: base(scheduler, context, controller) {
		}
	}
	/// <summary>
	/// A button held on the cells: the press selects the cell, moving extends the selection to
	/// the cell under the mouse, releasing ends it.
	/// </summary>
	internal class CellSelectionMouseInputState : SchedulerMouseInputState {
		public CellSelectionMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller)
			: base(scheduler, context, controller) {
		}
		public override bool AutoScrollEnabled { get { return true; } }
		/// <summary>
		/// An open editor is committed and the appointments are deselected. The pressed cell is
		/// selected; with Shift the selection grows to it from the current one. A right press on
		/// a selected cell keeps the selection that its menu acts on.
		/// </summary>
		public override void Start() {
			Scheduler.InplaceEditorController.CommitIfOpened();
			ISchedulerHitInfo hitInfo = Context.CurrentHitInfo;
			if(hitInfo == null || hitInfo.ViewModel == null || hitInfo.ViewModel.Interval.IsEmpty)
				return;
			Scheduler.ClearSelection();
			if(!Context.IsLeftButtonPressed && hitInfo.ViewModel.IsSelected)
				return;
			Scheduler.CellSelectionController.SelectOrContinue(hitInfo.ViewModel.Interval, hitInfo.ViewModel.Resource, Context.IsShiftPressed);
		}
		public override void OnMouseMove(MouseEventArgs e) {
			ISchedulerHitInfo hitInfo = Context.CurrentLayoutHitInfo;
			if(hitInfo == null || hitInfo.ViewModel == null || hitInfo.ViewModel.Interval.IsEmpty)
				return;
			Scheduler.CellSelectionController.ContinueSelection(hitInfo.ViewModel.Interval);
		}
		public override void OnMouseUp(MouseEventArgs e) {
			MouseStateController.SwitchToDefaultState(Scheduler, Context);
		}
	}
	/// <summary>
	/// A drag or a resize of appointments: the view scrolls when the mouse nears its edge.
	/// </summary>
	internal abstract class AppointmentDragResizeMouseInputStateBase : SchedulerMouseInputState {
		protected AppointmentDragResizeMouseInputStateBase(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller)
			: base(scheduler, context, controller) {
		}
		public override bool AutoScrollEnabled { get { return true; } }
		protected AppointmentDragStateMode DragStateMode { get; set; }
	}
	/// <summary>
	/// An appointment's side follows the mouse until the button is released, which applies the
	/// new time, or the state is cancelled, which drops it.
	/// </summary>
	internal class AppointmentResizeMouseInputState : AppointmentDragResizeMouseInputStateBase {
		readonly AppointmentResizeController controller;
		public AppointmentResizeMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, Point hitPoint, AppointmentItem appointment, ResizedSide resizedSide)
			: base(scheduler, context, controller) {
			this.controller = AppointmentResizeController.Create(scheduler, context, controller, appointment, resizedSide);
		}
		public override void Start() {
			if(controller == null || !controller.StartResize(Context.CurrentLayoutHitInfo))
				DragStateMode = AppointmentDragStateMode.Cancel;
			else
				DragStateMode = AppointmentDragStateMode.Do;
		}
		public override void OnMouseMove(MouseEventArgs e) {
			if(controller != null)
				controller.ContinueResize(Context.CurrentLayoutHitInfo);
		}
		public override void OnMouseUp(MouseEventArgs e) {
			if(controller != null)
				controller.CommitResize(Context.CurrentLayoutHitInfo);
			MouseStateController.SwitchToDefaultState(Scheduler, Context);
		}
		public override void OnCancelState() {
			if(controller != null)
				controller.CancelResize();
		}
	}
	/// <summary>
	/// Appointments of this scheduler dragged with the mouse; the drag runs until they are
	/// dropped.
	/// </summary>
	internal class InternalAppointmentDragMouseInputState : AppointmentDragMouseInputStateBase {
		readonly AppointmentItem appointment;
		public InternalAppointmentDragMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, Point hitPoint, AppointmentItem appointment, DragDropEffects allowedEffects, DragDropKeyStates startKeyStates)
			: base(scheduler, context, controller, allowedEffects, startKeyStates) {
			this.appointment = appointment;
		}
		public override void Start() {
			ISchedulerHitInfo layoutHitInfo = Context.CurrentLayoutHitInfo;
			DragStateMode = AppointmentDragStateMode.Initialize;
			Controller = LegacyAppointmentDragController.CreateInternal(Scheduler, Context, MouseStateController, appointment, layoutHitInfo, ActualEffects, AllowedEffects);
			if(Controller == null) {
				MouseStateController.SwitchToDefaultState(Scheduler, Context);
				return;
			}
			Controller.StartInternalDrag(layoutHitInfo, ActualEffects);
		}
		protected override DragDropEffects CreateActualEffects() {
			return AppointmentDragEffects.Create(AllowedEffects, CurrentKeyStates);
		}
		protected override DragDropEffects ContinueDrag() {
			return HasController ? Controller.ContinueInternalDrag(Context.CurrentLayoutHitInfo, ActualEffects) : DragDropEffects.None;
		}
		/// <summary>
		/// The drag of this scheduler's appointments is finished when the drag that it started
		/// returns.
		/// </summary>
		protected override void ControllerFinish() {
		}
	}
	/// <summary>
	/// Appointments dragged in from outside the scheduler.
	/// </summary>
	internal class ExternalAppointmentDragMouseInputState : AppointmentDragMouseInputStateBase {
		IDataObject data;
		public ExternalAppointmentDragMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, IDataObject data, DragDropEffects allowedEffects, DragDropKeyStates startKeyStates)
			: base(scheduler, context, controller, allowedEffects, startKeyStates) {
			this.data = data;
		}
		public override void Start() {
			DragStateMode = AppointmentDragStateMode.Initialize;
			CreateController();
		}
		/// <summary>
		/// Other data entering the scheduler starts the drag over with it.
		/// </summary>
		internal void ChangeData(IDataObject data) {
			this.data = data;
			CreateController();
		}
		void CreateController() {
			ISchedulerHitInfo layoutHitInfo = Context.CurrentLayoutHitInfo;
			Controller = LegacyAppointmentDragController.CreateExternal(Scheduler, Context, MouseStateController, data, layoutHitInfo, ActualEffects, AllowedEffects);
			if(HasController)
				Controller.StartExternalDrag(layoutHitInfo, ActualEffects);
		}
		protected override DragDropEffects CreateActualEffects() {
			return AppointmentDragEffects.Create(AllowedEffects, CurrentKeyStates);
		}
		protected override DragDropEffects ContinueDrag() {
			return HasController ? Controller.ContinueExternalDrag(Context.CurrentLayoutHitInfo, ActualEffects) : DragDropEffects.None;
		}
		protected override void ControllerFinish() {
			Controller.ExternalFinish();
		}
	}
	static class AppointmentDragEffects {
		/// <summary>
		/// Copy while Ctrl is held, else move; each only when allowed.
		/// </summary>
		public static DragDropEffects Create(DragDropEffects allowedEffects, DragDropKeyStates keyStates) {
			DragDropEffects wanted = keyStates.HasFlag(DragDropKeyStates.ControlKey) ? DragDropEffects.Copy : DragDropEffects.Move;
			if(allowedEffects.HasFlag(wanted))
				return wanted;
			if(allowedEffects.HasFlag(DragDropEffects.Move))
				return DragDropEffects.Move;
			return allowedEffects.HasFlag(DragDropEffects.Copy) ? DragDropEffects.Copy : DragDropEffects.None;
		}
	}
}
