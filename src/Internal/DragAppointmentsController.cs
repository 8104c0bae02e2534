/*
 * Drives dragging of scheduler appointments. A drag can start from appointments pressed inside the
 * control or from data dropped in from outside, and WPF drag events are mapped onto a small state
 * machine kept in the state field. Each drag keeps three lists in step by index: the source
 * appointments, editable copies that follow the pointer, and the conflicts of each copy; index 0
 * is the primary appointment, and the others are placed relative to it. On relevant pointer moves
 * the copies are re-timed and given resources from the hovered cell, then validated and checked
 * for conflicts. They are then handed to the view's visual data and to scheduler events that may
 * change the effects. A drop either adds new appointments or writes the copies back to the sources
 * and selects the results, after which OnClearDragDrop resets the lists and state for the next
 * drag.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using DevExpress.Mvvm;
	using CompatibilitySettings = DevExpress.Xpf.Core.CompatibilitySettings;
	using DevExpress.Xpf.Scheduling.Input;
	using DevExpress.Xpf.Scheduling.VisualData;
	using DevExpress.XtraScheduler;
	using DevExpress.XtraScheduler.Native;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	internal class DragAppointmentsController {
		/// <summary>
		/// Records where a drag began: the pressed appointment, the hit cell and the pointer time.
		/// It also keeps two offsets used later to place the primary copy, either relative to a
		/// cell or relative to the pointer.
		/// </summary>
		public class StartDragInfo {
			public static StartDragInfo CreateInternal(AppointmentItem appointment, ISchedulerHitInfo layoutHitInfo, DateTime mouseHitTime) {
				// The offsets keep the grab point. With a cell starting at 9:00, an appointment
				// starting at 9:10 and the pointer at 9:20, the appointment sits 10 minutes into
				// the cell and the pointer sits 10 minutes into the appointment.
				return new StartDragInfo(appointment, layoutHitInfo, mouseHitTime, appointment.Start - layoutHitInfo.ViewModel.Interval.Start, mouseHitTime - appointment.Start);
			}
			public static StartDragInfo CreateFromOutside(AppointmentItem appointment, ISchedulerHitInfo layoutHitInfo, DateTime mouseHitTime) {
				// Appointments brought in from outside have no grab point, so both offsets are
				// zero and the copy starts at the cell start or at the pointer time.
				return new StartDragInfo(appointment, layoutHitInfo, mouseHitTime, TimeSpan.Zero, TimeSpan.Zero);
			}
			AppointmentItem appointment;
			DateTime mouseHitTime;
			ISchedulerHitInfo cellHitInfo;
			TimeSpan appointmentOffsetRelativeToCell;
			TimeSpan mouseOffsetRelativeToAppointment;
			public StartDragInfo(AppointmentItem appointment, ISchedulerHitInfo cellHitInfo, DateTime mouseHitTime, TimeSpan appointmentOffsetRelativeToCell, TimeSpan mouseOffsetRelativeToAppointment) {
				this.appointment = appointment;
				this.mouseHitTime = mouseHitTime;
				this.cellHitInfo = cellHitInfo;
				this.appointmentOffsetRelativeToCell = appointmentOffsetRelativeToCell;
				this.mouseOffsetRelativeToAppointment = mouseOffsetRelativeToAppointment;
			}
			public AppointmentItem Appointment { get { return appointment; } }
			public DateTime MouseHitTime { get { return mouseHitTime; } }
			public ISchedulerHitInfo CellHitInfo { get { return cellHitInfo; } }
			public TimeSpan AppointmentOffsetRelativeToCell { get { return appointmentOffsetRelativeToCell; } }
			public TimeSpan MouseOffsetRelativeToAppointment { get { return mouseOffsetRelativeToAppointment; } }
		}
		/// <summary>
		/// Freezes, when a drag begins, the scheduler settings that affect placement.
		/// </summary>
		public class DragOptions {
			public static DragOptions CreateInternal(SchedulerControl scheduler) {
				return Create(scheduler, false);
			}
			public static DragOptions CreateFromOutside(SchedulerControl scheduler) {
				return Create(scheduler, true);
			}
			static DragOptions Create(SchedulerControl scheduler, bool isFromOutside) {
				// Snapping is forced on in the month view whatever the drag mode is.
				// ActiveViewType is read through Value, so a scheduler without an active view type
				// throws here.
				return new DragOptions(scheduler.ActiveViewType.Value, scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell || scheduler.ActiveViewType == ViewType.MonthView, scheduler.KeepResourceDistanceOnAppointmentDrag, isFromOutside);
			}
			ViewType viewType;
			bool snapToCell;
			bool keepResourceDistanceOnAppointmentDrag;
			bool isFromOutside;
			public DragOptions(ViewType viewType, bool snapToCell, bool keepResourceDistanceOnAppointmentDrag, bool isFromOutside) {
				this.viewType = viewType;
				this.snapToCell = snapToCell;
				this.keepResourceDistanceOnAppointmentDrag = keepResourceDistanceOnAppointmentDrag;
				this.isFromOutside = isFromOutside;
			}
			public ViewType ViewType { get { return viewType; } }
			public bool SnapToCell { get { return snapToCell; } }
			public bool KeepResourceDistanceOnAppointmentDrag { get { return keepResourceDistanceOnAppointmentDrag; } }
			public bool IsFromOutside { get { return isFromOutside; } }
		}
		/// <summary>
		/// Date ranges the view currently shows, rebuilt in UpdateVisualData and handed to the
		/// appointments cache.
		/// </summary>
		readonly List<DateTimeRange> visibleIntervals;
		/// <summary>
		/// Serves the drag copies, not the stored appointments, to the view. Its lambda reads the
		/// dragAppointments field on every query and returns the copies that overlap the interval
		/// (excluding its bounds), ordered by start.
		/// </summary>
		readonly AppointmentsCache appointmentsCache;
#region Appointments
		/// <summary>
		/// Kept in step with dragAppointments and conflictedAppointments. Init fills all three
		/// together, so an index refers to the same appointment in each.
		/// </summary>
		readonly List<AppointmentItem> sourceAppointments;
		readonly List<AppointmentItem> dragAppointments;
		readonly List<List<AppointmentItem>> conflictedAppointments;
#endregion
		/// <summary>
		/// One result per drag copy, in the order of dragAppointments, filled by
		/// CalculateTimeResource. The list ends early, right after the first copy whose resources
		/// cannot change.
		/// </summary>
		readonly List<DragAppointmentCalculationResult> dragCalculationResults;
		/// <summary>
		/// Appointments actually added or modified by the last drop, used to build the new
		/// selection.
		/// </summary>
		readonly List<AppointmentItem> changedAppointments;
		/// <summary>
		/// Non-null from InitializeInternal or InitializeFromOutside until OnClearDragDrop; this is
		/// what IsInitialized reports.
		/// </summary>
		DragOptions options;
		StartDragInfo startInfo;
		/// <summary>
		/// Hit info and pointer time of the most recent update. CanRecalculateTimeResource compares
		/// a new hit against this one before it is replaced.
		/// </summary>
		ISchedulerHitInfo layoutHitInfo;
		DateTime? mouseHitTime;
		DragAppointmentsState state;
		IDataObject data;
		DragDropEffects allowedEffects;
		/// <summary>
		/// The effect currently reported to WPF and to the scheduler events. DragEnter and DragOver
		/// set it to None when placement is invalid or the primary copy conflicts.
		/// </summary>
		DragDropEffects overEffects;
		DragAction action;
		/// <summary>
		/// Key and button states from the latest event. OnQueryContinueDrag reads the previous
		/// value before overwriting it.
		/// </summary>
		DragDropKeyStates keyStates;
		bool escapePressed;
		bool useDefaultCursors;
		double minHorizontalDrag;
		double minVerticalDrag;
		bool useContextMenu;
		/// <summary>
		/// Set when WPF delivers a drop; reset by OnClearDragDrop.
		/// </summary>
		bool hasDrop;
#region Methods.Properties
		public List<DateTimeRange> VisibleIntervals { get { return visibleIntervals; } }
		public List<AppointmentItem> SourceAppointments { get { return sourceAppointments; } }
		public List<AppointmentItem> DragAppointments { get { return dragAppointments; } }
		public List<List<AppointmentItem>> ConflictedAppointments { get { return conflictedAppointments; } }
		public List<DragAppointmentCalculationResult> DragCalculationResults { get { return dragCalculationResults; } }
		public List<AppointmentItem> ChangedAppointments { get { return changedAppointments; } }
		public DragOptions Options { get { return options; } }
		public StartDragInfo StartInfo { get { return startInfo; } }
		public ISchedulerHitInfo LayoutHitInfo { get { return layoutHitInfo; } }
		public DateTime? MouseHitTime { get { return mouseHitTime; } }
		public DragAppointmentsState State { get { return state; } }
		public IDataObject Data { get { return data; } }
		public DragDropEffects AllowedEffects { get { return allowedEffects; } }
		public DragDropEffects OverEffects { get { return overEffects; } }
		public DragDropKeyStates KeyStates { get { return keyStates; } }
		public bool EscapePressed { get { return escapePressed; } }
		public DragAction Action { get { return action; } }
		public bool UseDefaultCursors { get { return useDefaultCursors; } }
		public bool IsInitialized { get { return options != null; } }
		public bool UseContextMenu { get { return useContextMenu; } }
		public bool HasDrop { get { return hasDrop; } }
		/// <summary>
		/// True only when there is at least one copy and every copy has at least one conflict; an
		/// empty list gives false.
		/// </summary>
		public bool HasAllConflicts {
			get {
				if(conflictedAppointments.Count == 0)
					return false;
				foreach(List<AppointmentItem> item in conflictedAppointments) {
					if(item.Count == 0)
						return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Only the primary copy at index 0 decides whether the drop target is usable. Conflicts of
		/// secondary copies only keep those copies from being applied.
		/// </summary>
		public bool HasPrimaryConflicts { get { return conflictedAppointments.Count > 0 && conflictedAppointments[0].Count > 0; } }
		/// <summary>
		/// CalculateTimeResource must have run for the current lists. It stops right after an
		/// invalid result, so this loop meets that result before it indexes past the end. With no
		/// copies the drag counts as invalid.
		/// </summary>
		bool IsValidDragCalculationResults {
			get {
				int count = dragAppointments.Count;
				if(count == 0)
					return false;
				for(int i = 0; i < count; i++) {
					DragAppointmentCalculationResult item = dragCalculationResults[i];
					if(item.HasFlag(DragAppointmentCalculationResult.InvalidChangeTime) || item.HasFlag(DragAppointmentCalculationResult.InvalidChangeResources))
						return false;
				}
				return true;
			}
		}
		public DragAppointmentsController() {
			this.visibleIntervals = new List<DateTimeRange>();
			// The lambda captures the list field, so the cache always sees the copies of the
			// current drag.
			this.appointmentsCache = new AppointmentsCache(x => GetAppointments(dragAppointments, x));
			this.sourceAppointments = new List<AppointmentItem>();
			this.dragAppointments = new List<AppointmentItem>();
			this.conflictedAppointments = new List<List<AppointmentItem>>();
			this.changedAppointments = new List<AppointmentItem>();
			this.dragCalculationResults = new List<DragAppointmentCalculationResult>();
			this.useDefaultCursors = true;
			// The system drag thresholds are read once here and used by CanInternalStartDrag.
			this.minHorizontalDrag = SystemParameters.MinimumHorizontalDragDistance;
			this.minVerticalDrag = SystemParameters.MinimumVerticalDragDistance;
		}
		public void OnKeyDown(SchedulerControl scheduler, MouseInputContext context, KeyEventArgs e) {
			// Escape is handled here only while the button is down and the drag has not started.
			// Once WPF runs the drag, escape arrives through QueryContinueDrag instead.
			if(State == DragAppointmentsState.MouseMove && e.Key == Key.Escape) {
				// Completing with None removes nothing. Clearing then resets the controller, so
				// this press no longer leads to a drag.
				OnCompleteDragDrop(scheduler, DragDropEffects.None);
				OnClearDragDrop(scheduler, context);
			}
		}
		public void OnDragEnter(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			OnDragEnter(scheduler, context, e.Data, e.AllowedEffects, e.Effects, e.KeyStates);
			// The controller's decision replaces the effects WPF proposed; that is what WPF
			// reports back to the drag source.
			e.Effects = OverEffects;
			e.Handled = true;
		}
		public void OnDragLeave(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			OnDragLeave(scheduler, e.Data, e.AllowedEffects, e.Effects, e.KeyStates);
			e.Effects = OverEffects;
			e.Handled = true;
		}
		public void OnQueryContinueDrag(SchedulerControl scheduler, MouseInputContext context, QueryContinueDragEventArgs e) {
			// While the view is auto-scrolling the query is left untouched, so e.Action keeps the
			// value WPF set.
			if(!context.ScrollController.IsActive) {
				OnQueryContinueDrag(scheduler, context, e.Action, e.KeyStates, e.EscapePressed);
				e.Action = Action;
			}
		}
		public void OnDragOver(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			// During auto-scroll the regular handling is skipped, but the event is still marked
			// handled.
			if(!context.ScrollController.IsActive) {
				OnDragOver(scheduler, context, e.Data, e.AllowedEffects, e.Effects, e.KeyStates);
				e.Effects = OverEffects;
			}
			e.Handled = true;
		}
		/// <summary>
		/// Recomputes placement when the pointer may sit over a different cell without moving, such
		/// as after the view scrolled. The drag position is cached, hit infos are recalculated, and
		/// the copies are re-placed with the current effect without raising DragAppointmentOver. An
		/// invalid hit leaves the previous state and visuals as they are.
		/// </summary>
		public void OnDragOverForScroll(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			e.Effects = OverEffects;
			context.CacheCurrentDragPosition();
			scheduler.MouseHandler.CalculateCurrentHitInfos();
			DateTime? time = CalculateMouseHitTime(scheduler, context);
			InitHitInfo(context.CurrentLayoutHitInfo, time);
			if(!CheckValid(layoutHitInfo, time)) return;
			// The copy flag follows the effect already in force.
			CalculateTimeResource(scheduler, OverEffects == DragDropEffects.Copy);
			if(IsValidDragCalculationResults) {
				ChangeState(DragAppointmentsState.ShowDrag);
				UpdateVisualData(scheduler);
			} else {
				ChangeState(DragAppointmentsState.HideDrag);
				ClearVisualData(scheduler);
			}
		}
		public void OnDragDrop(SchedulerControl scheduler, MouseInputContext context, DragEventArgs e) {
			OnDragDrop(scheduler, e.KeyStates);
			e.Effects = OverEffects;
			e.Handled = true;
		}
		public void OnGiveFeedback(SchedulerControl scheduler, MouseInputContext context, GiveFeedbackEventArgs e) {
			// During scroll the feedback is marked handled without asking the scheduler, and the
			// cursor flag is left unchanged.
			if(context.ScrollController.IsActive) {
				e.Handled = true;
			} else {
				OnGiveFeedback(scheduler, e.UseDefaultCursors);
				e.UseDefaultCursors = this.useDefaultCursors;
			}
		}
		public void OnCancelDragDrop(DragEventArgs e) {
			OnCancelDragDrop(e.Data);
		}
		/// <summary>
		/// Prepares a possible internal drag when the button is pressed. Nothing is recorded unless
		/// the press hit a cell or all-day area with a computable time and landed on an
		/// appointment. The MouseMove state then waits for CanInternalStartDrag.
		/// </summary>
		public void InitializeInternal(SchedulerControl scheduler, MouseInputContext context) {
			ISchedulerHitInfo layoutHitInfo = context.CurrentLayoutHitInfo;
			DateTime? mouseHitTime = CalculateMouseHitTime(scheduler, context);
			AppointmentItem pressedAppointment = context.CurrentHitAppointment;
			if(CheckValid(layoutHitInfo, mouseHitTime) && pressedAppointment != null) {
				InitDragOptions(DragOptions.CreateInternal(scheduler));
				InitHitInfo(layoutHitInfo, mouseHitTime);
				InitStartDragInfo(StartDragInfo.CreateInternal(pressedAppointment, layoutHitInfo, mouseHitTime.Value));
				ChangeState(DragAppointmentsState.MouseMove);
			}
		}
		/// <summary>
		/// Only the options are set here. Start info and resources are filled in by
		/// EnterFromOutsideCore once the data reaches a valid cell.
		/// </summary>
		public void InitializeFromOutside(SchedulerControl scheduler) {
			InitDragOptions(DragOptions.CreateFromOutside(scheduler));
		}
		/// <summary>
		/// The drag starts only once the pointer moves beyond the system minimum drag distance on
		/// either axis, and not again while it runs: the mouse moves that layout raises under a
		/// scrolled pointer would start a drag inside the drag, and each one drops a copy.
		/// </summary>
		public bool CanInternalStartDrag(ISchedulerHitInfo layoutHitInfo) {
			if(state == DragAppointmentsState.MouseMove && startInfo != null && startInfo.Appointment != null && startInfo.CellHitInfo != null && layoutHitInfo != null) {
				if(Math.Abs(layoutHitInfo.HitPoint.X - startInfo.CellHitInfo.HitPoint.X) > minHorizontalDrag)
					return true;
				return Math.Abs(layoutHitInfo.HitPoint.Y - startInfo.CellHitInfo.HitPoint.Y) > minVerticalDrag;
			}
			return false;
		}
		/// <summary>
		/// Marks the appointments in the active view's visual data with the given effect; None
		/// removes the mark.
		/// </summary>
		public void UpdateAppointmentDragDropEffects(SchedulerControl scheduler, DragDropEffects effects) {
			((ViewVisualData)scheduler.ActiveView.VisualData).UpdateAppointmentsDragDropEffects(effects);
		}
		public void OnMouseUp(SchedulerControl scheduler, MouseInputContext context) {
			// Only a drag that was initialized is cleared, so a plain click without a drag does
			// not touch the view.
			if(IsInitialized)
				OnClearDragDrop(scheduler, context);
		}
		/// <summary>
		/// Starts an internal drag once CanInternalStartDrag allows it. The order matters: the
		/// sources are gathered with the pressed appointment first, serialized into the data
		/// object, and then copied. Allowed effects follow edit and copy permissions, and the
		/// starting effect follows the mouse buttons and Ctrl.
		/// </summary>
		public void InternalStartDrag(SchedulerControl scheduler, MouseInputContext context) {
			List<AppointmentItem> sources = CreateInternalSourceAppointments(scheduler, context);
			DataObject data = CreateData(sources);
			List<AppointmentItem> drags = CopyAppointments(scheduler, sources);
			DragDropKeyStates startKeyStates = context.CreateDragDropKeyStates();
			DragDropEffects startAllowedEffects = CreateAllowEffects(scheduler, sources);
			DragDropEffects startEffects = CreateStartEffects(startKeyStates);
			Init(data, startAllowedEffects);
			Init(sources, drags);
			this.keyStates = startKeyStates;
			DateTime? mouseHitTime = CalculateMouseHitTime(scheduler, context);
			// The stored hit info, from the press or the last mouse move, is kept and paired with
			// a time recomputed from the context's current hit.
			InitHitInfo(layoutHitInfo, mouseHitTime);
			if(CheckValid(layoutHitInfo, mouseHitTime)) {
				CalculateTimeResource(scheduler, startEffects == DragDropEffects.Copy);
				// The drag is shown only when every copy is valid and the primary copy has no
				// conflicts. Otherwise it still starts, hidden and with None, so reaching a valid
				// cell later can show it.
				overEffects = IsValidDragCalculationResults ? startEffects : DragDropEffects.None;
				if(overEffects != DragDropEffects.None && conflictedAppointments[0].Count == 0)
					InternalStartDragCore(scheduler, context, DragAppointmentsState.ShowDrag, overEffects);
				else {
					overEffects = DragDropEffects.None;
					InternalStartDragCore(scheduler, context, DragAppointmentsState.HideDrag, overEffects);
				}
			} else {
				overEffects = DragDropEffects.None;
				InternalStartDragCore(scheduler, context, DragAppointmentsState.HideDrag, overEffects);
			}
		}
		public void OnMouseMove(SchedulerControl scheduler, MouseInputContext context) {
			// Only tracks the pointer between press and drag start, so CanInternalStartDrag
			// measures the distance from the current hit.
			if(state != DragAppointmentsState.MouseMove)
				return;
			ISchedulerHitInfo layoutHitInfo = context.CurrentLayoutHitInfo;
			DateTime? mouseHitTime = CalculateMouseHitTime(scheduler, context);
			InitHitInfo(layoutHitInfo, mouseHitTime);
			ChangeState(DragAppointmentsState.MouseMove);
		}
		/// <summary>
		/// Applies a drop with an effect chosen by the caller instead of by the keyboard. The
		/// scheduler's DropAppointment handler may cancel, which restores the source selection.
		/// Copy adds new appointments and Move updates the sources, each only if allowed; None, or
		/// an effect that is not allowed, changes nothing and leaves the selection alone.
		/// </summary>
		public void OnDragDropFromCommand(SchedulerControl scheduler, DragDropEffects dropEffects) {
			this.keyStates = DragDropKeyStates.None;
			this.overEffects = dropEffects;
			ChangeState(DragAppointmentsState.Drop);
			DropAppointmentEventArgs args = CreateDropAppointmentEventArgs();
			scheduler.RaiseDropAppointment(args);
			if(args.Cancel) {
				ChangeState(DragAppointmentsState.Cancel);
				RestoreSourceAppointmentSelection(scheduler);
				return;
			}
			if(dropEffects == DragDropEffects.Copy && this.allowedEffects.HasFlag(DragDropEffects.Copy)) {
				if(CanAddNewAppointments())
					AddNewAppointments(scheduler);
				// When nothing was added, because every copy was invalid or in conflict, the
				// original selection is put back.
				if(changedAppointments.Count > 0)
					SelectChangedAppointments(scheduler);
				else
					RestoreSourceAppointmentSelection(scheduler);
			} else if(dropEffects == DragDropEffects.Move && this.allowedEffects.HasFlag(DragDropEffects.Move)) {
				if(CanUpdateSourceAppointments())
					UpdateSourceAppointments(scheduler);
				if(changedAppointments.Count > 0)
					SelectChangedAppointments(scheduler);
				else
					RestoreSourceAppointmentSelection(scheduler);
			}
		}
		public void OnCancelDragDropFromCommand(SchedulerControl scheduler) {
			ChangeState(DragAppointmentsState.Cancel);
			RestoreSourceAppointmentSelection(scheduler);
			UpdateAppointmentDragDropEffects(scheduler, DragDropEffects.None);
		}
		/// <summary>
		/// Reports the end of the drag; Canceled comes from the last drag action. A handler may
		/// change the effects, and when they end as Move every source appointment is removed
		/// through RemoveAppointment.
		/// </summary>
		public void OnCompleteDragDrop(SchedulerControl scheduler, DragDropEffects completeEffects) {
			CompleteAppointmentDragDropEventArgs args = new CompleteAppointmentDragDropEventArgs(action == DragAction.Cancel);
			args.Effects = completeEffects;
			scheduler.RaiseCompleteAppointmentDragDrop(args);
			ChangeState(DragAppointmentsState.Complete);
			if(args.Canceled) {
				RestoreSourceAppointmentSelection(scheduler);
				return;
			}
			if(args.Effects == DragDropEffects.Move)
				foreach(AppointmentItem item in sourceAppointments)
					RemoveAppointment(scheduler, item);
		}
		/// <summary>
		/// Resets the controller for the next drag and turns data manipulation back on. Data,
		/// allowed effects, action, key states, hit info and the context-menu flag keep their
		/// values until the next drag overwrites them.
		/// </summary>
		public void OnClearDragDrop(SchedulerControl scheduler, MouseInputContext context) {
			overEffects = DragDropEffects.None;
			// Drags from outside never mark the view's appointments, so only internal drags reset
			// that mark.
			if(options != null && !options.IsFromOutside)
				UpdateAppointmentDragDropEffects(scheduler, DragDropEffects.None);
			ClearVisualData(scheduler);
			context.ScrollController.ClearScroll();
			scheduler.IsDataManipulationAllowed = true;
			dragCalculationResults.Clear();
			changedAppointments.Clear();
			conflictedAppointments.Clear();
			dragAppointments.Clear();
			sourceAppointments.Clear();
			this.options = null;
			this.startInfo = null;
			this.state = DragAppointmentsState.None;
			this.useDefaultCursors = true;
			this.hasDrop = false;
		}
		public DragDropEffects GetDragDropEffects(AppointmentItem appointment) {
			// Appointments that are not among the current drag copies get None.
			int ind = dragAppointments.IndexOf(appointment);
			if(ind < 0)
				return DragDropEffects.None;
			// Returns None when the dragged appointment has conflicts, and the current effect otherwise.
			bool hasConflicts = conflictedAppointments[ind].Count != 0;
			return hasConflicts ? DragDropEffects.None : overEffects;
		}
#endregion
		/// <summary>
		/// Handles the pointer entering the scheduler. For data from outside, the
		/// StartAppointmentDragFromOutside handler sees appointments built from the data and may
		/// replace the data, allowed effects, effects and appointments; the copies are then placed
		/// and validated at once. For an internal drag that re-enters, only the stored data and hit
		/// are refreshed, and the existing copies are kept.
		/// </summary>
		internal void OnDragEnter(SchedulerControl scheduler, MouseInputContext context, IDataObject data, DragDropEffects allowedEffects, DragDropEffects effects, DragDropKeyStates keyStates) {
			ISchedulerHitInfo layoutHitInfo = context.CurrentLayoutHitInfo;
			if(options.IsFromOutside) {
				if(allowedEffects == DragDropEffects.None)
					allowedEffects = DragDropEffects.Copy | DragDropEffects.Move;
				var args = new StartAppointmentDragFromOutsideEventArgs(data, allowedEffects, keyStates, CreateAppointments(scheduler, data));
				args.Effects = effects;
				scheduler.RaiseStartAppointmentDragFromOutside(args);
				Init(args.Data, args.AllowedEffects);
				this.keyStates = keyStates;
				// With Ctrl the copy part of the handler's effects is taken, otherwise the move
				// part. For example, Copy alone without Ctrl gives None.
				DragDropEffects resultEffects = CreateEffects(args.Effects, keyStates);
				List<AppointmentItem> drags;
				var dataObject = args.Data;
				// This local hides the dragAppointments field.
				var dragAppointments = args.DragAppointments;
				// Appointments supplied by the handler are copied. Otherwise the data is
				// deserialized twice, giving two separate lists with the same content, so the two
				// lists share no items.
				if(dragAppointments != null && dragAppointments.Count > 0)
					drags = CopyAppointments(scheduler, dragAppointments);
				else {
					dragAppointments = CreateAppointments(scheduler, dataObject);
					drags = CreateAppointments(scheduler, dataObject);
				}
				if(CheckValid(drags, dragAppointments)) {
					DateTime? mouseHitTime = CalculateMouseHitTime(scheduler, context);
					InitHitInfo(layoutHitInfo, mouseHitTime);
					// The first argument fills the source list and the second the drag list;
					// CheckValid has already confirmed they have equal length.
					Init(drags, dragAppointments);
					if(CheckValid(layoutHitInfo, mouseHitTime)) {
						EnterFromOutsideCore(scheduler, mouseHitTime.Value, layoutHitInfo);
						CalculateTimeResource(scheduler, resultEffects == DragDropEffects.Copy);
						if(IsValidDragCalculationResults) {
							this.overEffects = resultEffects;
							// A conflicting primary copy keeps the drag shown but sets None, so
							// the drop is refused.
							if(conflictedAppointments[0].Count > 0)
								this.overEffects = DragDropEffects.None;
							ChangeState(DragAppointmentsState.ShowDrag);
						} else {
							this.overEffects = DragDropEffects.None;
							ChangeState(DragAppointmentsState.HideDrag);
							ClearVisualData(scheduler);
						}
					} else {
						this.overEffects = DragDropEffects.None;
						ChangeState(DragAppointmentsState.HideDrag);
						ClearVisualData(scheduler);
					}
				} else {
					this.overEffects = DragDropEffects.None;
					// Data without appointments in the expected format, or a copy that failed,
					// puts the drag in the Cancel state, where OnDragOver keeps the effect at
					// None.
					ChangeState(DragAppointmentsState.Cancel);
					ClearVisualData(scheduler);
				}
			} else {
				Init(data, allowedEffects);
				this.keyStates = keyStates;
				DateTime? mouseHitTime = CalculateMouseHitTime(scheduler, context);
				InitHitInfo(layoutHitInfo, mouseHitTime);
				if(!CheckValid(layoutHitInfo, mouseHitTime)) {
					ChangeState(DragAppointmentsState.HideDrag);
					ClearVisualData(scheduler);
				} else
					ChangeState(DragAppointmentsState.ShowDrag);
			}
		}
		/// <summary>
		/// Hides the copies when the pointer leaves; the next DragOver in HideDrag recomputes
		/// everything.
		/// </summary>
		internal void OnDragLeave(SchedulerControl scheduler, IDataObject data, DragDropEffects allowedEffects, DragDropEffects effects, DragDropKeyStates keyStates) {
			Init(data, allowedEffects);
			this.keyStates = keyStates;
			ChangeState(DragAppointmentsState.HideDrag);
			ClearVisualData(scheduler);
		}
		internal void OnQueryContinueDrag(SchedulerControl scheduler, MouseInputContext context, DragAction action, DragDropKeyStates keyStates, bool escapePressed) {
			// Read from the key states stored before this call. When the right button is released,
			// the new states no longer include it, so this is how a right-button drag is detected
			// for the context menu on drop.
			useContextMenu = this.keyStates.HasFlag(DragDropKeyStates.RightMouseButton);
			// Escape cancels; all keys and buttons released means drop; otherwise WPF's action
			// stands.
			this.action = escapePressed ? DragAction.Cancel : (keyStates == 0 ? DragAction.Drop : action);
			this.keyStates = keyStates;
			this.escapePressed = escapePressed;
			// Handlers receive the source list and a read-only view of the drag copies, and may
			// change the action.
			QueryContinueAppointmentDragEventArgs args = new QueryContinueAppointmentDragEventArgs(sourceAppointments, new ReadOnlyCollection<AppointmentItem>(dragAppointments), this.keyStates, this.escapePressed);
			args.Action = this.action;
			scheduler.RaiseQueryContinueAppointmentDrag(args);
			this.action = args.Action;
			if(this.action == DragAction.Cancel)
				ChangeState(DragAppointmentsState.Cancel);
			if(this.action == DragAction.Drop)
				return;
			// Effect toggling only applies while the copies are shown and the drag continues.
			if(this.state != DragAppointmentsState.ShowDrag)
				return;
			DragDropEffects newEffects;
			// Holding Ctrl turns Move into Copy and releasing it turns Copy back into Move, each
			// only when the target effect is allowed; in any other case the effect stays. For
			// example, pressing Ctrl while only Move is allowed keeps Move.
			if(keyStates.HasFlag(DragDropKeyStates.ControlKey)) {
				if(overEffects == DragDropEffects.Move && this.allowedEffects.HasFlag(DragDropEffects.Copy))
					newEffects = DragDropEffects.Copy;
				else
					return;
			} else if(overEffects == DragDropEffects.Copy && this.allowedEffects.HasFlag(DragDropEffects.Move))
				newEffects = DragDropEffects.Move;
			else
				return;
			DateTime? time = CalculateMouseHitTime(scheduler, context);
			// The stored hit must still be a cell or all-day area that yields a time.
			if(!CheckValid(this.layoutHitInfo, time)) return;
			this.overEffects = newEffects;
			// The cached DragOver arguments also get the new effect and are cached again, so they
			// match the effect stored here.
			if(context.CurrentDragEventArgs != null && context.CurrentDragEventArgs.Effects != this.overEffects) {
				context.CurrentDragEventArgs.Effects = newEffects;
				context.CacheCurrentDragEffects();
			}
			if(this.overEffects == DragDropEffects.None) {
				ChangeState(DragAppointmentsState.HideDrag);
				ClearVisualData(scheduler);
			} else if(!options.IsFromOutside) {
				UpdateAppointmentDragDropEffects(scheduler, overEffects);
			}
		}
		/// <summary>
		/// Per-event update of the drag. HideDrag recomputes everything and Cancel keeps None.
		/// ShowDrag recomputes only when CanRecalculateTimeResource finds a change; other states
		/// are ignored and leave the effect as it was.
		/// </summary>
		internal void OnDragOver(SchedulerControl scheduler, MouseInputContext context, IDataObject data, DragDropEffects allowedEffects, DragDropEffects effects, DragDropKeyStates keyStates) {
			ISchedulerHitInfo layoutHitInfo = context.CurrentLayoutHitInfo;
			switch(this.state) {
				case DragAppointmentsState.HideDrag: {
						DateTime? mouseHitTime = CalculateMouseHitTime(scheduler, context);
						Init(data, allowedEffects);
						DragDropEffects resultEffects = CreateEffects(effects, keyStates);
						this.keyStates = keyStates;
						InitHitInfo(layoutHitInfo, mouseHitTime);
						if(CheckValid(layoutHitInfo, mouseHitTime)) {
							// For drags from outside, the resources of the appointments and the
							// start info are taken from the newly hovered cell before placement.
							if(options.IsFromOutside)
								EnterFromOutsideCore(scheduler, mouseHitTime.Value, layoutHitInfo);
							CalculateTimeResource(scheduler, resultEffects == DragDropEffects.Copy);
							this.overEffects = IsValidDragCalculationResults ? resultEffects : DragDropEffects.None;
							// The scheduler's DragAppointmentOver handler sees the computed effect
							// and key states and may override both; its answer is what is kept.
							DragAppointmentOverEventArgs args = CreateDragAppointmentOverEventArgs();
							scheduler.RaiseDragAppointmentOver(args);
							this.overEffects = args.Effects;
							this.keyStates = args.KeyStates;
							// If the handler refuses or the placement is invalid, the state stays
							// HideDrag so the next DragOver tries again.
							if(this.overEffects == DragDropEffects.None)
								ClearVisualData(scheduler);
							else {
								// Handler approval does not override a conflict of the primary
								// copy: the copies are still drawn, but the effect becomes None.
								if(conflictedAppointments[0].Count > 0)
									this.overEffects = DragDropEffects.None;
								ChangeState(DragAppointmentsState.ShowDrag);
								UpdateVisualData(scheduler);
							}
						} else {
							this.overEffects = DragDropEffects.None;
							ClearVisualData(scheduler);
						}
					}
					break;
				case DragAppointmentsState.Cancel:
					Init(data, allowedEffects);
					this.overEffects = DragDropEffects.None;
					this.keyStates = keyStates;
					ClearVisualData(scheduler);
					break;
				case DragAppointmentsState.ShowDrag:
					DateTime? mouseHitTime2 = CalculateMouseHitTime(scheduler, context);
					Init(data, allowedEffects);
					if(CheckValid(layoutHitInfo, mouseHitTime2)) {
						DragDropEffects newOverEffects = CreateEffects(effects, keyStates);
						// The new hit is compared against the stored one before InitHitInfo
						// replaces it. Swapping these two steps would make every comparison see no
						// change.
						if(CanRecalculateTimeResource(layoutHitInfo, newOverEffects, keyStates)) {
							DragDropEffects prevOverEffects = this.overEffects;
							this.overEffects = newOverEffects;
							// For internal drags, the view's appointment mark follows effect
							// changes.
							if(prevOverEffects != newOverEffects && !options.IsFromOutside)
								UpdateAppointmentDragDropEffects(scheduler, newOverEffects);
							this.keyStates = keyStates;
							InitHitInfo(layoutHitInfo, mouseHitTime2);
							CalculateTimeResource(scheduler, newOverEffects == DragDropEffects.Copy);
							this.overEffects = IsValidDragCalculationResults ? newOverEffects : DragDropEffects.None;
							DragAppointmentOverEventArgs args = CreateDragAppointmentOverEventArgs();
							scheduler.RaiseDragAppointmentOver(args);
							this.overEffects = args.Effects;
							this.keyStates = args.KeyStates;
							if(this.overEffects == DragDropEffects.None) {
								// On refusal, the key states from WPF are kept rather than the
								// handler's.
								this.keyStates = keyStates;
								ChangeState(DragAppointmentsState.HideDrag);
								ClearVisualData(scheduler);
							} else {
								if(conflictedAppointments[0].Count > 0)
									this.overEffects = DragDropEffects.None;
								ChangeState(DragAppointmentsState.ShowDrag);
								UpdateVisualData(scheduler);
							}
						} else {
							// With no relevant change, the effect, keys and hit are stored, but
							// the copies keep their placement and visuals.
							this.overEffects = newOverEffects;
							this.keyStates = keyStates;
							InitHitInfo(layoutHitInfo, mouseHitTime2);
							ChangeState(DragAppointmentsState.ShowDrag);
						}
					} else {
						Init(data, allowedEffects);
						InitHitInfo(layoutHitInfo, mouseHitTime2);
						this.overEffects = DragDropEffects.None;
						this.keyStates = keyStates;
						ChangeState(DragAppointmentsState.HideDrag);
						ClearVisualData(scheduler);
					}
					break;
			}
		}
		internal void OnGiveFeedback(SchedulerControl scheduler, bool useDefaultCursors) {
			// Gives the handler the source, drag and conflict lists and the current effect; the
			// handler decides whether the default cursors are used.
			GiveAppointmentDragFeedbackEventArgs args = new GiveAppointmentDragFeedbackEventArgs(sourceAppointments, dragAppointments, conflictedAppointments, overEffects);
			args.UseDefaultCursors = useDefaultCursors;
			scheduler.RaiseGiveAppointmentDragFeedback(args);
			this.useDefaultCursors = args.UseDefaultCursors;
		}
		/// <summary>
		/// Handles WPF's drop. Copies from outside are added as new appointments. An internal drag
		/// released with the right button opens the drag context menu instead of applying anything.
		/// Otherwise the drop is applied according to its effect.
		/// </summary>
		internal void OnDragDrop(SchedulerControl scheduler, DragDropKeyStates keyStates) {
			hasDrop = true;
			this.keyStates = keyStates;
			if(options.IsFromOutside)
				OnDragDropFromOutside(scheduler);
			else {
				if(useContextMenu) {
					ChangeState(DragAppointmentsState.ContextMenu);
					ClearVisualData(scheduler);
					scheduler.MouseHandler.OpenAppointmentDragContextMenu();
				} else
					OnInternalDragDrop(scheduler);
			}
		}
		/// <summary>
		/// Resets effects and keys and enters Cancel; the lists stay until OnClearDragDrop.
		/// </summary>
		internal void OnCancelDragDrop(IDataObject data) {
			this.data = data;
			this.action = DragAction.Cancel;
			this.keyStates = DragDropKeyStates.None;
			this.allowedEffects = DragDropEffects.None;
			this.overEffects = DragDropEffects.None;
			ChangeState(DragAppointmentsState.Cancel);
		}
		/// <summary>
		/// Moves one resource by the primary's distance within the visible resources. With no
		/// visible resources, the empty resource is returned.
		/// </summary>
		internal ResourceItem CreateResource(IList<ResourceItem> visibleResources, ResourceItem secondaryResource, ResourceItem oldPrimaryResource, ResourceItem newPrimaryResource) {
			if(visibleResources.Count == 0)
				return ResourceItemEmpty.Resource;
			int resourceInd = CreateResourceIndex(visibleResources, secondaryResource, oldPrimaryResource, newPrimaryResource);
			return visibleResources[resourceInd];
		}
		/// <summary>
		/// Shifts each resource of an appointment by the distance the primary resource moved among
		/// the visible resources. Shifted indices are clamped to the list, so several resources can
		/// land on the first or last one, and each of those ends is added only once. With no
		/// visible resources, the result is the single empty resource.
		/// </summary>
		internal IList<ResourceItem> CreateResources(IList<ResourceItem> visibleResources, IEnumerable<ResourceItem> secondaryResources, ResourceItem oldPrimaryResource, ResourceItem newPrimaryResource) {
			if(visibleResources.Count == 0)
				return new List<ResourceItem>(1) { ResourceItemEmpty.Resource };
			bool isTopAdded = false;
			bool isBottomAdded = false;
			int count = visibleResources.Count;
			int maxInd = count - 1;
			List<ResourceItem> result = new List<ResourceItem>(count);
			foreach(ResourceItem source in secondaryResources) {
				int resInd = CreateResourceIndex(visibleResources, source, oldPrimaryResource, newPrimaryResource);
				if(resInd == 0) {
					if(!isTopAdded) {
						isTopAdded = true;
						result.Add(visibleResources[resInd]);
					}
				} else if(resInd == maxInd) {
					if(!isBottomAdded) {
						isBottomAdded = true;
						result.Add(visibleResources[resInd]);
					}
				} else {
					result.Add(visibleResources[resInd]);
				}
			}
			return result;
		}
		/// <summary>
		/// All or nothing: the first source that cannot be copied makes the whole result null.
		/// </summary>
		internal List<AppointmentItem> CopyAppointments(SchedulerControl scheduler, IEnumerable<AppointmentItem> sourceAppointments) {
			List<AppointmentItem> drags = new List<AppointmentItem>();
			foreach(AppointmentItem source in sourceAppointments) {
				AppointmentItem drag = CreateAppointmentCopy(scheduler, source);
				if(drag != null)
					drags.Add(drag);
				else
					return null;
			}
			return drags;
		}
		/// <summary>
		/// Decides whether a DragOver changed anything placement depends on. A change of effect,
		/// keys or resource always counts. With snapping or in the month view only a different cell
		/// interval counts; in the timeline view a different X counts, and in other views a
		/// different Y. For example, free dragging in a day view that moves the pointer only
		/// horizontally within one resource does not recompute.
		/// </summary>
		protected virtual bool CanRecalculateTimeResource(ISchedulerHitInfo layoutHitInfo, DragDropEffects newOverEffects, DragDropKeyStates keyStates) {
			if(this.layoutHitInfo == null || this.overEffects != newOverEffects || this.keyStates != keyStates)
				return true;
			ISelectableInterval thisModel = this.layoutHitInfo.ViewModel;
			ISelectableInterval model = layoutHitInfo.ViewModel;
			if(thisModel.Resource != model.Resource)
				return true;
			if(options.SnapToCell || options.ViewType == ViewType.MonthView)
				return thisModel.Interval != model.Interval;
			if(options.ViewType == ViewType.TimelineView)
				return this.layoutHitInfo.HitPoint.X != layoutHitInfo.HitPoint.X;
			return this.layoutHitInfo.HitPoint.Y != layoutHitInfo.HitPoint.Y;
		}
		/// <summary>
		/// The pressed appointment always comes first, so it becomes the primary. Other selected
		/// appointments follow in selection order. Pressing an unselected appointment while two
		/// others are selected drags all three, but with only one other selected just the pressed
		/// one is dragged.
		/// </summary>
		protected virtual List<AppointmentItem> CreateInternalSourceAppointments(SchedulerControl scheduler, MouseInputContext context) {
			AppointmentItem pressedAppointment = startInfo.Appointment;
			IList<AppointmentItem> selectedAppointments = scheduler.SelectedAppointments;
			List<AppointmentItem> result = new List<AppointmentItem>(selectedAppointments.Count);
			result.Add(pressedAppointment);
			if(selectedAppointments.Count > 1)
				result.AddRange(selectedAppointments.Where(a => !ReferenceEquals(a, pressedAppointment)));
			return result;
		}
		/// <summary>
		/// Rebuilds what the view draws for the copies. The cache is emptied and given the view's
		/// current visible intervals; day views then process their cells, and the visual data lays
		/// out the copies the cache serves.
		/// </summary>
		protected virtual void UpdateVisualData(SchedulerControl scheduler) {
			appointmentsCache.Clear();
			visibleIntervals.Clear();
			SchedulerViewBase activeView = (SchedulerViewBase)scheduler.ActiveView;
			TimeIntervalCollection source = activeView.InnerActualVisibleIntervals;
			if(source != null)
				visibleIntervals.AddRange(source.Select(x => x.ToDateTimeRange()));
			appointmentsCache.UpdateIntervals(visibleIntervals);
			ViewVisualData visualData = (ViewVisualData)scheduler.ActiveView.VisualData;
			if(activeView is DayViewBase)
				visualData.ProcessCells();
			visualData.CalculateDragResizeAppointments(appointmentsCache);
		}
		/// <summary>
		/// Hands the data and allowed effects to the scheduler's drag start; the returned effect
		/// becomes overEffects in InternalStartDragCore.
		/// </summary>
		protected virtual DragDropEffects DoDragDrop(SchedulerControl scheduler, MouseInputContext context) {
			return scheduler.DoDragDrop(data, allowedEffects);
		}
		/// <summary>
		/// Turns the pointer position into a time within the hovered cell, in proportion to the
		/// distance along the cell. All-day areas and month and timeline cells are measured
		/// horizontally, other cells vertically. Without a scheduler or a hit the time is null,
		/// which CheckValid rejects.
		/// </summary>
		protected virtual DateTime? CalculateMouseHitTime(SchedulerControl scheduler, MouseInputContext context) {
			ISchedulerHitInfo layoutHitInfo = context.CurrentLayoutHitInfo;
			if(scheduler == null || layoutHitInfo == null)
				return null;
			DateTimeRange viewModelInterval = layoutHitInfo.ViewModel.Interval;
			if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea)
				return CreateTimeFromHorizontal(viewModelInterval.Start, viewModelInterval.Duration, scheduler, layoutHitInfo.Element, layoutHitInfo.HitPoint);
			if(scheduler.ActiveViewType == ViewType.MonthView || scheduler.ActiveViewType == ViewType.TimelineView)
				return CreateTimeFromHorizontal(viewModelInterval.Start, viewModelInterval.Duration, scheduler, layoutHitInfo.Element, layoutHitInfo.HitPoint);
			return CreateTimeFromVertical(viewModelInterval.Start, viewModelInterval.Duration, scheduler, layoutHitInfo.Element, layoutHitInfo.HitPoint);
		}
		protected virtual void ChangeState(DragAppointmentsState state) {
			this.state = state;
		}
		protected virtual void RemoveAppointment(SchedulerControl scheduler, AppointmentItem appointment) {
			scheduler.RemoveAppointment(appointment);
		}
		/// <summary>
		/// Conflicts are checked against the whole drag list, so the other copies of the same drag
		/// take part.
		/// </summary>
		protected virtual IList<AppointmentItem> CalculateConflicts(SchedulerControl scheduler, AppointmentItem sourceAppointment, AppointmentItem dragAppointment, bool copy) {
			return AppointmentItemOperationHelper.CalculateDragConflicts(scheduler, sourceAppointment, dragAppointment, dragAppointments, copy);
		}
		void InitDragOptions(DragOptions options) {
			this.options = options;
		}
		void InitStartDragInfo(StartDragInfo info) {
			this.startInfo = info;
		}
		/// <summary>
		/// Hit and time always change together, so CalculatePrimaryTime sees a time that matches
		/// the hit cell.
		/// </summary>
		void InitHitInfo(ISchedulerHitInfo layoutHitInfo, DateTime? mouseHitTime) {
			this.layoutHitInfo = layoutHitInfo;
			this.mouseHitTime = mouseHitTime;
		}
		/// <summary>
		/// The scheduler's StartAppointmentDrag handler may cancel, or replace the data and allowed
		/// effects. On approval, data manipulation on the scheduler is switched off until
		/// OnClearDragDrop, and the view marks the appointments before the drag runs.
		/// </summary>
		void InternalStartDragCore(SchedulerControl scheduler, MouseInputContext context, DragAppointmentsState state, DragDropEffects startEffects) {
			StartAppointmentDragEventArgs args = CreateStartAppointmentDragArgs();
			scheduler.RaiseStartAppointmentDrag(args);
			if(args.Cancel) {
				this.action = DragAction.Cancel;
				ChangeState(DragAppointmentsState.Cancel);
				this.overEffects = DragDropEffects.None;
			} else {
				Init(args.Data, args.AllowedEffects);
				ChangeState(state);
				scheduler.IsDataManipulationAllowed = false;
				UpdateAppointmentDragDropEffects(scheduler, startEffects);
				this.overEffects = DoDragDrop(scheduler, context);
			}
		}
		/// <summary>
		/// Runs each time a drag from outside reaches a valid cell. Every appointment in the source
		/// list is given the hovered resource, and the first one becomes the primary with zero
		/// offsets.
		/// </summary>
		void EnterFromOutsideCore(SchedulerControl scheduler, DateTime mouseHitTime, ISchedulerHitInfo layoutHitInfo) {
			foreach(AppointmentItem appointment in sourceAppointments)
				appointment.ResourceId = layoutHitInfo.ViewModel.Resource.Id;
			InitStartDragInfo(StartDragInfo.CreateFromOutside(sourceAppointments[0], layoutHitInfo, mouseHitTime));
			scheduler.IsDataManipulationAllowed = false;
		}
		StartAppointmentDragEventArgs CreateStartAppointmentDragArgs() {
			var args = new StartAppointmentDragEventArgs(sourceAppointments, dragAppointments);
			args.Data = data;
			args.AllowedEffects = allowedEffects;
			return args;
		}
		DragAppointmentOverEventArgs CreateDragAppointmentOverEventArgs() {
			// Drags from outside pass no source list to handlers.
			DragAppointmentOverEventArgs args = new DragAppointmentOverEventArgs(options.IsFromOutside ? null : sourceAppointments, dragAppointments, conflictedAppointments, data, allowedEffects, keyStates, options.IsFromOutside);
			args.Effects = overEffects;
			return args;
		}
		DropAppointmentEventArgs CreateDropAppointmentEventArgs() {
			DropAppointmentEventArgs args = new DropAppointmentEventArgs(options.IsFromOutside ? null : sourceAppointments, dragAppointments, conflictedAppointments, data, allowedEffects, keyStates, options.IsFromOutside);
			args.Effects = overEffects;
			return args;
		}
		/// <summary>
		/// Keeps the data and allowed effects together, as each event delivers them.
		/// </summary>
		void Init(IDataObject data, DragDropEffects allowedEffects) {
			this.data = data;
			this.allowedEffects = allowedEffects;
		}
		/// <summary>
		/// Refills the source and drag lists in place and gives each copy a fresh, empty conflict
		/// list, so all three lists keep the same length.
		/// </summary>
		void Init(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments) {
			this.sourceAppointments.Clear();
			this.sourceAppointments.AddRange(sourceAppointments);
			this.dragAppointments.Clear();
			this.dragAppointments.AddRange(dragAppointments);
			conflictedAppointments.Clear();
			for(int i = 0; i < dragAppointments.Count; i++)
				conflictedAppointments.Add(new List<AppointmentItem>());
		}
		void ClearVisualData(SchedulerControl scheduler) {
			((ViewVisualData)scheduler.ActiveView.VisualData).ClearDragResizeAppointments();
		}
		/// <summary>
		/// Places every copy and fills dragCalculationResults and conflictedAppointments. It needs
		/// non-empty source and drag lists of equal length. The primary copy is placed first from
		/// the hit, then each secondary relative to the primary. When resources cannot change, it
		/// stops after adding an InvalidChangeResources result and computes no conflicts.
		/// </summary>
		void CalculateTimeResource(SchedulerControl scheduler, bool copy) {
			int count = dragAppointments.Count;
			dragCalculationResults.Clear();
			AppointmentItem sourcePrimaryAppointment = sourceAppointments[0];
			AppointmentItem dragPrimaryAppointment = dragAppointments[0];
			// Conflicts from the previous pointer position are dropped before anything can return
			// early.
			conflictedAppointments[0] = new List<AppointmentItem>();
			IList<object> resources;
			if(!CreatePrimaryResourceIds(scheduler, sourcePrimaryAppointment, out resources)) {
				dragCalculationResults.Add(DragAppointmentCalculationResult.InvalidChangeResources);
				return;
			}
			dragPrimaryAppointment.SetResourceIds(resources);
			CalculatePrimaryTime(scheduler, sourcePrimaryAppointment, dragPrimaryAppointment);
			dragCalculationResults.Add(CalculateTimeResourceCore(scheduler, sourcePrimaryAppointment, dragPrimaryAppointment, copy));
			for(int i = 1; i < count; i++) {
				AppointmentItem sourceAppointment = sourceAppointments[i];
				AppointmentItem dragAppointment = dragAppointments[i];
				conflictedAppointments[i] = new List<AppointmentItem>();
				IList<object> secondaryResources;
				if(!CreateSecondaryResourceIds(scheduler, sourceAppointment, out secondaryResources)) {
					dragCalculationResults.Add(DragAppointmentCalculationResult.InvalidChangeResources);
					return;
				}
				dragAppointment.SetResourceIds(secondaryResources);
				CalculateSecondaryTime(scheduler, sourcePrimaryAppointment, dragPrimaryAppointment, sourceAppointment, dragAppointment);
				dragCalculationResults.Add(CalculateTimeResourceCore(scheduler, sourceAppointment, dragAppointment, copy));
			}
			// Conflicts are computed only after every copy is placed, because each check sees the
			// whole drag list. Drags from outside always count as copies here.
			for(int i = 0; i < count; i++)
				conflictedAppointments[i].AddRange(CalculateConflicts(scheduler, sourceAppointments[i], dragAppointments[i], options.IsFromOutside || copy));
		}
		/// <summary>
		/// A drop from outside can only add appointments. If the handler cancels, the selection is
		/// left alone.
		/// </summary>
		void OnDragDropFromOutside(SchedulerControl scheduler) {
			DropAppointmentEventArgs args = CreateDropAppointmentEventArgs();
			scheduler.RaiseDropAppointment(args);
			if(args.Cancel) {
				ChangeState(DragAppointmentsState.Cancel);
			} else {
				ChangeState(DragAppointmentsState.Drop);
				if(CanAddNewAppointments())
					AddNewAppointments(scheduler);
				if(changedAppointments.Count > 0)
					SelectChangedAppointments(scheduler);
			}
		}
		/// <summary>
		/// The handler may change the effect. Copy adds new appointments and Move updates the
		/// sources; when nothing results, the source selection is restored.
		/// </summary>
		void OnInternalDragDrop(SchedulerControl scheduler) {
			DropAppointmentEventArgs args = CreateDropAppointmentEventArgs();
			scheduler.RaiseDropAppointment(args);
			if(args.Cancel) {
				ChangeState(DragAppointmentsState.Cancel);
			} else {
				ChangeState(DragAppointmentsState.Drop);
				if(args.Effects == DragDropEffects.Copy && CanAddNewAppointments())
					AddNewAppointments(scheduler);
				else if(args.Effects == DragDropEffects.Move && CanUpdateSourceAppointments())
					UpdateSourceAppointments(scheduler);
				if(changedAppointments.Count > 0)
					SelectChangedAppointments(scheduler);
				else
					RestoreSourceAppointmentSelection(scheduler);
			}
		}
		/// <summary>
		/// Refuses a partial calculation: every copy needs a result and a conflict list, and
		/// sources and copies must pair up one to one.
		/// </summary>
		bool CanUpdateSourceAppointments() {
			return dragAppointments != null
				&& dragCalculationResults != null && dragCalculationResults.Count == dragAppointments.Count
				&& conflictedAppointments.Count == dragAppointments.Count
				&& sourceAppointments.Count > 0 && dragAppointments.Count == sourceAppointments.Count;
		}
		/// <summary>
		/// Requires one result and one conflict list per copy. CalculateTimeResource stops early on
		/// a resource failure, so such a failure blocks every addition, not only that copy's.
		/// </summary>
		bool CanAddNewAppointments() {
			return dragAppointments != null
				&& dragCalculationResults != null && dragCalculationResults.Count == dragAppointments.Count
				&& conflictedAppointments.Count == dragAppointments.Count;
		}
		/// <summary>
		/// The loop runs over the source count and uses that index for results, conflicts and
		/// copies.
		/// </summary>
		void AddNewAppointments(SchedulerControl scheduler) {
			int count = sourceAppointments.Count;
			for(int i = 0; i < count; i++) {
				if(CanAddNewAppointment(dragCalculationResults[i], conflictedAppointments[i]))
					AddNewAppointment(scheduler, dragAppointments[i]);
			}
		}
		void UpdateSourceAppointments(SchedulerControl scheduler) {
			int count = sourceAppointments.Count;
			for(int i = 0; i < count; i++) {
				DragAppointmentCalculationResult result = dragCalculationResults[i];
				if(CanUpdateSourceAppointment(result, conflictedAppointments[i]))
					UpdateSourceAppointment(scheduler, sourceAppointments[i], dragAppointments[i], result);
			}
		}
		/// <summary>
		/// A copy is added only when it is valid and free of conflicts.
		/// </summary>
		bool CanAddNewAppointment(DragAppointmentCalculationResult result, IList<AppointmentItem> conflicts) {
			return conflicts.Count == 0 && !result.HasFlag(DragAppointmentCalculationResult.InvalidChangeTime) && !result.HasFlag(DragAppointmentCalculationResult.InvalidChangeResources);
		}
		/// <summary>
		/// Besides being valid and free of conflicts, a source is updated only when something
		/// actually differs, so an unchanged drop writes nothing.
		/// </summary>
		bool CanUpdateSourceAppointment(DragAppointmentCalculationResult result, IList<AppointmentItem> conflicts) {
			return conflicts.Count == 0
				&& !result.HasFlag(DragAppointmentCalculationResult.InvalidChangeTime)
				&& !result.HasFlag(DragAppointmentCalculationResult.InvalidChangeResources)
				&& (result.HasFlag(DragAppointmentCalculationResult.HasCoreDifferences) || result.HasFlag(DragAppointmentCalculationResult.HasTimeDifferences) || result.HasFlag(DragAppointmentCalculationResult.HasResourcesDifferences));
		}
		/// <summary>
		/// Selection is left alone when the primary copy has conflicts; callers only come here with
		/// at least one changed appointment. Timeline and day-view time cells select each
		/// appointment with its own interval. Month cells and the all-day area select the
		/// appointments together with the hovered cell.
		/// </summary>
		void SelectChangedAppointments(SchedulerControl scheduler) {
			ViewType? viewType = scheduler.ActiveViewType;
			if(!viewType.HasValue || layoutHitInfo == null || conflictedAppointments[0].Count > 0)
				return;
			switch(viewType.Value) {
				case ViewType.TimelineView:
					SelectChangedAppointmentsAndCellsCore(scheduler.AppointmentSelectionController, scheduler.CellSelectionController, scheduler.ResourceItems);
					break;
				case ViewType.MonthView:
					SelectChangedAppointmentsAndCellsFromCellSelection(scheduler.SelectedAppointments, scheduler.CellSelectionController);
					break;
				default:
					if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea)
						SelectChangedAppointmentsAndCellsFromCellSelection(scheduler.SelectedAppointments, scheduler.CellSelectionController);
					else
						SelectChangedAppointmentsAndCellsCore(scheduler.AppointmentSelectionController, scheduler.CellSelectionController, scheduler.ResourceItems);
					break;
			}
		}
		/// <summary>
		/// Reselects the sources after a cancelled drop or one that changed nothing.
		/// </summary>
		void RestoreSourceAppointmentSelection(SchedulerControl scheduler) {
			scheduler.AppointmentSelectionController.SelectAppointments(sourceAppointments);
		}
		List<AppointmentItem> GetAppointments(IEnumerable<AppointmentItem> appointments, DateTimeRange clientInterval) {
			return appointments != null ? appointments.Where(apt => apt.Interval.IntersectsWithExcludingBoundsEx(clientInterval)).OrderBy(apt => apt.Start).ToList() : new List<AppointmentItem>();
		}
		/// <summary>
		/// Sets the primary copy's start, end and all-day flag from the hovered cell, the pointer
		/// time and the start offsets. With snapping in a day view, an appointment grabbed 10
		/// minutes into its cell and dropped on the 14:00 cell starts at 14:10. Without snapping, a
		/// pointer at 14:25 with a 10-minute grab offset gives 14:15.
		/// </summary>
		void CalculatePrimaryTime(SchedulerControl scheduler, AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			ViewType viewType = options.ViewType;
			DateTimeRange viewModel = layoutHitInfo.ViewModel.Interval;
			if(viewType == ViewType.MonthView) {
				dragAppointment.Start = viewModel.Start + startInfo.AppointmentOffsetRelativeToCell;
				dragAppointment.End = dragAppointment.Start + dragAppointment.Duration;
				dragAppointment.AllDay = sourceAppointment.AllDay;
			} else if(viewType == ViewType.TimelineView) {
				dragAppointment.Start = options.SnapToCell ? viewModel.Start + startInfo.AppointmentOffsetRelativeToCell : (mouseHitTime.Value - startInfo.MouseOffsetRelativeToAppointment);
				dragAppointment.End = dragAppointment.Start + dragAppointment.Duration;
				// In the timeline the copy stays all-day only when the source was all-day and the
				// new start falls on midnight with a positive duration.
				dragAppointment.AllDay = sourceAppointment.AllDay && dragAppointment.Duration > TimeSpan.Zero && dragAppointment.Start.TimeOfDay.Ticks == 0;
			} else {
				// Long means all-day or at least one day in length.
				bool isSrcLong = sourceAppointment.AllDay || sourceAppointment.Duration >= TimeSpan.FromDays(1);
				if(((DayViewBase)scheduler.ActiveView).ShowAllDayArea) {
					if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
						if(isSrcLong) {
							// A long appointment keeps its offset from the cell start, while a
							// short one is aligned to the cell start. Either way it keeps the
							// source duration and becomes all-day.
							dragAppointment.Start = viewModel.Start + startInfo.AppointmentOffsetRelativeToCell;
							dragAppointment.End = dragAppointment.Start + sourceAppointment.Duration;
						} else {
							dragAppointment.Start = viewModel.Start;
							dragAppointment.End = dragAppointment.Start + sourceAppointment.Duration;
						}
						dragAppointment.AllDay = true;
					} else {
						// Dropped into time cells, a long appointment shrinks to one cell's
						// duration, starting at the pointer time or at the cell start. For
						// example, a one-day appointment dropped with snapping on a 30-minute cell
						// at 10:00 becomes 10:00 to 10:30.
						if(isSrcLong) {
							if(scheduler.AppointmentDragMode != AppointmentDragResizeMode.SnapToCell) {
								dragAppointment.Start = MouseHitTime.Value;
								dragAppointment.End = dragAppointment.Start + viewModel.Duration;
							} else {
								dragAppointment.Start = viewModel.Start;
								dragAppointment.End = dragAppointment.Start + viewModel.Duration;
							}
						} else {
							if(scheduler.AppointmentDragMode != AppointmentDragResizeMode.SnapToCell) {
								dragAppointment.Start = MouseHitTime.Value - startInfo.MouseOffsetRelativeToAppointment;
								dragAppointment.End = dragAppointment.Start + sourceAppointment.Duration;
							} else {
								dragAppointment.Start = viewModel.Start + startInfo.AppointmentOffsetRelativeToCell;
								dragAppointment.End = dragAppointment.Start + sourceAppointment.Duration;
							}
						}
						dragAppointment.AllDay = false;
					}
				} else {
					// Without an all-day area the copy keeps the source duration, is placed as in
					// the timeline, and is all-day when the source was long.
					dragAppointment.Start = options.SnapToCell ? viewModel.Start + startInfo.AppointmentOffsetRelativeToCell : (mouseHitTime.Value - startInfo.MouseOffsetRelativeToAppointment);
					dragAppointment.End = dragAppointment.Start + sourceAppointment.Duration;
					dragAppointment.AllDay = isSrcLong;
				}
			}
		}
		/// <summary>
		/// Places a secondary copy so it keeps its offset from the primary. If the primary moved
		/// from 9:00 to 11:00, a secondary at 10:30 moves to 12:30. Day views with an all-day area
		/// adjust this depending on whether each source is long.
		/// </summary>
		void CalculateSecondaryTime(SchedulerControl scheduler, AppointmentItem primarySourceAppointment, AppointmentItem primaryDragAppointment, AppointmentItem secondarySourceAppointment, AppointmentItem secondaryDragAppointment) {
			ViewType viewType = options.ViewType;
			if(viewType == ViewType.MonthView) {
				secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
				secondaryDragAppointment.End = secondaryDragAppointment.Start + secondarySourceAppointment.Duration;
				secondaryDragAppointment.AllDay = secondarySourceAppointment.AllDay;
			} else if(viewType == ViewType.TimelineView) {
				secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
				secondaryDragAppointment.End = secondaryDragAppointment.Start + secondarySourceAppointment.Duration;
				if(secondarySourceAppointment.AllDay)
					secondaryDragAppointment.AllDay = secondaryDragAppointment.Duration > TimeSpan.Zero && secondaryDragAppointment.Start.TimeOfDay.Ticks == 0;
			} else {
				bool isPrimarySrcLong = primarySourceAppointment.AllDay || primarySourceAppointment.Duration >= TimeSpan.FromDays(1);
				bool isSecondarySrcLong = secondarySourceAppointment.AllDay || secondarySourceAppointment.Duration >= TimeSpan.FromDays(1);
				bool showAllDayArea = ((DayViewBase)scheduler.ActiveView).ShowAllDayArea;
				if(showAllDayArea) {
					if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
						// When a long primary is dropped in the all-day area on a start with the
						// same day-of-month number, a short secondary keeps its original times
						// instead of becoming all-day.
						if(isPrimarySrcLong && !isSecondarySrcLong) {
							if(primarySourceAppointment.Start.Day == primaryDragAppointment.Start.Day) {
								secondaryDragAppointment.AllDay = false;
								secondaryDragAppointment.Start = secondarySourceAppointment.Start;
								secondaryDragAppointment.End = secondarySourceAppointment.End;
								return;
							}
						}
						secondaryDragAppointment.AllDay = true;
						secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
						secondaryDragAppointment.End = secondaryDragAppointment.Start + secondarySourceAppointment.Duration;
					} else {
						// In time cells, a long secondary of a short primary stays where it was,
						// as all-day, if the primary start did not change. Once the primary moved,
						// the secondary becomes a timed appointment one cell long.
						if(!isPrimarySrcLong && isSecondarySrcLong) {
							if(primarySourceAppointment.Start == primaryDragAppointment.Start) {
								secondaryDragAppointment.Start = secondarySourceAppointment.Start;
								secondaryDragAppointment.End = secondaryDragAppointment.Start + secondaryDragAppointment.Duration;
								secondaryDragAppointment.AllDay = true;
								return;
							} else {
								secondaryDragAppointment.AllDay = false;
								secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
								secondaryDragAppointment.End = secondaryDragAppointment.Start + layoutHitInfo.ViewModel.Interval.Duration;
							}
						} else if(isPrimarySrcLong && isSecondarySrcLong) {
							secondaryDragAppointment.AllDay = false;
							secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
							secondaryDragAppointment.End = secondaryDragAppointment.Start + layoutHitInfo.ViewModel.Interval.Duration;
						} else {
							secondaryDragAppointment.AllDay = false;
							secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
							secondaryDragAppointment.End = secondaryDragAppointment.Start + secondarySourceAppointment.Duration;
						}
					}
				} else {
					// Without an all-day area the secondary keeps its own all-day flag and
					// duration.
					secondaryDragAppointment.AllDay = secondarySourceAppointment.AllDay;
					secondaryDragAppointment.Start = primaryDragAppointment.Start + (secondarySourceAppointment.Start - primarySourceAppointment.Start);
					secondaryDragAppointment.End = secondaryDragAppointment.Start + secondaryDragAppointment.Duration;
				}
			}
		}
		/// <summary>
		/// Validates a placed copy and sets its type. Copies from outside and copy drops become
		/// normal appointments and are checked against the limit interval and create rights. A move
		/// compares the copy with its source: no difference keeps the source type and gives Normal,
		/// and an invalid move gives InvalidChangeTime alone. A valid move gives one flag per kind
		/// of difference, so a time-only move yields HasTimeDifferences.
		/// </summary>
		DragAppointmentCalculationResult CalculateTimeResourceCore(SchedulerControl scheduler, AppointmentItem sourceAppointment, AppointmentItem dragAppointment, bool copy) {
			if(options.IsFromOutside) {
				dragAppointment.Type = AppointmentType.Normal;
				if(!IsValidDragAppointmentFromOutside(scheduler, dragAppointment.Interval))
					return DragAppointmentCalculationResult.InvalidChangeTime;
				return DragAppointmentCalculationResult.Normal;
			}
			if(copy) {
				dragAppointment.Type = AppointmentType.Normal;
				if(!IsValidCopySourceAppointment(scheduler, sourceAppointment, dragAppointment.Interval))
					return DragAppointmentCalculationResult.InvalidChangeTime;
				return DragAppointmentCalculationResult.Normal;
			}
			DateTimeRange newInterval = dragAppointment.Interval;
			bool hasResourcesDifferences = HasResourcesDifferences(sourceAppointment, dragAppointment);
			bool hasTimeDifferences = HasTimeDifferences(sourceAppointment, newInterval, dragAppointment.AllDay);
			bool hasCoreDifferences = HasCoreDifferences(sourceAppointment, dragAppointment);
			DragAppointmentCalculationResult result = DragAppointmentCalculationResult.Normal;
			if(!hasResourcesDifferences && !hasTimeDifferences && !hasCoreDifferences) {
				dragAppointment.Type = sourceAppointment.Type;
				return result;
			}
			// A moved occurrence stays a changed occurrence, unless it crossed resources and the
			// compatibility setting converts it to a normal appointment.
			dragAppointment.Type = CreateMovingDragAppointmentType(sourceAppointment.Type == AppointmentType.Normal, hasResourcesDifferences);
			if(!IsValidMoveDragAppointment(scheduler, sourceAppointment, hasResourcesDifferences, newInterval))
				return DragAppointmentCalculationResult.InvalidChangeTime;
			if(hasResourcesDifferences)
				result |= DragAppointmentCalculationResult.HasResourcesDifferences;
			if(hasTimeDifferences)
				result |= DragAppointmentCalculationResult.HasTimeDifferences;
			if(hasCoreDifferences)
				result |= DragAppointmentCalculationResult.HasCoreDifferences;
			return result;
		}
		/// <summary>
		/// Chooses resource ids for the primary copy; false means moving between resources is not
		/// allowed. The source ids stay without grouping, for an unassigned source, when the start
		/// cell had no resource id, or when the pointer is still over the start resource. Otherwise
		/// a single-resource source moves to the hovered resource, and keep-distance shifts all its
		/// resources. Without keep-distance, a multi-resource source keeps its ids if they include
		/// the hovered one, else it gets only that one.
		/// </summary>
		bool CreatePrimaryResourceIds(SchedulerControl scheduler, AppointmentItem sourceAppointment, out IList<object> result) {
			if(scheduler.ActualGroupType == SchedulerGroupType.None) {
				result = sourceAppointment.ResourceIds;
				return true;
			}
			if(sourceAppointment.HasEmptyResource()) {
				result = null;
				return true;
			}
			object dragResourceId = startInfo.CellHitInfo.ViewModel.Resource.Id;
			if(dragResourceId == null) {
				result = sourceAppointment.HasEmptyResource() ? null : sourceAppointment.ResourceIds;
				return true;
			}
			ResourceItem newResource = layoutHitInfo.ViewModel.Resource;
			object newResourceId = newResource.Id;
			if(dragResourceId.Equals(newResourceId)) {
				result = sourceAppointment.HasEmptyResource() ? null : sourceAppointment.ResourceIds;
				return true;
			}
			if(!AppointmentItemOperationHelper.CanDragAppointmentBetweenResources(scheduler, sourceAppointment)) {
				result = null;
				return false;
			}
			if(sourceAppointment.ResourceIds.Count == 1) {
				result = new List<object>(1) { newResourceId };
				return true;
			}
			if(options.KeepResourceDistanceOnAppointmentDrag) {
				ResourceItemCollection resources = scheduler.ResourceItems;
				// With visible resources A, B, C and D, an appointment on B and C dragged from B
				// to C ends up on C and D.
				IList<ResourceItem> allResources = CreateResources(scheduler.VisibleResources, GetResources(resources, sourceAppointment), resources.GetById(dragResourceId), newResource);
				result = allResources.Select(x => x.Id).ToList();
				return true;
			}
			if(sourceAppointment.ResourceIds.Contains(newResourceId))
				result = sourceAppointment.ResourceIds;
			else
				result = new List<object>(1) { newResourceId };
			return true;
		}
		/// <summary>
		/// Makes the same choices for a secondary copy, with three differences. The distance kept
		/// is that of the primary's move. A single-resource secondary is shifted too when
		/// keep-distance is on. Outside keep-distance mode, a secondary that already has the
		/// hovered resource keeps its ids without the permission check.
		/// </summary>
		bool CreateSecondaryResourceIds(SchedulerControl scheduler, AppointmentItem sourceAppointment, out IList<object> result) {
			if(scheduler.ActualGroupType == SchedulerGroupType.None) {
				result = sourceAppointment.ResourceIds;
				return true;
			}
			if(sourceAppointment.HasEmptyResource()) {
				result = null;
				return true;
			}
			object dragResourceId = startInfo.CellHitInfo.ViewModel.Resource.Id;
			if(dragResourceId == null) {
				result = sourceAppointment.ResourceIds;
				return true;
			}
			ResourceItem newResource = layoutHitInfo.ViewModel.Resource;
			object newResourceId = newResource.Id;
			if(dragResourceId.Equals(newResourceId)) {
				result = sourceAppointment.ResourceIds;
				return true;
			}
			if(options.KeepResourceDistanceOnAppointmentDrag) {
				if(!AppointmentItemOperationHelper.CanDragAppointmentBetweenResources(scheduler, sourceAppointment)) {
					result = null;
					return false;
				}
				if(sourceAppointment.ResourceIds.Count > 1) {
					IEnumerable<ResourceItem> appointmentResources = GetResources(scheduler.ResourceItems, sourceAppointment);
					IList<ResourceItem> allResources = CreateResources(scheduler.VisibleResources, appointmentResources, scheduler.ResourceItems.GetById(dragResourceId), newResource);
					result = allResources.Select(x => x.Id).ToList();
					return true;
				}
				ResourceItem resource = scheduler.GetResourceItemById(sourceAppointment.ResourceId);
				ResourceItem allResource = CreateResource(scheduler.VisibleResources, resource, scheduler.ResourceItems.GetById(dragResourceId), newResource);
				result = new List<object>(1) { allResource.Id };
				return true;
			}
			if(sourceAppointment.ResourceIds.Contains(newResource.Id)) {
				result = sourceAppointment.ResourceIds;
				return true;
			}
			if(!AppointmentItemOperationHelper.CanDragAppointmentBetweenResources(scheduler, sourceAppointment)) {
				result = null;
				return false;
			}
			result = new List<object>(1) { newResource.Id };
			return true;
		}
		/// <summary>
		/// Shifts the secondary's visible index by the primary's move and clamps the result to the
		/// list. With visible A, B, C, D, a secondary on C and a primary moved from B to D give 2 +
		/// 3 - 1 = 4, clamped to D. A resource missing from the list counts as index -1.
		/// </summary>
		int CreateResourceIndex(IList<ResourceItem> visibleResources, ResourceItem secondaryResource, ResourceItem oldPrimaryResource, ResourceItem newPrimaryResource) {
			int secondaryInd = visibleResources.IndexOf(secondaryResource);
			int oldPrimaryInd = visibleResources.IndexOf(oldPrimaryResource);
			int newPrimaryInd = visibleResources.IndexOf(newPrimaryResource);
			int ind = secondaryInd + newPrimaryInd - oldPrimaryInd;
			return Math.Min(Math.Max(0, ind), visibleResources.Count - 1);
		}
		/// <summary>
		/// Ids not found among the scheduler's resources are skipped.
		/// </summary>
		IEnumerable<ResourceItem> GetResources(ResourceItemCollection resources, AppointmentItem appointment) {
			return appointment.ResourceIds.Select(id => resources.GetById(id)).Where(r => r != null);
		}
		/// <summary>
		/// Whether the dragged range leaves a limit interval that the scheduler was given; the
		/// default one, from the first date on, limits nothing and has no tick before its start.
		/// </summary>
		bool IsOutOfLimitInterval(SchedulerControl scheduler, DateTimeRange dragRange) {
			if(!scheduler.IsCustomLimitInterval)
				return false;
			DateTimeRange range = scheduler.LimitInterval;
			ITimeScale timeScale = ((SchedulerViewBase)scheduler.ActiveView).GetBaseTimeScale();
			// Both limits are aligned to the view's base time scale by Ceil, and the start is
			// taken one tick earlier before rounding.
			return dragRange.Start < timeScale.Ceil(range.Start.AddTicks(-1)) || dragRange.End > timeScale.Ceil(range.End);
		}
		/// <summary>
		/// Drops from outside only need to stay within the limit and be creatable.
		/// </summary>
		bool IsValidDragAppointmentFromOutside(SchedulerControl scheduler, DateTimeRange dragRange) {
			if(IsOutOfLimitInterval(scheduler, dragRange))
				return false;
			return AppointmentItemOperationHelper.CanCreateAppointment(scheduler, dragRange, false);
		}
		/// <summary>
		/// Copies also need copy rights on the source, and a source that is not a normal
		/// appointment is checked as a recurring creation.
		/// </summary>
		bool IsValidCopySourceAppointment(SchedulerControl scheduler, AppointmentItem sourceAppointment, DateTimeRange dragRange) {
			if(IsOutOfLimitInterval(scheduler, dragRange))
				return false;
			if(!AppointmentItemOperationHelper.CanCopyAppointment(scheduler, sourceAppointment))
				return false;
			return AppointmentItemOperationHelper.CanCreateAppointment(scheduler, dragRange, sourceAppointment.Type != AppointmentType.Normal);
		}
		/// <summary>
		/// A plain move checks only the limit interval. When an occurrence crosses resources under
		/// the compatibility setting, UpdateSourceAppointment turns the move into a deleted
		/// occurrence plus a new appointment, so both creating and deleting must be allowed.
		/// </summary>
		bool IsValidMoveDragAppointment(SchedulerControl scheduler, AppointmentItem sourceAppointment, bool hasResourcesDifferences, DateTimeRange dragRange) {
			if(IsOutOfLimitInterval(scheduler, dragRange))
				return false;
			if(CompatibilitySettings.ConvertOccurrenceToNormalWhenDragBetweenResources && SchedulerUtils.IsOccurrenceType(sourceAppointment.Type) && hasResourcesDifferences) {
				if(!AppointmentItemOperationHelper.CanCreateAppointment(scheduler, dragRange, sourceAppointment.Type != AppointmentType.Normal))
					return false;
				return AppointmentItemOperationHelper.CanDeleteAppointment(scheduler, sourceAppointment);
			}
			return true;
		}
		/// <summary>
		/// Handlers receive the copies through event args and may edit them. Such edits show up
		/// here and are written back by ApplyCoreChanges.
		/// </summary>
		bool HasCoreDifferences(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			return sourceAppointment.Subject != dragAppointment.Subject
				|| sourceAppointment.Location != dragAppointment.Location
				|| sourceAppointment.Description != dragAppointment.Description
				|| HasLabelDifferences(sourceAppointment, dragAppointment)
				|| HasStatusDifferences(sourceAppointment, dragAppointment)
				|| HasCustomFieldsDifferences(sourceAppointment, dragAppointment);
		}
		bool HasLabelDifferences(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			// A null source id differs from any non-null one. Other ids are compared through
			// Equals, since they are objects.
			return sourceAppointment.LabelId == null ? dragAppointment.LabelId != null : !sourceAppointment.LabelId.Equals(dragAppointment.LabelId);
		}
		bool HasStatusDifferences(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			return sourceAppointment.StatusId == null ? dragAppointment.StatusId != null : !sourceAppointment.StatusId.Equals(dragAppointment.StatusId);
		}
		bool HasCustomFieldsDifferences(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			// Custom fields are compared as ordered sequences.
			return sourceAppointment.CustomFields == null ? dragAppointment.CustomFields != null : !sourceAppointment.CustomFields.SequenceEqual(dragAppointment.CustomFields);
		}
		bool HasTimeDifferences(AppointmentItem appointment, DateTimeRange interval, bool allDay) {
			return !(appointment.Start == interval.Start && appointment.End == interval.End && appointment.AllDay == allDay);
		}
		/// <summary>
		/// Ids are compared in order, so the same resources in a different order count as a
		/// difference.
		/// </summary>
		bool HasResourcesDifferences(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			if(sourceAppointment.HasEmptyResource())
				return !dragAppointment.HasEmptyResource();
			return !sourceAppointment.ResourceIds.SequenceEqual(dragAppointment.ResourceIds);
		}
		AppointmentType CreateMovingDragAppointmentType(bool isNormal, bool hasResourcesDifferences) {
			if(isNormal || (hasResourcesDifferences && CompatibilitySettings.ConvertOccurrenceToNormalWhenDragBetweenResources))
				return AppointmentType.Normal;
			return AppointmentType.ChangedOccurrence;
		}
		/// <summary>
		/// Creates a fresh appointment through the scheduler and copies fields, time and resources
		/// from the copy. It then adds it to the scheduler's items and records it for selection.
		/// </summary>
		void AddNewAppointment(SchedulerControl scheduler, AppointmentItem dragAppointment) {
			AppointmentItem target = scheduler.CreateAppointmentItem();
			ApplyCoreChanges(target, dragAppointment);
			ApplyTimeChanges(target, dragAppointment);
			ApplyResourceChanges(target, dragAppointment);
			scheduler.AppointmentItems.Add(target);
			changedAppointments.Add(target);
		}
		void UpdateSourceAppointment(SchedulerControl scheduler, AppointmentItem sourceAppointment, AppointmentItem dragAppointment, DragAppointmentCalculationResult result) {
			// Under the compatibility setting, an occurrence moved to other resources is marked
			// deleted in its series and replaced by a new normal appointment built from the copy.
			if(SchedulerUtils.IsOccurrenceType(sourceAppointment.Type) && result.HasFlag(DragAppointmentCalculationResult.HasResourcesDifferences) && CompatibilitySettings.ConvertOccurrenceToNormalWhenDragBetweenResources) {
				sourceAppointment.Type = AppointmentType.DeletedOccurrence;
				AddNewAppointment(scheduler, dragAppointment);
				return;
			}
			// Only the kinds of change that were detected are written back.
			if(result.HasFlag(DragAppointmentCalculationResult.HasCoreDifferences))
				ApplyCoreChanges(sourceAppointment, dragAppointment);
			if(result.HasFlag(DragAppointmentCalculationResult.HasTimeDifferences))
				ApplyTimeChanges(sourceAppointment, dragAppointment);
			if(result.HasFlag(DragAppointmentCalculationResult.HasResourcesDifferences))
				ApplyResourceChanges(sourceAppointment, dragAppointment);
			changedAppointments.Add(sourceAppointment);
		}
		void ApplyCoreChanges(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			sourceAppointment.Subject = dragAppointment.Subject;
			sourceAppointment.Location = dragAppointment.Location;
			sourceAppointment.Description = dragAppointment.Description;
			sourceAppointment.LabelId = dragAppointment.LabelId;
			sourceAppointment.StatusId = dragAppointment.StatusId;
			var dragCustomFields = dragAppointment.CustomFields;
			// Only custom fields listed on the copy are written; others on the target stay as they
			// are.
			foreach(var propName in dragCustomFields.Properties)
				sourceAppointment.CustomFields[propName] = dragCustomFields[propName];
		}
		void ApplyTimeChanges(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			sourceAppointment.AllDay = dragAppointment.AllDay;
			sourceAppointment.Start = dragAppointment.Start;
			sourceAppointment.End = dragAppointment.End;
		}
		void ApplyResourceChanges(AppointmentItem sourceAppointment, AppointmentItem dragAppointment) {
			sourceAppointment.SetResourceIds(dragAppointment.ResourceIds);
		}
		void SelectChangedAppointmentsAndCellsCore(AppointmentItemSelectionController appointmentController, CellSelectionController cellController, ResourceItemCollection resources) {
			// The first changed appointment starts a new selection and the rest extend it. Each
			// one selects the cells of its own interval, the first one within its own resource,
			// and empty intervals select no cells.
			AppointmentItem changed = changedAppointments[0];
			appointmentController.SelectSingleAppointment(changed);
			DateTimeRange dateTimeRange = changed.Interval;
			if(dateTimeRange != DateTimeRange.Empty)
				cellController.SetSelection(dateTimeRange, resources.GetById(changed.ResourceId));
			int count = changedAppointments.Count;
			for(int i = 1; i < count; i++) {
				// The changed list holds only appointments that were applied, so it is walked
				// directly rather than by drag index.
				AppointmentItem changedApt = changedAppointments[i];
				appointmentController.ContinueSelectionAppointment(changedApt);
				DateTimeRange changedAptRange = changedApt.Interval;
				if(changedAptRange != DateTimeRange.Empty)
					cellController.ContinueSelection(changedAptRange, false);
			}
		}
		/// <summary>
		/// Selects every changed appointment and the hovered cell's range once per appointment.
		/// Nothing happens when the hit has no usable cell interval.
		/// </summary>
		private void SelectChangedAppointmentsAndCellsFromCellSelection(IList<AppointmentItem> selectedAppointments, CellSelectionController cellController) {
			ISelectableInterval model = layoutHitInfo.ViewModel;
			if(model == null || model is EmptySelectableInterval)
				return;
			var range = model.Interval;
			if(range.IsEmpty || !range.IsValid)
				return;
			selectedAppointments.Clear();
			ResourceItem resource = model.Resource;
			selectedAppointments.Add(changedAppointments[0]);
			cellController.SetSelection(range, resource);
			int count = changedAppointments.Count;
			for(int i = 1; i < count; i++) {
				selectedAppointments.Add(changedAppointments[i]);
				cellController.ContinueSelection(range, false);
			}
		}
		/// <summary>
		/// Either button with Ctrl starts a copy, either button alone a move, and no button gives
		/// None. Allowed effects are not consulted here.
		/// </summary>
		DragDropEffects CreateStartEffects(DragDropKeyStates startKeyStates) {
			if(startKeyStates.HasFlag(DragDropKeyStates.LeftMouseButton))
				return startKeyStates.HasFlag(DragDropKeyStates.ControlKey) ? DragDropEffects.Copy : DragDropEffects.Move;
			if(startKeyStates.HasFlag(DragDropKeyStates.RightMouseButton))
				return startKeyStates.HasFlag(DragDropKeyStates.ControlKey) ? DragDropEffects.Copy : DragDropEffects.Move;
			return DragDropEffects.None;
		}
		/// <summary>
		/// Each permission adds its effect, so appointments that can be neither edited nor copied
		/// allow None.
		/// </summary>
		DragDropEffects CreateAllowEffects(SchedulerControl scheduler, IList<AppointmentItem> appointments) {
			DragDropEffects result = DragDropEffects.None;
			if(AppointmentItemOperationHelper.CanEditAppointments(scheduler, appointments))
				result |= DragDropEffects.Move;
			if(AppointmentItemOperationHelper.CanCopyAppointments(scheduler, appointments))
				result |= DragDropEffects.Copy;
			return result;
		}
		/// <summary>
		/// The data object carries serializable snapshots of the sources, under the same type key
		/// that GetData and GetDataPresent read.
		/// </summary>
		DataObject CreateData(List<AppointmentItem> appointments) {
			DataObject result = new DataObject();
			List<AppointmentItemData> appointmentsList = new List<AppointmentItemData>();
			appointments.ForEach(x => appointmentsList.Add(SerializableItemDataHelper.CreateAppointmentData(x)));
			SetData(result, appointmentsList);
			return result;
		}
		/// <summary>
		/// Builds appointments from dropped data; without data or without the expected format the
		/// list is empty. Types are not copied, so each appointment keeps the type of a new item.
		/// </summary>
		List<AppointmentItem> CreateAppointments(SchedulerControl scheduler, IDataObject data) {
			List<AppointmentItem> result = new List<AppointmentItem>();
			if(data == null || !GetDataPresent(data))
				return result;
			foreach(AppointmentItemData itemData in GetData(data)) {
				AppointmentItem target = CreateAppointmentWithoutSourceObject(scheduler);
				SerializableItemDataHelper.CopyPropertiesWithoutType(itemData, target);
				result.Add(target);
			}
			return result;
		}
		/// <summary>
		/// Patterns and deleted occurrences cannot be dragged and give null. Other occurrences keep
		/// their type and their link to the pattern by recurrence index when the pattern is found;
		/// otherwise the copy keeps a new item's type.
		/// </summary>
		AppointmentItem CreateAppointmentCopy(SchedulerControl scheduler, AppointmentItem sourceItem) {
			AppointmentType type = sourceItem.Type;
			if(type == AppointmentType.Pattern || type == AppointmentType.DeletedOccurrence)
				return null;
			AppointmentItem result = CreateAppointmentWithoutSourceObject(scheduler);
			AppointmentItem.CopyProperties(sourceItem, result, sourceItem.Start, sourceItem.End);
			result.CopyReminders(sourceItem);
			if(type != AppointmentType.Normal) {
				AppointmentItem pattern = scheduler.GetPattern(sourceItem);
				if(pattern != null) {
					result.Type = type;
					result.SetPatternReference(pattern, sourceItem.RecurrenceIndex);
				}
			}
			return result;
		}
		/// <summary>
		/// New items take the scheduler's time zone engine, date-time saving mode and resource
		/// sharing.
		/// </summary>
		AppointmentItem CreateAppointmentWithoutSourceObject(SchedulerControl scheduler) {
			AppointmentItem result = new AppointmentItem();
			result.Init(scheduler, scheduler.TimeZoneEngine, scheduler.AppointmentItems.DateTimeSavingMode, scheduler.AppointmentItems.ResourceSharing);
			return result;
		}
		DragDropEffects CreateEffects(DragDropEffects effects, DragDropKeyStates keyStates) {
			DragDropEffects copyEffects = effects.HasFlag(DragDropEffects.Copy) ? DragDropEffects.Copy : DragDropEffects.None;
			DragDropEffects moveEffects = effects.HasFlag(DragDropEffects.Move) ? DragDropEffects.Move : DragDropEffects.None;
			if(!keyStates.HasFlag(DragDropKeyStates.ControlKey))
				return moveEffects;
			return copyEffects;
		}
		/// <summary>
		/// Only cells and the all-day area accept a drop.
		/// </summary>
		bool CheckValid(ISchedulerHitInfo layoutHitInfo, DateTime? mouseHitTime) {
			return layoutHitInfo != null
				&& mouseHitTime != null
				&& (layoutHitInfo.HitTestType == SchedulerHitTestType.Cell || layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea);
		}
		/// <summary>
		/// Requires at least one source and exactly one copy per source.
		/// </summary>
		bool CheckValid(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments) {
			return sourceAppointments != null && sourceAppointments.Count > 0 && dragAppointments != null && dragAppointments.Count == sourceAppointments.Count;
		}
		void SetData(IDataObject data, IEnumerable<AppointmentItemData> list) {
			data.SetData(typeof(IEnumerable<AppointmentItemData>), list);
		}
		IEnumerable<AppointmentItemData> GetData(IDataObject data) {
			return (IEnumerable<AppointmentItemData>)data.GetData(typeof(IEnumerable<AppointmentItemData>));
		}
		bool GetDataPresent(IDataObject data) {
			return data.GetDataPresent(typeof(IEnumerable<AppointmentItemData>));
		}
		/// <summary>
		/// The point is translated from the scheduler into the cell element, and its position along
		/// the cell's height picks the time.
		/// </summary>
		DateTime? CreateTimeFromVertical(DateTime start, TimeSpan duration, UIElement relativeFrom, UIElement relativeTo, Point absolutePoint) {
			Point relativePoint = GetRelativePoint(relativeFrom, relativeTo, absolutePoint);
			return CreateTimeCore(start.Ticks, duration.Ticks, relativePoint.Y, relativeTo.RenderSize.Height);
		}
		DateTime? CreateTimeFromHorizontal(DateTime start, TimeSpan duration, UIElement relativeFrom, UIElement relativeTo, Point absolutePoint) {
			Point relativePoint = GetRelativePoint(relativeFrom, relativeTo, absolutePoint);
			return CreateTimeCore(start.Ticks, duration.Ticks, relativePoint.X, relativeTo.RenderSize.Width);
		}
		/// <summary>
		/// A result outside the DateTime range gives null instead of throwing.
		/// </summary>
		DateTime? CreateTimeCore(long start, long duration, double relativePosition, double size) {
			long ticks = CreateTicks(start, duration, relativePosition, size);
			if(DateTime.MinValue.Ticks <= ticks && ticks <= DateTime.MaxValue.Ticks)
				return new DateTime(ticks);
			return null;
		}
		/// <summary>
		/// A linear mapping. For a 60-pixel cell from 9:00 lasting one hour, a hit at 30 pixels
		/// gives 9:30. The product is computed in double before being truncated to ticks.
		/// </summary>
		long CreateTicks(long start, long duration, double relativePosition, double size) {
			return start + (long)(duration * relativePosition / size);
		}
		Point GetRelativePoint(UIElement from, UIElement to, Point point) {
			return from.TranslatePoint(point, to);
		}
	}
}
