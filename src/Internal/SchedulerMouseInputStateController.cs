/*
 * Holds the scheduler's current mouse input state, hands each keyboard, wheel, mouse and drag-drop
 * event to it, and then decides whether to replace it. Each handler first forwards the event to
 * State and then calls SwitchState. SwitchState dispatches on the event type to a SwitchStateOn*
 * method, which reads the MouseInputContext (hit info, buttons, modifiers) and the scheduler
 * (in-place editor, selection, active view) to choose the next state. Most transitions go through
 * SwitchStateCore, which resets scrolling, finishes the old state, installs the new one and starts
 * it. Initialize or Clear must run before any event, because the handlers use State without a null
 * check.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Input;
using System.Windows;
using DevExpress.Xpf.Scheduling.Visual;
using System.Windows.Input;
using ResizedSide = DevExpress.XtraScheduler.ResizedSide;

namespace DevExpress.Xpf.Scheduling.Internal {
	internal class SchedulerMouseInputStateController {
		/// <summary>
		/// Null until Initialize or Clear runs. States receive this controller in their
		/// constructors, so they can reach it.
		/// </summary>
		public SchedulerMouseInputState State { get; private set; }
		public void Initialize(SchedulerControl scheduler, MouseInputContext context) {
			SwitchToDefaultState(scheduler, context);
		}
		/// <summary>
		/// Escape cancels only a resize here. Drags started by the system drag loop are cancelled
		/// through OnQueryContinueDrag instead.
		/// </summary>
		public void OnKeyDown(SchedulerControl scheduler, MouseInputContext context, KeyEventArgs e) {
			if (context.IsEscapePressed && (State is AppointmentResizeMouseInputState)) {
				// OnCancelState runs before the switch so the resize state can undo its work.
				// SwitchToDefaultState then calls Finish on that same state.
				State.OnCancelState();
				SwitchToDefaultState(scheduler, context);
			}
		}
		public void OnMouseDown(SchedulerControl scheduler, MouseInputContext context, MouseButtonEventArgs e) {
			// The event reaches the current state before any switch. The switch logic then
			// inspects the state that handled the press.
			State.OnMouseDown(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.MouseDown);
		}
		public void OnMouseUp(SchedulerControl scheduler, MouseInputContext context, MouseEventArgs e) {
			State.OnMouseUp(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.MouseUp);
		}
		public void OnMouseWheel(SchedulerControl scheduler, MouseInputContext context, MouseWheelEventArgs e) {
			// Ctrl+wheel zooms and is never forwarded to the state. Wheel events never cause a
			// state switch.
			if (context.IsCtrlPressed) {
				OnMouseWheelZoom(scheduler, context, e);
				return;
			}
			State.OnMouseWheel(e);
		}
		public void OnMouseMove(SchedulerControl scheduler, MouseInputContext context, MouseEventArgs e) {
			State.OnMouseMove(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.MouseMove);
		}
		public void OnDragEnter(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			State.OnDragEnter(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.DragEnter);
		}
		public void OnDragLeave(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			State.OnDragLeave(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.DragLeave);
		}
		public void OnDragOver(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			State.OnDragOver(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.DragOver);
		}
		public void OnDragDrop(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			State.OnDragDrop(e);
			SwitchState(scheduler, context, SchedulerMouseEventType.DragDrop);
		}
		public void OnQueryContinueDrag(SchedulerControl scheduler, MouseInputContext context, QueryContinueDragEventArgs e) {
			State.OnQueryContinueDrag(e);
			// Only a Cancel action or Escape during a drag returns to the default state. Other
			// actions leave the drag state running.
			if (e.Action == DragAction.Cancel || e.EscapePressed)
				SwitchToDefaultState(scheduler, context);
		}
		public void OnGiveFeedback(SchedulerControl scheduler, MouseInputContext context, GiveFeedbackEventArgs e) {
			// Feedback is forwarded only and never changes the state.
			State.OnGiveFeedback(e);
		}
		protected virtual void OnMouseWheelZoom(SchedulerControl scheduler, MouseInputContext context, MouseWheelEventArgs e) {
			// A positive delta zooms in; zero or a negative delta zooms out. For example, 120
			// calls ZoomIn and -120 calls ZoomOut.
			if (e.Delta > 0)
				scheduler.ActiveView.ZoomIn();
			else
				scheduler.ActiveView.ZoomOut();
			// Marked handled so the wheel step is not also used for scrolling.
			e.Handled = true;
		}
		protected void SwitchState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseEventType eventType) {
			// DragLeave and DragOver have no case, so those events never change the state.
			switch (eventType) {
				case SchedulerMouseEventType.MouseDown:
					SwitchStateOnMouseDown(scheduler, context);
					break;
				case SchedulerMouseEventType.MouseUp:
					SwitchStateOnMouseUp(scheduler, context);
					break;
				case SchedulerMouseEventType.DragEnter:
					SwitchStateOnDragEnter(scheduler, context);
					break;
				case SchedulerMouseEventType.DragDrop:
					SwitchStateOnDragDrop(scheduler, context);
					break;
				case SchedulerMouseEventType.MouseMove:
					SwitchStateOnMouseMove(scheduler, context);
					break;
			}
		}
		private void SwitchStateOnMouseDown(SchedulerControl scheduler, MouseInputContext context) {
			ISchedulerHitInfo hitInfo = context.CurrentHitInfo;
			// With no hit, the selection is cleared only when the active view is a
			// SchedulerViewBase and CheckHasScrollViewer returns false for the mouse position. No
			// state switch happens in either case.
			if (hitInfo == null) {
				ViewBase visualView = scheduler.ActiveView;
				if (visualView != null && (visualView is SchedulerViewBase) &&
					!((SchedulerViewBase)visualView).CheckHasScrollViewer(context.CurrentMousePosition))
					scheduler.ClearSelection();
				return;
			}
			// Cell selection is tested before appointments. A press on a cell, all-day area or
			// header therefore starts cell selection even if an appointment is under the pointer.
			if (CheckCellSelection(scheduler, context)) {
				SwitchToCellSelectionState(scheduler, context);
				return;
			}
			AppointmentItem appointment = context.CurrentHitAppointment;
			// Stops with no switch when there is no appointment, its interval fails
			// CheckValidRange, or the view is not a SchedulerViewBase. This check also guarantees
			// a non-null appointment for the Equals call below.
			if (!CheckAppointmentSelection(scheduler, appointment))
				return;
			if (scheduler.InplaceEditorController.InplaceEditorViewModel == null) {
				// From the default or single-selection state, the multiple-selection modifier
				// decides which selection state to create.
				if ((State is SchedulerDefaultMouseInputState) || (State is AppointmentSingleSelectionMouseInputState)) {
					if (context.IsMultipleSelection)
						SwitchToAppointmentsMultipleSelectionState(scheduler, context, hitInfo.HitPoint, appointment);
					else
						SwitchToAppointmentSingleSelectionState(scheduler, context, hitInfo.HitPoint, appointment);
					return;
				} else if (State is AppointmentsMultipleSelectionMouseInputState) {
					// Already in multiple selection with the modifier held: the existing state is
					// re-initialized with the new press and started again. Finish and the scroll
					// reset in SwitchStateCore are skipped.
					if (context.IsMultipleSelection) {
						AppointmentsMultipleSelectionMouseInputState state = (AppointmentsMultipleSelectionMouseInputState)State;
						state.Initialize(hitInfo.HitPoint, GetResizedSide(hitInfo), appointment, CreateCellSelection(scheduler, context, appointment));
						state.Start();
					} else
						SwitchToAppointmentSingleSelectionState(scheduler, context, hitInfo.HitPoint, appointment);
					return;
				}
			} else {
				// While the in-place editor is open, pressing the edited appointment keeps the
				// current state. Pressing any other appointment switches to single selection. With
				// no editor, other states such as resize, drag or cell selection are left
				// unchanged.
				AppointmentItem editedAppointment = scheduler.InplaceEditorController.InplaceEditorViewModel.Appointment;
				if (!appointment.Equals(editedAppointment))
					SwitchToAppointmentSingleSelectionState(scheduler, context, hitInfo.HitPoint, appointment);
			}
		}
		private void SwitchStateOnMouseUp(SchedulerControl scheduler, MouseInputContext context) {
			// Release usually returns to the default state. Exceptions: the state is already
			// default; a selection state stays while the editor is open; multiple selection stays
			// while the modifier is held, so further clicks extend it.
			if (State is SchedulerDefaultMouseInputState)
				return;
			if (scheduler.InplaceEditorController.InplaceEditorViewModel != null) {
				if ((State is AppointmentSelectionMouseInputStateBase) || (State is CellSelectionMouseInputState))
					return;
			}
			if (context.IsMultipleSelection && (State is AppointmentsMultipleSelectionMouseInputState))
				return;
			SwitchToDefaultState(scheduler, context);
		}
		private void SwitchStateOnDragEnter(SchedulerControl scheduler, MouseInputContext context) {
			// An internal drag keeps its state. An external drag already in progress only takes
			// the new data object and is not restarted.
			if (State is InternalAppointmentDragMouseInputState)
				return;
			ExternalAppointmentDragMouseInputState externalDragState = State as ExternalAppointmentDragMouseInputState; 
			if (externalDragState != null) {
				externalDragState.ChangeData(context.CurrentDragEventArgs.Data);
				return;
			}
			IDataObject data = context.CurrentDragEventArgs.Data;
			DragDropKeyStates keyStates = context.CurrentDragEventArgs.KeyStates;
			// An external drag starts only if the data offers IEnumerable<AppointmentItem>, the
			// left button is down and the view is a SchedulerViewBase. It allows only Move.
			if (data.GetDataPresent(typeof(IEnumerable<AppointmentItem>)) && keyStates.HasFlag(DragDropKeyStates.LeftMouseButton) && (scheduler.ActiveView is SchedulerViewBase))
				SwitchToExternalAppointmentDragMouseInputState(scheduler, context, data, DragDropEffects.Move, keyStates);
		}
		private void SwitchStateOnDragDrop(SchedulerControl scheduler, MouseInputContext context) {
			AppointmentDragMouseInputStateBase state = State as AppointmentDragMouseInputStateBase;
			// A drop ends a drag state unless ShowDropContextMenu is set, which the right-button
			// drags below set to true. Non-drag states are not touched.
			if (state != null && !state.ShowDropContextMenu)
				SwitchToDefaultState(scheduler, context);
		}
		private void SwitchStateOnMouseMove(SchedulerControl scheduler, MouseInputContext context) {
			// While the in-place editor is open, moves never start a resize or a drag. From cell
			// selection or the default state, hovering an appointment switches to a selection
			// state whatever the buttons are.
			if (scheduler.InplaceEditorController.InplaceEditorViewModel != null) {
				if (State is AppointmentSelectionMouseInputStateBase) {
					return;
				} else if ((State is CellSelectionMouseInputState) || (State is SchedulerDefaultMouseInputState)) {
					ISchedulerHitInfo hitInfo = context.CurrentHitInfo;
					AppointmentItem hitAppointment = context.CurrentHitAppointment;
					if (hitAppointment != null) {
						if (context.IsMultipleSelection)
							SwitchToAppointmentsMultipleSelectionState(scheduler, context, hitInfo.HitPoint, hitAppointment);
						else
							SwitchToAppointmentSingleSelectionState(scheduler, context, hitInfo.HitPoint, hitAppointment);
						return;
					} else if (CheckCellSelection(scheduler, context)) {
						SwitchToCellSelectionState(scheduler, context);
					}
				}
				return;
			}
			// With no editor open, any move with both buttons released, or on a view that is not a
			// SchedulerViewBase, returns to the default state.
			if ((!context.IsLeftButtonPressed && !context.IsRightButtonPressed) || !(scheduler.ActiveView is SchedulerViewBase)) {
				SwitchToDefaultState(scheduler, context);
				return;
			}
			// Only appointment selection states can turn into a resize or a drag. Cell selection,
			// drag and resize states keep running.
			if (!(State is AppointmentSelectionMouseInputStateBase))
				return;
			AppointmentSelectionMouseInputStateBase state = (AppointmentSelectionMouseInputStateBase)State;
			AppointmentItem pressedAppointment = state.PressedAppointment;
			IList<AppointmentItem> selectedAppointments = scheduler.SelectedAppointments;
			// With both buttons down, a resize starts only when the press was on an edge. A press
			// elsewhere leaves the state unchanged.
			if (context.IsLeftButtonPressed && context.IsRightButtonPressed) {
				ResizedSide? resizedSideCore = state.PressedResizedSide;
				if (resizedSideCore != null) {
					if (AppointmentItemOperationHelper.CanEditAppointment(scheduler, pressedAppointment) && AppointmentItemOperationHelper.CanResizeAppointment(scheduler, pressedAppointment)) {
						scheduler.AppointmentSelectionController.SelectSingleAppointment(pressedAppointment);
						SwitchToAppointmentResizeMouseInputState(scheduler, context, state.PressedHitPoint, pressedAppointment, resizedSideCore.Value);
					} else
						SwitchToDefaultState(scheduler, context);
				}
				return;
			} else if (context.IsLeftButtonPressed && !context.IsRightButtonPressed) {
				ResizedSide? resizedSideCore = state.PressedResizedSide;
				// A press on an edge resizes only if the appointment can be edited and resized;
				// otherwise the state returns to default. Before the resize it becomes the single
				// selection.
				if (resizedSideCore != null) {
					if (AppointmentItemOperationHelper.CanEditAppointment(scheduler, pressedAppointment) && AppointmentItemOperationHelper.CanResizeAppointment(scheduler, pressedAppointment)) {
						scheduler.AppointmentSelectionController.SelectSingleAppointment(pressedAppointment);
						SwitchToAppointmentResizeMouseInputState(scheduler, context, state.PressedHitPoint, pressedAppointment, resizedSideCore.Value);
					} else
						SwitchToDefaultState(scheduler, context);
					return;
				}
				if (AppointmentItemOperationHelper.CanDragAppointments(scheduler, selectedAppointments)) {
					// With Ctrl, copying is required and Move is added when editing is allowed.
					// For example, copyable and editable appointments give Copy|Move, and
					// copyable-only ones give Copy. If copying is not allowed, the selection state
					// stays.
					if (context.IsCtrlPressed) {
						if (AppointmentItemOperationHelper.CanCopyAppointments(scheduler, selectedAppointments)) {
							DragDropEffects allowedEffects = DragDropEffects.Copy;
							if (AppointmentItemOperationHelper.CanEditAppointments(scheduler, selectedAppointments))
								allowedEffects = allowedEffects | DragDropEffects.Move;
							SwitchToInternalAppointmentDragMouseInputState(scheduler, context, state.PressedHitPoint, pressedAppointment,
								allowedEffects, DragDropKeyStates.LeftMouseButton | DragDropKeyStates.ControlKey, false);
						}
					} else if (AppointmentItemOperationHelper.CanEditAppointments(scheduler, selectedAppointments)) {
						DragDropEffects allowedEffects = DragDropEffects.Move;
						if (AppointmentItemOperationHelper.CanCopyAppointments(scheduler, selectedAppointments))
							allowedEffects = allowedEffects | DragDropEffects.Copy;
						SwitchToInternalAppointmentDragMouseInputState(scheduler, context, state.PressedHitPoint, pressedAppointment,
							allowedEffects, DragDropKeyStates.LeftMouseButton, false);
					}
				}
				return;
			} else {
				// A right-button drag uses the same effect rules, with right-button start key
				// states and showContextMenu set to true. If the selection cannot be dragged at
				// all, the state returns to default.
				if (AppointmentItemOperationHelper.CanDragAppointments(scheduler, selectedAppointments)) {
					bool canCopyAppointments = AppointmentItemOperationHelper.CanCopyAppointments(scheduler, selectedAppointments);
					bool canEditAppointments = AppointmentItemOperationHelper.CanEditAppointments(scheduler, selectedAppointments);
					if (context.IsCtrlPressed) {
						if (canCopyAppointments) {
							DragDropEffects allowedEffects = DragDropEffects.Copy;
							if (canEditAppointments)
								allowedEffects = allowedEffects | DragDropEffects.Move;
							SwitchToInternalAppointmentDragMouseInputState(scheduler, context, state.PressedHitPoint, pressedAppointment,
								allowedEffects, DragDropKeyStates.RightMouseButton | DragDropKeyStates.ControlKey, true);
						}
					} else if (canEditAppointments) {
						DragDropEffects allowedEffects = DragDropEffects.Move;
						if (canCopyAppointments)
							allowedEffects = allowedEffects | DragDropEffects.Copy;
						SwitchToInternalAppointmentDragMouseInputState(scheduler, context, state.PressedHitPoint, pressedAppointment,
							allowedEffects, DragDropKeyStates.RightMouseButton, true);
					}
					return;
				}
				SwitchToDefaultState(scheduler, context);
				return;
			}
		}
		/// <summary>
		/// The resized side comes from the current hit info, not from the pressedHitPoint argument.
		/// The cell range comes from CreateCellSelection and may be null.
		/// </summary>
		protected virtual void SwitchToAppointmentSingleSelectionState(SchedulerControl scheduler, MouseInputContext context, Point pressedHitPoint, AppointmentItem appointment) {
			AppointmentSingleSelectionMouseInputState newState = new AppointmentSingleSelectionMouseInputState(scheduler, context, this);
			newState.Initialize(pressedHitPoint, GetResizedSide(context.CurrentHitInfo), appointment, CreateCellSelection(scheduler, context, appointment));
			SwitchStateCore(scheduler, context, newState);
		}
		protected virtual void SwitchToAppointmentsMultipleSelectionState(SchedulerControl scheduler, MouseInputContext context, Point pressedHitPoint, AppointmentItem appointment) {
			AppointmentsMultipleSelectionMouseInputState newState = new AppointmentsMultipleSelectionMouseInputState(scheduler, context, this);
			newState.Initialize(pressedHitPoint, GetResizedSide(context.CurrentHitInfo), appointment, CreateCellSelection(scheduler, context, appointment));
			SwitchStateCore(scheduler, context, newState);
		}
		protected virtual void SwitchToAppointmentResizeMouseInputState(SchedulerControl scheduler, MouseInputContext context, Point hitPoint,
			AppointmentItem appointment, DevExpress.XtraScheduler.ResizedSide resizedSide) {
			// The resize state receives the side chosen at press time and the press point.
			AppointmentResizeMouseInputState newState = new AppointmentResizeMouseInputState(scheduler, context, this, hitPoint, appointment, resizedSide);
			SwitchStateCore(scheduler, context, newState);
		}
		protected virtual void SwitchToInternalAppointmentDragMouseInputState(SchedulerControl scheduler, MouseInputContext context, Point hitPoint,
			AppointmentItem appointment, DragDropEffects allowedEffects, DragDropKeyStates startKeyStates, bool showContextMenu) {
			InternalAppointmentDragMouseInputState newState = new InternalAppointmentDragMouseInputState(scheduler, context, this,
				hitPoint, appointment, allowedEffects, startKeyStates);
			// Set after construction but before SwitchStateCore calls Start. SwitchStateOnDragDrop
			// later reads this flag.
			newState.ShowDropContextMenu = showContextMenu;
			SwitchStateCore(scheduler, context, newState);
		}
		protected virtual void SwitchToExternalAppointmentDragMouseInputState(SchedulerControl scheduler, MouseInputContext context, IDataObject data,
			DragDropEffects allowedEffects, DragDropKeyStates startKeyStates) {
			ExternalAppointmentDragMouseInputState newState = new ExternalAppointmentDragMouseInputState(scheduler, context, this, data, allowedEffects, startKeyStates);
			SwitchStateCore(scheduler, context, newState);
		}
		protected virtual void SwitchToCellSelectionState(SchedulerControl scheduler, MouseInputContext context) {
			CellSelectionMouseInputState newState = new CellSelectionMouseInputState(scheduler, context, this);
			SwitchStateCore(scheduler, context, newState);
		}
		protected virtual void SwitchStateCore(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputState newState) {
			// A null state is ignored, so the current state stays active.
			if (newState == null)
				return;
			// Order matters: old scrolling is cleared, the old state finishes, and then the new
			// state is installed. Hot zones are built only for states that auto-scroll, before
			// Start runs.
			context.ScrollController.ClearScroll();
			if (State != null)
				State.Finish();
			State = newState;
			if (State.AutoScrollEnabled)
				context.ScrollController.CreateScrollViewersAndHotZones(scheduler);
			State.Start();
		}
		public virtual void SwitchToDefaultState(SchedulerControl scheduler, MouseInputContext context) {
			SchedulerMouseInputState newState = new SchedulerDefaultMouseInputState(scheduler, context, this);
			SwitchStateCore(scheduler, context, newState);
		}
		public virtual void Clear(SchedulerControl scheduler, MouseInputContext context) {
			// Works like SwitchToDefaultState but skips both scroll controller calls.
			SchedulerMouseInputState newState = new SchedulerDefaultMouseInputState(scheduler, context, this);
			if (newState == null)
				return;
			if (State != null)
				State.Finish();
			State = newState;
			State.Start();
		}
		bool CheckCellSelection(SchedulerControl scheduler, MouseInputContext context) {
			ISchedulerHitInfo hitInfo = context.CurrentHitInfo;
			if (hitInfo == null)
				return false;
			SchedulerHitTestType hitTestType = hitInfo.HitTestType;
			// Only cell, all-day area, day header and resource header hits qualify. A right-button
			// press on an already selected cell, with no appointments selected and the left button
			// up, returns false.
			switch (hitTestType) {
				case SchedulerHitTestType.Cell:
				case SchedulerHitTestType.AllDayArea:
				case SchedulerHitTestType.DayHeader:
				case SchedulerHitTestType.ResourceHeader:
					return context.IsLeftButtonPressed ||
						(context.IsRightButtonPressed && !hitInfo.ViewModel.IsSelected) ||
						scheduler.SelectedAppointments.Count > 0;
			}
			return false;
		}
		bool CheckAppointmentSelection(SchedulerControl scheduler, AppointmentItem appointment) {
			// The appointment must exist, lie in the scheduler's valid range, and be shown in a
			// SchedulerViewBase.
			return appointment != null && scheduler.CheckValidRange(appointment.Interval) && (scheduler.ActiveView is SchedulerViewBase);
		}
		DateTimeRangeResource CreateCellSelection(SchedulerControl scheduler, MouseInputContext context, AppointmentItem appointment) {
			SchedulerHitInfoCollection hitInfos = context.CurrentHitInfos;
			// Returns null when there are no hit infos, no Cell hit among them, or the view is not
			// a SchedulerViewBase. Otherwise the range is clamped to the view's limit interval and
			// paired with the cell's resource.
			if (hitInfos == null || hitInfos.Count == 0)
				return null;
			ISchedulerHitInfo hitInfo = hitInfos.FindHitInfo(SchedulerHitTestType.Cell);
			if (hitInfo == null)
				return null;
			SchedulerViewBase visualView = scheduler.ActiveView as SchedulerViewBase;
			if (visualView == null)
				return null;
			ISelectableInterval cellViewModel = hitInfo.ViewModel;
			DevExpress.Mvvm.DateTimeRange selectedCellInterval = GetSelectedCellRange(appointment, cellViewModel);
			if (visualView.HasLimitInterval) {
				selectedCellInterval = LimitIntervalHelper.CoerceSelectedInterval(visualView, selectedCellInterval);
			}
			return new DateTimeRangeResource(selectedCellInterval, cellViewModel.Resource);
		}
		ResizedSide? GetResizedSide(ISchedulerHitInfo currentHitInfo) {
			if (currentHitInfo == null)
				return null;
			IResizableAppointment appointment = currentHitInfo.Element as IResizableAppointment;
			if (appointment == null)
				return null;
			// Left and top edges are checked first, so LeftTop wins if both edge tests pass. A hit
			// away from the edges, or on an element that is not resizable, gives null.
			if (appointment.IsMouseOverLeftArea() || appointment.IsMouseOverTopArea())
				return ResizedSide.LeftTop;
			if (appointment.IsMouseOverRightArea() || appointment.IsMouseOverBottomArea())
				return ResizedSide.RightBottom;
			return null;
		}
		DevExpress.Mvvm.DateTimeRange GetSelectedCellRange(AppointmentItem appointment, ISelectableInterval cellViewModel) {
			// Month and all-day cells use the pressed cell's own interval; every other cell uses
			// the appointment's interval.
			if (cellViewModel is Scheduling.VisualData.MonthCellViewModel ||
				cellViewModel is Scheduling.VisualData.AllDayCellViewModel)
				return cellViewModel.Interval;
			return appointment.Interval;
		}
	}
}
