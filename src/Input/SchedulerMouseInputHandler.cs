/*
 * Routes the scheduler's preview mouse, wheel, drag-and-drop and scroll events to one of two
 * engines that share a MouseInputContext. The DragAppointmentsController gets them while it is
 * initialized; otherwise the SchedulerMouseInputStateController and its current state do. Most
 * handlers first store the pointer position in the context and recompute the hit infos that both
 * engines read. A mouse move with a button pressed can hand control from the state controller to
 * the drag controller, which then runs a drag and completes and clears it afterwards. Drops
 * confirmed through a context menu are finished or canceled through the command methods and the
 * menu-closed handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Input {
	internal class SchedulerMouseInputHandler {
		readonly SchedulerControl scheduler;
		readonly MouseInputContext context;
		readonly SchedulerMouseInputStateController mouseStateController;
		readonly DragAppointmentsController dragController;
		/// <summary>
		/// Legacy controller kept until a menu command or the menu's close finishes the drop. Only
		/// the menu-close path releases it.
		/// </summary>
		LegacyAppointmentDragController cachedLegacyDragController;
		/// <summary>
		/// Set by a drag leave and checked by a deferred dispatcher call. A drag enter that arrives
		/// before that call resets it, so moving between child elements is not taken as leaving the
		/// scheduler.
		/// </summary>
		bool isActualDragLeave;
		public SchedulerMouseInputHandler(SchedulerControl scheduler)
			: this(scheduler, new MouseInputContext(new DefaultKeyboardService(), new DefaultMouseButtonStateService(), new ScrollForDragController()), new SchedulerMouseInputStateController(), new DragAppointmentsController()) {
		}
		/// <summary>
		/// Lets subclasses supply their own context and controllers; all four are kept for the
		/// handler's lifetime.
		/// </summary>
		protected SchedulerMouseInputHandler(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController mouseStateController, DragAppointmentsController dragController) {
			this.scheduler = scheduler;
			this.context = context;
			this.mouseStateController = mouseStateController;
			this.dragController = dragController;
		}
		#region public ISchedulerHitInfo CurrentHitInfo { get; }
		public ISchedulerHitInfo CurrentHitInfo { get { return context.CurrentHitInfo; } }
		#endregion
		#region public ISchedulerHitInfo CurrentLayoutHitInfo { get; }
		public ISchedulerHitInfo CurrentLayoutHitInfo { get { return context.CurrentLayoutHitInfo; } }
		#endregion
		#region DragController (Internal)
		internal DragAppointmentsController DragController { get { return dragController; } }
		#endregion
		#region DragResizeViewModels (Internal)
		internal IEnumerable<AppointmentDragResizeViewModel> DragResizeViewModels { get; set; }
		internal bool HasDragResizeViewModels {
			get {
				// Count() enumerates the whole sequence just to test that at least one item
				// exists.
				return DragResizeViewModels != null && DragResizeViewModels.Count() > 0;
			}
		} 
		#endregion
		protected MouseInputContext Context { get { return context; } }
		protected SchedulerMouseInputStateController MouseStateController { get { return mouseStateController; } }
		#region protected virtual helper methods
		/// <summary>
		/// The drag controller is used unless the scheduler is set to legacy drag-drop.
		/// </summary>
		protected virtual bool CanUseDragController(SchedulerControl scheduler) {
			return !scheduler.UseLegacyDragDrop;
		}
		protected virtual void InitMousePosition(MouseEventArgs e) {
			// The position is taken relative to the scheduler and stored in the shared context
			// together with the event args.
			context.InitMousePosition(e.GetPosition(scheduler), e);
		}
		#endregion
		#region public void Initialize()
		public void Initialize() {
			mouseStateController.Initialize(scheduler, context);
		}
		#endregion
		#region public void OnKeyDown
		public void OnKeyDown(KeyEventArgs e) {
			// Keys go to the drag controller while it is initialized, otherwise to the state
			// controller. Most events below use the same split.
			if (dragController.IsInitialized)
				dragController.OnKeyDown(scheduler, context, e);
			else
				mouseStateController.OnKeyDown(scheduler, context, e);
		}
		#endregion
		#region public void SubscribeMouseEvents(UIElement layer)
		public void SubscribeMouseEvents(UIElement layer) {
			// Preview (tunneling) events let this handler see input before the layer's child
			// elements handle it.
			layer.PreviewMouseMove += OnMouseMove;
			layer.PreviewMouseDown += OnMouseDown;
			layer.PreviewMouseUp += OnMouseUp;
			layer.PreviewMouseWheel += OnMouseWheel;
			layer.PreviewDragEnter += OnDragEnter;
			layer.PreviewDragOver += OnDragOver;
			layer.PreviewDragLeave += OnDragLeave;
			layer.PreviewDrop += OnDragDrop;
			layer.PreviewQueryContinueDrag += OnQueryContinueDrag;
			layer.PreviewGiveFeedback += OnGiveFeedback;
		}
		public void UnsubscribeMouseEvents(UIElement layer) {
			// Must mirror SubscribeMouseEvents so that no handler stays attached to the layer.
			layer.PreviewMouseMove -= OnMouseMove;
			layer.PreviewMouseDown -= OnMouseDown;
			layer.PreviewMouseUp -= OnMouseUp;
			layer.PreviewMouseWheel -= OnMouseWheel;
			layer.PreviewDragEnter -= OnDragEnter;
			layer.PreviewDragOver -= OnDragOver;
			layer.PreviewDragLeave -= OnDragLeave;
			layer.PreviewDrop -= OnDragDrop;
			layer.PreviewQueryContinueDrag -= OnQueryContinueDrag;
			layer.PreviewGiveFeedback -= OnGiveFeedback;
		} 
		public void SubscribeOfficeScrollChanged(SchedulerScrollViewer viewer) {
			viewer.ScrollChanged += OnScrollChanged;
		}
		public void UnSubscribeOfficeScrollChanged(SchedulerScrollViewer viewer) {
			viewer.ScrollChanged -= OnScrollChanged;
		}
		#endregion
		#region DropFromCommands logic
		public void CacheLegacyDragController(LegacyAppointmentDragController controller) {
			cachedLegacyDragController = controller;
		}
		public void OpenAppointmentDragContextMenu() {
			BarPopupBase menu = scheduler.GetDragContextMenu();
			// When the menu closes, OnAppointmentDropContextMenuClosed cancels any drop that a
			// menu command has not already finished.
			menu.Closed += OnAppointmentDropContextMenuClosed;
			menu.IsOpen = true;
		}
		public void FinishDropFromCommand(DragDropEffects dropEffects) {
			// Applies the effect chosen from the menu, then completes and clears the drag, in that
			// order. Without an initialized drag controller, the cached legacy controller finishes
			// the drop instead, if one was cached.
			if (dragController.IsInitialized) {
				dragController.OnDragDropFromCommand(scheduler, dropEffects);
				dragController.OnCompleteDragDrop(scheduler, DragDropEffects.None);
				dragController.OnClearDragDrop(scheduler, context);
			}
			else {
				if(cachedLegacyDragController != null)
					cachedLegacyDragController.FinishFromCommand(dropEffects);
			}
		}
		public DragDropEffects GetDragDropEffects(AppointmentItem appointment) {
			if (dragController.IsInitialized)
				return dragController.GetDragDropEffects(appointment);
			// This path needs DragResizeViewModels to be set, since the Where call enumerates it.
			AppointmentDragResizeViewModel vm = DragResizeViewModels.Where(delegate(AppointmentDragResizeViewModel x) { return x.EditedAppointment == appointment; }).FirstOrDefault();
			// Move is returned only when the matching view model reports no conflicts; no match gives
			// None.
			return vm != null && !vm.HasConflicts ? DragDropEffects.Move : DragDropEffects.None;
		}
		public bool CanMoveAppointmentsOnDrop(SchedulerControl scheduler) {
			// Move, copy and cancel share one rule: a drop is possible while either engine holds
			// dragged appointments.
			return dragController.IsInitialized || HasDragResizeViewModels;
		}
		public bool CanCopyAppointmentsOnDrop(SchedulerControl scheduler) {
			return dragController.IsInitialized || HasDragResizeViewModels;
		}
		public bool CanCancelDropAppointments(SchedulerControl scheduler) {
			return dragController.IsInitialized || HasDragResizeViewModels;
		}
		#endregion
		#region CalculateCurrentHitInfos
		public virtual void CalculateCurrentHitInfos() {
			// Reads the position last stored in the context, so callers store the position first.
			context.CalculateCurrentHitInfos(scheduler);
		}
		#endregion
		#region Event Handling
		#region MouseEvents
		void OnMouseUp(object sender, MouseButtonEventArgs e) {
			// Button and move events from popups are ignored; the wheel is not filtered.
			if(!IsFromPopup(e))
				HandleMouseUp(e);
		}
		void OnMouseWheel(object sender, MouseWheelEventArgs e) {
			HandleMouseWheel(e);
		}
		void OnMouseDown(object sender, MouseButtonEventArgs e) {
			if(!IsFromPopup(e))
				HandleMouseDown(e);
		}
		void OnMouseMove(object sender, MouseEventArgs e) {
			if(!IsFromPopup(e))
				HandleMouseMove(e);
		}
		/// <summary>
		/// The mouse events of the popups that the scheduler opens (a cell's in-place editor, the
		/// menus) route through the scheduler, but they are not on its views.
		/// </summary>
		bool IsFromPopup(MouseEventArgs e) {
			System.Windows.Media.Visual source = e.OriginalSource as System.Windows.Media.Visual;
			// A source that is not a Visual yields false, so it is not treated as coming from a
			// popup.
			return source != null && source != scheduler && !scheduler.IsAncestorOf(source);
		}
		#endregion
		#region DragDropEvents
		void OnDragEnter(object sender, DragEventArgs e) {
			HandleDragEnter(e);
		}
		void OnDragLeave(object sender, DragEventArgs e) {
			HandleDragLeave(e);
		}
		void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e) {
			HandleQueryContinueDrag(e);
		}
		void OnDragOver(object sender, DragEventArgs e) {
			HandleDragOver(e);
		}
		void OnDragDrop(object sender, DragEventArgs e) {
			HandleDragDrop(e);
		}
		void OnGiveFeedback(object sender, GiveFeedbackEventArgs e) {
			HandleGiveFeedback(e);
		} 
		#endregion
		#region internal void HandleDoubleMouseDown(MouseButtonEventArgs e)
		/// <summary>
		/// Only one action runs per double click, checked in this order: appointment window, time
		/// ruler window, then a new appointment window for a cell or all-day area. Handled is set
		/// only when an action runs.
		/// </summary>
		internal void HandleDoubleMouseDown(MouseButtonEventArgs e) {
			ISchedulerHitInfo hitInfo = Context.CurrentHitInfo;
			if (hitInfo == null)
				return;
			if (hitInfo.HitTestType == SchedulerHitTestType.Appointment && scheduler.CheckValidRange(hitInfo.ViewModel.Interval) && scheduler.Commands.ShowAppointmentWindowCommand.CanExecute(null)) {
				e.Handled = true;
				// The first click of the two opened the in-place editor on a selected appointment;
				// left open, it would write its old text over what the window saves.
				scheduler.InplaceEditorController.Cancel();
				scheduler.Commands.ShowAppointmentWindowCommand.Execute(null);
				return;
			}
			// Double-click on the time ruler opens its window.
			if (hitInfo.HitTestType == SchedulerHitTestType.Ruler && scheduler.Commands.CustomizeTimeRulerCommand.CanExecute(null)) {
				e.Handled = true;
				scheduler.Commands.CustomizeTimeRulerCommand.Execute(null);
				return;
			}
			if (hitInfo.HitTestType == SchedulerHitTestType.Cell || hitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
				if (scheduler.CheckValidRange(hitInfo.ViewModel.Interval) && scheduler.Commands.ShowNewAppointmentWindowCommand.CanExecute(null)) {
					scheduler.Commands.ShowNewAppointmentWindowCommand.Execute(null);
					e.Handled = true;
				}
			}
		}
		#endregion
		#region internal void HandleMouseWheel(MouseWheelEventArgs e)
		internal void HandleMouseWheel(MouseWheelEventArgs e) {
			// The list view gets no wheel handling here.
			if (scheduler.ActiveView.Type != ViewType.ListView)
				mouseStateController.OnMouseWheel(scheduler, context, e);
		}
		#endregion
		#region internal void HandleMouseDown(MouseButtonEventArgs e)
		internal void HandleMouseDown(MouseButtonEventArgs e) {
			
			// Focus is taken first. The position and hit infos are then refreshed before selection
			// clearing and the context menu read them.
			if (!scheduler.IsKeyboardFocusWithin)
				scheduler.Focus();
			InitMousePosition(e);
			CalculateCurrentHitInfos();
			if (CanClearSelection())
				scheduler.ClearSelection();
			HandleContextMenuOnMouseDown();
			// Only ClickCount 2 goes to double-click handling; a single or third click goes to the
			// state controller.
			if (e.ClickCount != 2)
				mouseStateController.OnMouseDown(scheduler, context, e);
			else
				HandleDoubleMouseDown(e);
		}
		#endregion
		#region internal void HandleMouseUp
		internal void HandleMouseUp(MouseEventArgs e) {
			
			if (!scheduler.IsKeyboardFocusWithin)
				scheduler.Focus();
			// The list view skips the rest, although focus is still taken.
			if (scheduler.ActiveView.Type == ViewType.ListView)
				return;
			// Auto-scroll stops before the release is processed, and the drag controller sees the
			// release before the state controller does.
			context.ScrollController.StopScroll(this);
			InitMousePosition(e);
			CalculateCurrentHitInfos();
			dragController.OnMouseUp(scheduler, context);
			mouseStateController.OnMouseUp(scheduler, context, e);
		}
		#endregion
		#region internal void HandleMouseMove
		internal void HandleMouseMove(MouseEventArgs e) {
			if (scheduler.IsMouseCapturing || scheduler.ActiveView.Type == ViewType.ListView)
				return;
			// The position is stored even while hovering, but without the left or right button
			// down nothing else runs.
			InitMousePosition(e);
			if (!context.IsLeftButtonPressed && !context.IsRightButtonPressed)
				return;
			context.ScrollController.CreateActualHotZoneAndActualScrollViewer(scheduler, context.CurrentMousePosition);
			CalculateCurrentHitInfos();
			if (dragController.IsInitialized) {
				// The drag is restarted when it came from outside, or when a drag still in its
				// MouseMove state began on an appointment other than the one now under the
				// pointer.
				if (dragController.Options.IsFromOutside || (dragController.State == DragAppointmentsState.MouseMove && dragController.StartInfo != null &&
					dragController.StartInfo.Appointment != null && dragController.StartInfo.Appointment != context.CurrentHitAppointment)) {
					dragController.OnClearDragDrop(scheduler, context);
					dragController.InitializeInternal(scheduler, context);
				}
				// With no in-place editor open and a drag that may start, scroll zones are built
				// for InternalStartDrag and torn down after it returns. The lines that follow
				// treat the drag as over at that point.
				if (scheduler.InplaceEditorController.InplaceEditorViewModel == null && dragController.CanInternalStartDrag(context.CurrentLayoutHitInfo)) {
					context.ScrollController.ClearScroll();
					context.ScrollController.CreateScrollViewersAndHotZones(scheduler);
					dragController.InternalStartDrag(scheduler, context);
					context.ScrollController.StopScroll(this);
					context.ScrollController.ClearScroll();
					// Without the drop context menu, the drag is completed here: with None if a
					// drop happened, otherwise with the last over effects. With the menu, only a
					// drag that ended without a drop is completed here; after a drop, completion
					// is left to the menu command or the menu's close.
					if (!dragController.UseContextMenu) {
						DragDropEffects dropEffects = dragController.HasDrop ? DragDropEffects.None : dragController.OverEffects;
						dragController.OnCompleteDragDrop(scheduler, dropEffects);
						dragController.OnClearDragDrop(scheduler, context);
					}
					else if (!dragController.HasDrop) {
						dragController.OnCompleteDragDrop(scheduler, dragController.OverEffects);
						dragController.OnClearDragDrop(scheduler, context);
					}
				}
				else
					dragController.OnMouseMove(scheduler, context);
			}
			else {
				// While no drag is running, the state controller keeps the move unless the drag
				// controller may take over. In that case the state is cleared and the drag
				// controller is initialized, and later moves go to it.
				if (!CanUseDragController(scheduler) || !CanInternalStartDragController())
					mouseStateController.OnMouseMove(scheduler, context, e);
				else {
					mouseStateController.Clear(scheduler, context);
					dragController.InitializeInternal(scheduler, context);
				}
			}
			// && binds before ||, so auto-scroll is driven while the drag controller is past its
			// MouseMove state or the state controller is in a drag or resize state. With no scroll
			// zones, scrolling stops; with an active zone, it starts.
			if (dragController.IsInitialized && dragController.State != DragAppointmentsState.None && dragController.State != DragAppointmentsState.MouseMove || mouseStateController.State is AppointmentDragResizeMouseInputStateBase) {
				if (context.ScrollController.IsEmpty)
					context.ScrollController.StopScroll(this);
				else {
					if (context.ScrollController.IsActive)
						context.ScrollController.StartScroll(this);
				}
			}
		}
		/// <summary>
		/// An open in-place editor clears the context menu. An appointment with no overlap with
		/// LimitInterval gets the cell menu instead. With no hit, the list and agenda views still
		/// get the cell menu when their grid exists; otherwise the menu is cleared.
		/// </summary>
		void HandleContextMenuOnMouseDown() {
			if (scheduler.InplaceEditorController.InplaceEditorViewModel != null) {
				scheduler.ClearContextMenu();
				return;
			}
			ISchedulerHitInfo hitInfo = context.CurrentHitInfo;
			if (hitInfo != null) {
				SchedulerHitTestType hitTestType = hitInfo.HitTestType;
				if (hitTestType == SchedulerHitTestType.Appointment && hitInfo.ViewModel != null) {
					if (DateTimeRangeHelper.IntersectWithoutBounds(hitInfo.ViewModel.Interval, scheduler.LimitInterval).IsEmpty)
						hitTestType = SchedulerHitTestType.Cell;
				}
				scheduler.CalculateContextMenu(hitTestType);
			}
			else {
				ViewBase viewBase = scheduler.ActiveView;
				if (viewBase != null && (viewBase.Type == ViewType.ListView || viewBase.Type == ViewType.AgendaView)) {
					// A direct cast, so these views' visual data must derive from
					// ListViewVisualDataBase.
					ListViewVisualDataBase listViewVisualData = (ListViewVisualDataBase)viewBase.VisualData;
					if (listViewVisualData != null && listViewVisualData.TryGetGridControl() != null) {
						scheduler.CalculateContextMenu(SchedulerHitTestType.Cell);
						return;
					}
				}
				scheduler.ClearContextMenu();
			}
		}
		#endregion
		#region void HandleDragEnter(DragEventArgs e)
		void HandleDragEnter(DragEventArgs e) {
			// A drag enter that follows a pending leave only cancels that leave and returns, as in
			// the list view.
			if (scheduler.ActiveView.Type == ViewType.ListView || isActualDragLeave) {
				isActualDragLeave = false;
				return;
			}
			context.InitMousePosition(e.GetPosition(scheduler), e);
			// A drag position is already cached, so the drag continues rather than entering again.
			if (!context.IsEmptyDragDropPosition) {
				CalculateCurrentHitInfos();
				HandleDragContinue(e);
				isActualDragLeave = false;
				return;
			}
			context.ScrollController.StopScroll(this);
			context.CacheCurrentDragPosition();
			CalculateCurrentHitInfos();
			// A first enter rebuilds the scroll zones and goes to the active engine. A drag coming
			// from outside initializes the drag controller for this.
			if (CanUseDragController(scheduler)) {
				context.ScrollController.ClearScroll();
				context.ScrollController.CreateScrollViewersAndHotZones(scheduler);
				if (!dragController.IsInitialized)
					dragController.InitializeFromOutside(scheduler);
				dragController.OnDragEnter(scheduler, context, e);
				// The effects chosen on enter are cached so that later over events with an
				// unchanged position can restore them.
				context.CacheCurrentDragEffects();
				isActualDragLeave = false;
				return;
			}
			context.ScrollController.ClearScroll();
			context.ScrollController.CreateScrollViewersAndHotZones(scheduler);
			mouseStateController.OnDragEnter(scheduler, context, e);
			context.CacheCurrentDragEffects();
			isActualDragLeave = false;
		}
		#endregion
		#region void HandleDragOver(DragEventArgs e)
		void HandleDragOver(DragEventArgs e) {
			context.InitMousePosition(e.GetPosition(scheduler), e);
			CalculateCurrentHitInfos();
			HandleDragContinue(e);
			// Effects come from the drag controller, or from the cached effects when the state
			// controller drives, with None if nothing was cached.
			if (dragController.IsInitialized)
				e.Effects = dragController.OverEffects;
			else
				e.Effects = Context.CurrentDragDropEffects.HasValue ? Context.CurrentDragDropEffects.Value : DragDropEffects.None;
			e.Handled = true;
		}
		#endregion
		#region void HandleDragLeave(DragEventArgs e)
		void HandleDragLeave(DragEventArgs e) {
			if (scheduler.ActiveView.Type == ViewType.ListView)
				return;
			isActualDragLeave = true;
			// The leave is deferred through the dispatcher. A drag enter that arrives first clears
			// isActualDragLeave, and the deferred call then does nothing.
			scheduler.Dispatcher.BeginInvoke(new Action(delegate() {
				if (isActualDragLeave) {
					context.ScrollController.StopScroll(this);
					context.ClearDragPosition(e);
					context.RestoreCurrentDragEffects();
					if (dragController.IsInitialized) {
						// A leave with no allowed effects ends the drag when the drag came from
						// outside, has no layout hit or has primary conflicts. It is then
						// canceled, completed with None and cleared instead of only being left.
						bool hasIncorrectData = e.AllowedEffects == DragDropEffects.None && (dragController.Options.IsFromOutside || context.CurrentLayoutHitInfo == null || dragController.HasPrimaryConflicts);
						if (hasIncorrectData) {
							dragController.OnCancelDragDrop(e);
							dragController.OnCompleteDragDrop(scheduler, DragDropEffects.None);
							dragController.OnClearDragDrop(scheduler, context);
						}
						else
							dragController.OnDragLeave(scheduler, context, e);
					}
					else
						mouseStateController.OnDragLeave(scheduler, context, e);
					isActualDragLeave = false;
				}
			}), new object[] { });
		}
		#endregion
		#region void HandleDragContinue
		void HandleDragContinue(DragEventArgs e) {
			context.ScrollController.CreateActualHotZoneAndActualScrollViewer(scheduler, context.CurrentMousePosition);
			if (context.ScrollController.IsEmpty) {
				context.ScrollController.StopScroll(this);
				// With no scroll zone under the pointer, an unchanged position and key state only
				// restores the cached effects, so the same input is not handled twice.
				if (context.CurrentMousePosition == context.CurrentDragDropPosition && e.KeyStates == context.CurrentDragEventArgs.KeyStates) {
					context.RestoreCurrentDragEffects();
					return;
				}
				context.CacheCurrentDragPosition();
				CalculateCurrentHitInfos();
				// The active engine gets an over event only when at least one hit info exists, and
				// the effects it sets are cached.
				if (context.CurrentHitInfos.Count > 0) {
					if (dragController.IsInitialized)
						dragController.OnDragOver(scheduler, context, context.CurrentDragEventArgs);
					else
						mouseStateController.OnDragOver(scheduler, context, context.CurrentDragEventArgs);
					context.CacheCurrentDragEffects();
				}
				return;
			}
			// Over a scroll zone, an active zone starts auto-scroll; otherwise the over event is
			// handled as above.
			if (context.ScrollController.IsActive)
				context.ScrollController.StartScroll(this);
			else {
				context.CacheCurrentDragPosition();
				CalculateCurrentHitInfos();
				if (context.CurrentHitInfos.Count > 0) {
					if (dragController.IsInitialized)
						dragController.OnDragOver(scheduler, context, context.CurrentDragEventArgs);
					else
						mouseStateController.OnDragOver(scheduler, context, context.CurrentDragEventArgs);
					context.CacheCurrentDragEffects();
				}
			}
		}
		#endregion
		#region void HandleDragDrop(DragEventArgs e)
		void HandleDragDrop(DragEventArgs e) {
			// Scrolling stops and the position is cleared before the drop is delivered. A drop
			// from outside clears the drag controller at once, while an internal drop is finished
			// by the mouse-move code after InternalStartDrag returns.
			context.ScrollController.StopScroll(this);
			context.ClearDragPosition(e);
			if (dragController.IsInitialized) {
				dragController.OnDragDrop(scheduler, context, e);
				if (dragController.Options.IsFromOutside)
					dragController.OnClearDragDrop(scheduler, context);
			}
			else
				mouseStateController.OnDragDrop(scheduler, context, e);
		}
		#endregion
		#region void HandleQueryContinueDrag(QueryContinueDragEventArgs e)
		void HandleQueryContinueDrag(QueryContinueDragEventArgs e) {
			if (dragController.IsInitialized)
				dragController.OnQueryContinueDrag(scheduler, context, e);
			else
				mouseStateController.OnQueryContinueDrag(scheduler, context, e);
		}
		#endregion
		#region void HandleGiveFeedback(GiveFeedbackEventArgs e)
		void HandleGiveFeedback(GiveFeedbackEventArgs e) {
			if (dragController.IsInitialized)
				dragController.OnGiveFeedback(scheduler, context, e);
			else
				mouseStateController.OnGiveFeedback(scheduler, context, e);
		}
		#endregion
		#endregion
		#region Helper methods
		/// <summary>
		/// Selection is cleared only for a click on a cell or appointment whose interval has no
		/// overlap with LimitInterval per IntersectWithoutBounds. A cell inside the limit keeps the
		/// selection.
		/// </summary>
		bool CanClearSelection() {
			ISchedulerHitInfo hitInfo = context.CurrentHitInfo;
			if (hitInfo != null && hitInfo.ViewModel != null) {
				if (DateTimeRangeHelper.IntersectWithoutBounds(hitInfo.ViewModel.Interval, scheduler.LimitInterval).IsEmpty)
					return hitInfo.HitTestType == SchedulerHitTestType.Cell || hitInfo.HitTestType == SchedulerHitTestType.Appointment;
			}
			return false;
		}
		bool CanInternalStartDragController() {
			// && binds before ||, so both buttons being down blocks the start only while no
			// in-place editor is open.
			if (scheduler.InplaceEditorController.InplaceEditorViewModel == null && context.IsLeftButtonPressed && context.IsRightButtonPressed || !(scheduler.ActiveView is SchedulerViewBase) || !(mouseStateController.State is AppointmentSelectionMouseInputStateBase))
				return false;
			AppointmentSelectionMouseInputStateBase state = (AppointmentSelectionMouseInputStateBase)MouseStateController.State;
			// The drag controller may take over only from an appointment selection state with no
			// resize side pressed, and only when the selected appointments can be dragged.
			return state.PressedResizedSide == null && AppointmentItemOperationHelper.CanDragAppointments(scheduler, scheduler.SelectedAppointments);
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// A chosen item runs its command after the menu has closed; the drop is canceled after
		/// that, if it is still pending.
		/// </summary>
		void OnAppointmentDropContextMenuClosed(object sender, EventArgs e) {
			// Background priority lets a command chosen from the menu run before the cancel below
			// checks for a pending drop.
			scheduler.Dispatcher.BeginInvoke(new Action(CancelDropOnContextMenuClosed), System.Windows.Threading.DispatcherPriority.Background);
		}
		/// <summary>
		/// Cancels through the drag controller, then completes with None and clears. The legacy
		/// controller is finished and released so that a later menu does not reuse it.
		/// </summary>
		void CancelDropOnContextMenuClosed() {
			if (dragController.IsInitialized) {
				dragController.OnCancelDragDropFromCommand(scheduler);
				dragController.OnCompleteDragDrop(scheduler, DragDropEffects.None);
				dragController.OnClearDragDrop(scheduler, context);
			}
			else {
				if(cachedLegacyDragController != null) {
					cachedLegacyDragController.FinishForContextMenuClosed();
					cachedLegacyDragController = null;
				}
			}
		}
		/// <summary>
		/// Keeps a drag in step with scrolling. The drag controller reruns its over logic with the
		/// last drag args, and a resize state gets fresh hit infos and a replayed move with the
		/// last mouse args.
		/// </summary>
		void OnScrollChanged(object sender, ScrollChangedEventArgs e) {
			if (dragController.IsInitialized) {
				DragEventArgs dragArgs = context.CurrentDragEventArgs;
				if (dragArgs != null)
					dragController.OnDragOverForScroll(scheduler, context, dragArgs);
			}
			else {
				SchedulerMouseInputState state = mouseStateController.State;
				if (state is AppointmentResizeMouseInputState) {
					CalculateCurrentHitInfos();
					((AppointmentResizeMouseInputState)state).OnMouseMove(context.CurrentMouseEventArgs);
				}
				if (state is AppointmentDragMouseInputStateBase && context.CurrentDragEventArgs != null)
					((AppointmentDragMouseInputStateBase)state).ContinueDragForOfficeScroll();
			}
		}
		#endregion
	}
	/// <summary>
	/// Base of the input states. Every event handler is a no-op, Finish only marks the state
	/// finished, popup-menu showing returns true and auto-scroll is off. Subclasses override the
	/// events they handle and reach the shared scheduler, context and controller through the
	/// protected properties.
	/// </summary>
	internal abstract class SchedulerMouseInputState {
		readonly SchedulerControl scheduler;
		readonly MouseInputContext context;
		readonly SchedulerMouseInputStateController mouseStateController;
		bool isFinished;
		protected SchedulerMouseInputState(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller) {
			this.scheduler = scheduler;
			this.context = context;
			this.mouseStateController = controller;
		}
		public bool IsFinished { get { return isFinished; } }
		protected SchedulerMouseInputStateController MouseStateController { get { return mouseStateController; } }
		protected SchedulerControl Scheduler { get { return scheduler; } }
		protected MouseInputContext Context { get { return context; } }
		public virtual bool AutoScrollEnabled { get { return false; } }
		public virtual void OnCancelState() {
		}
		public virtual void OnMouseMove(MouseEventArgs e) {
		}
		public virtual void OnMouseDown(MouseEventArgs e) {
		}
		public virtual void OnMouseUp(MouseEventArgs e) {
		}
		public virtual void OnMouseDoubleClick(MouseEventArgs e) {
		}
		public virtual void OnMouseTripleClick(MouseEventArgs e) {
		}
		public virtual void OnMouseWheel(MouseWheelEventArgs e) {
		}
		public virtual void OnLongMouseDown() {
		}
		public virtual void OnDragEnter(DragEventArgs e) {
		}
		public virtual void OnDragOver(DragEventArgs e) {
		}
		public virtual void OnDragDrop(DragEventArgs e) {
		}
		public virtual void OnDragLeave(DragEventArgs e) {
		}
		public virtual void OnGiveFeedback(GiveFeedbackEventArgs e) {
		}
		public virtual void OnMouseCaptureChanged() {
		}
		public virtual void Start() {
		}
		public virtual void Finish() {
			// IsFinished is set here only, so overrides must call the base to mark the state
			// finished.
			isFinished = true;
		}
		public virtual void OnQueryContinueDrag(QueryContinueDragEventArgs e) {
		}
		public virtual bool OnPopupMenu(MouseEventArgs e) {
			return false;
		}
		public virtual bool OnPopupMenuShowing() {
			return true;
		}
	}
}
