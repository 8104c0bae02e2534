/*
 * Handles a mouse press on an appointment. Initialize records what was pressed and whether that
 * appointment was already selected, so it must run before Start. Start commits any open inplace
 * editor and selects the appointment unless it was already selected. OnMouseUp acts only after a
 * left press on an already selected appointment: with Ctrl it removes that appointment from the
 * selection, otherwise it opens the inplace editor. The subclasses differ only in SelectCore: one
 * replaces the selection, the other extends it.
 */
namespace DevExpress.Xpf.Scheduling.Input {
	using System;
	using System.Windows;
	using System.Windows.Input;
	using DevExpress.Xpf.Scheduling.Internal;
	using DevExpress.XtraScheduler;
	using DevExpress.Xpf.Scheduling;
	using System.Windows.Automation.Peers;
	using DevExpress.XtraScheduler.Native;
	using System.Windows.Threading;
	using System.Linq;
	abstract class AppointmentSelectionMouseInputStateBase : SchedulerMouseInputState {
		Point pressedHitPoint;
		ResizedSide? pressedResizedSide;
		AppointmentItem pressedAppointment;
		DateTimeRangeResource pressedCellSelection;
		bool isLeftButtonPressed;
		/// <summary>
		/// Captured in Initialize, before Start can change the selection, so the press-time state
		/// is not overwritten by SelectCore.
		/// </summary>
		bool isAppointmentSelectedOnStart;
		#region inner properties
		internal Point PressedHitPoint { get { return pressedHitPoint; } }
		internal ResizedSide? PressedResizedSide { get { return pressedResizedSide; } }
		internal AppointmentItem PressedAppointment { get { return pressedAppointment; } }
		internal DateTimeRangeResource PressedCellSelection { get { return pressedCellSelection; } }
		internal bool IsAppointmentSelectedOnStart { get { return isAppointmentSelectedOnStart; } }
		internal bool IsLeftButtonPressed { get { return isLeftButtonPressed; } }
		#endregion
		protected AppointmentSelectionMouseInputStateBase(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller)
			: base(scheduler, context, controller) {
		}
		internal virtual void Initialize(Point pressedHitPoint, ResizedSide? pressedResizedSide, AppointmentItem pressedAppointment, DateTimeRangeResource pressedCellSelection) {
			this.pressedHitPoint = pressedHitPoint;
			this.pressedResizedSide = pressedResizedSide;
			this.pressedAppointment = pressedAppointment;
			this.pressedCellSelection = pressedCellSelection;
			// Stored at press time because OnMouseUp must know which button started the gesture,
			// not which buttons are down at release.
			this.isLeftButtonPressed = Context.IsLeftButtonPressed;
			this.isAppointmentSelectedOnStart = Scheduler.SelectedAppointments.Contains(pressedAppointment);
		}
		public override void Start() {
			// Commits any open editor before the selection changes, so its pending edits are
			// applied rather than left attached to a different selection.
			Scheduler.InplaceEditorController.CommitIfOpened();
			if (Scheduler.SelectedAppointments.Count == 0) {
				Scheduler.CellSelectionController.ClearSelection();
			}
			// Pressing an already selected appointment changes nothing here; OnMouseUp decides the
			// outcome instead. For example, a plain click on a selected appointment opens its
			// editor on release.
			if (!isAppointmentSelectedOnStart) {
				if(Context.IsLeftButtonPressed || Context.IsRightButtonPressed) {
					SelectCore();
				}
			}
		}
		public override void OnMouseUp(MouseEventArgs e) {
			// A first click on an unselected appointment only selects it in Start; editing or
			// Ctrl-deselecting needs a second left click.
			if (!isLeftButtonPressed || !isAppointmentSelectedOnStart)
				return;
			if (Context.IsCtrlPressed) {
				Scheduler.AppointmentSelectionController.RemoveAppointmentSelection(pressedAppointment);
				return;
			}
			// An active editor is left open rather than reopened.
			if (Scheduler.InplaceEditorController.InplaceEditorViewModel != null && Scheduler.InplaceEditorController.InplaceEditorViewModel.IsActive) return;
			ShowInplaceEditor();
		}
		protected abstract void SelectCore();
		protected virtual void ShowInplaceEditor() {
			Scheduler.ShowInplaceEditor(pressedAppointment);
		}
	}
	class AppointmentSingleSelectionMouseInputState : AppointmentSelectionMouseInputStateBase {
		public AppointmentSingleSelectionMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller)
			: base(scheduler, context, controller) {
		}
		protected override void SelectCore() {
			Scheduler.AppointmentSelectionController.SelectSingleAppointment(PressedAppointment);
			// The cell selection follows the pressed cell range when one was given; otherwise the
			// cell selection is left untouched.
			if (PressedCellSelection != null)
				Scheduler.CellSelectionController.SetSelection(PressedCellSelection.Interval, PressedCellSelection.Resource);
		}
	}
	class AppointmentsMultipleSelectionMouseInputState : AppointmentSelectionMouseInputStateBase {
		public AppointmentsMultipleSelectionMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller)
			: base(scheduler, context, controller) {
		}
		protected override void SelectCore() {
			Scheduler.AppointmentSelectionController.ContinueSelectionAppointment(PressedAppointment);
			// Without a pressed cell range, only the appointment selection is extended.
			if (PressedCellSelection == null)
				return;
			Scheduler.CellSelectionController.SelectOrContinue(PressedCellSelection.Interval, PressedCellSelection.Resource, true);
		}
	}
}
