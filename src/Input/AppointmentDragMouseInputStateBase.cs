/*
 * Provides the shared base mouse-input state for dragging appointments. It holds the allowed drag
 * effects and the current key states, and has the derived state rebuild the actual effects through
 * CreateActualEffects whenever the key states change. Drag-over asks the derived ContinueDrag for
 * the effects and reports them. A drop or cancel goes to the LegacyAppointmentDragController when
 * one is set, then returns the controller to its default state.
 */
using System.Windows;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Xpf.Scheduling.Internal;
namespace DevExpress.Xpf.Scheduling.Input {
	internal abstract class AppointmentDragMouseInputStateBase : AppointmentDragResizeMouseInputStateBase {
		readonly DragDropEffects allowedEffects;
		DragDropEffects actualEffects;
		DragDropKeyStates currentKeyStates;
		protected abstract DragDropEffects CreateActualEffects();
		protected abstract DragDropEffects ContinueDrag();
		protected abstract void ControllerFinish();
		/// <summary>
		/// CreateActualEffects runs from this constructor, before any derived constructor body, so
		/// overrides can rely only on allowedEffects and currentKeyStates.
		/// </summary>
		protected AppointmentDragMouseInputStateBase(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, DragDropEffects allowedEffects, DragDropKeyStates startKeyStates)
			: base(scheduler, context, controller) {
			this.allowedEffects = allowedEffects;
			this.currentKeyStates = startKeyStates;
			this.actualEffects = CreateActualEffects();
			LastDragEffects = DragDropEffects.None;
		}
		protected LegacyAppointmentDragController Controller { get; set; }
		protected DragDropEffects LastDragEffects { get; set; }
		protected bool HasController { get { return Controller != null; } }
		internal bool ShowDropContextMenu { get; set; }
		internal DragDropEffects ActualEffects { get { return actualEffects; } }
		internal DragDropEffects AllowedEffects { get { return allowedEffects; } }
		internal DragDropKeyStates CurrentKeyStates { get { return currentKeyStates; } }
		public override void OnDragDrop(DragEventArgs e) {
			DragStateMode = AppointmentDragStateMode.Cancel;
			Drop();
		}
		public override void OnDragOver(DragEventArgs e) {
			DragStateMode = AppointmentDragStateMode.Do;
			LastDragEffects = ContinueDrag();
			e.Effects = LastDragEffects;
			// With no allowed effect, the event is marked handled so the drop is refused here.
			if (LastDragEffects == DragDropEffects.None)
				e.Handled = true;
		}
		public override void OnDragLeave(DragEventArgs e) {
			e.Effects = LastDragEffects;
			Scheduler.ActiveView.VisualData.ClearDragResizeAppointments();
		}
		public override void OnQueryContinueDrag(QueryContinueDragEventArgs e) {
			// On cancel or Escape, the controller is told first, then the input state falls back
			// to default.
			if (e.Action == DragAction.Cancel || e.EscapePressed) {
				if (HasController)
					Controller.QueryCancelDrag();
				MouseStateController.SwitchToDefaultState(Scheduler, Context);
			}
			else
				if (Context.CurrentDragEventArgs != null)
				OnQueryContinueDragCore(e.KeyStates);
		}
		protected void OnQueryContinueDragCore(DragDropKeyStates keyStates) {
			// Effects are rebuilt only on a change, for example when a modifier key is pressed
			// mid-drag, and are then written to the live event args and cached.
			if (currentKeyStates != keyStates) {
				currentKeyStates = keyStates;
				actualEffects = CreateActualEffects();
				Context.CurrentDragEventArgs.Effects = actualEffects;
				Context.CacheCurrentDragEffects();
			}
		}
		/// <summary>
		/// Expects Controller and Context.CurrentDragEventArgs to be set, since neither is
		/// null-checked here.
		/// </summary>
		public virtual void ContinueDragForOfficeScroll() {
			DragEventArgs e = Context.CurrentDragEventArgs;
			if (Controller.HasAllConflicts) {
				e.Effects = ActualEffects;
				Context.CacheCurrentDragEffects();
			}
			Context.CacheCurrentDragPosition();
			Scheduler.MouseHandler.CalculateCurrentHitInfos();
			OnDragOver(e);
			Context.CacheCurrentDragEffects();
		}
		protected void Drop() {
			if (HasController) {
				Controller.Drop(ShowDropContextMenu);
				// While the drop context menu is shown, this state stays active; otherwise it
				// finishes only when the controller reports CanFinish.
				if (!ShowDropContextMenu && Controller.CanFinish) {
					ControllerFinish();
					MouseStateController.SwitchToDefaultState(Scheduler, Context);
				}
			}
			else
				MouseStateController.SwitchToDefaultState(Scheduler, Context);
		}
	}
}
