/*
 * Runs a drag-and-drop of scheduler appointments. The drag either starts inside the scheduler from
 * a pressed appointment, or arrives from outside as a data object that carries appointments. A
 * factory method checks the effects and hit info. An init method then builds one primary
 * drag/resize view model, plus secondary ones for the other selected or dropped appointments, and
 * publishes them on the scheduler's mouse handler, where most later steps read them. Each continue
 * call works out new times and resources from the cell under the pointer, raises the drag event,
 * counts conflicts and redraws the previews. Drop records the outcome in the canFinish,
 * undoChanges and hasDrop flags, and a finish method later reads them to remove, select or restore
 * appointments and reset the scheduler.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.XtraScheduler;
using System.Linq;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Instances come only from CreateInternal or CreateExternal, which return null when a drag
	/// cannot start. The protected constructor and the virtual members (CreateMouseHitTime,
	/// StartInternalDragCore, InternalFinish, OpenContextMenu) let a subclass replace those steps.
	/// </summary>
	class LegacyAppointmentDragController {
		/// <summary>
		/// Returns null unless the active view is a SchedulerViewBase, the allowed effects include
		/// Move or Copy, the start effects are a non-empty subset of the allowed ones, and the
		/// press landed on a cell or the all-day area.
		/// </summary>
		public static LegacyAppointmentDragController CreateInternal(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, AppointmentItem pressedAppointment, ISchedulerHitInfo layoutHitInfo, DragDropEffects startEffects, DragDropEffects allowedEffects) {
			var viewBase = scheduler.ActiveView as SchedulerViewBase;
			if(viewBase == null || !CanCreateInternal(layoutHitInfo, startEffects, allowedEffects))
				return null;
			LegacyAppointmentDragController result = new LegacyAppointmentDragController();
			result.InternalInit(scheduler, context, controller, pressedAppointment, layoutHitInfo, startEffects, allowedEffects);
			return result;
		}
		/// <summary>
		/// The appointments come from the data object rather than from a press, so no hit info is
		/// checked here; StartExternalDrag checks it later. The first appointment in the sequence
		/// becomes the primary one.
		/// </summary>
		public static LegacyAppointmentDragController CreateExternal(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, IDataObject data, ISchedulerHitInfo layoutHitInfo, DragDropEffects startEffects, DragDropEffects allowedEffects) {
			var viewBase = scheduler.ActiveView as SchedulerViewBase;
			if(viewBase == null)
				return null;
			IEnumerable<AppointmentItem> appointments = TryGetAppointments(data);
			if(!CanCreateExternal(appointments, startEffects, allowedEffects))
				return null;
			LegacyAppointmentDragController result = new LegacyAppointmentDragController();
			result.ExternalInit(scheduler, context, controller, appointments, allowedEffects);
			return result;
		}
		static bool CanCreateInternal(ISchedulerHitInfo layoutHitInfo, DragDropEffects startEffects, DragDropEffects allowedEffects) {
			return AreAllowedEffectsValid(allowedEffects) && AreEffectsValid(startEffects, allowedEffects) && HasCellHitInfo(layoutHitInfo);
		}
		static bool CanCreateExternal(IEnumerable<AppointmentItem> appointments, DragDropEffects startEffects, DragDropEffects allowedEffects) {
			// Count() walks the whole sequence; a missing or empty payload rejects the drag, which
			// lets ExternalInit call First() without a check.
			return appointments != null && appointments.Count() > 0 && AreAllowedEffectsValid(allowedEffects) && AreEffectsValid(startEffects, allowedEffects);
		}
		static IEnumerable<AppointmentItem> TryGetAppointments(IDataObject data) {
			// The format key is the type itself, the same key StartInternalDrag uses when it packs
			// SelectedAppointments, so data built there can be read here.
			Type type = typeof(IEnumerable<AppointmentItem>);
			if(data.GetDataPresent(type))
				return data.GetData(type) as IEnumerable<AppointmentItem>;
			return null;
		}
		static bool HasCellHitInfo(ISchedulerHitInfo info) {
			if(info == null)
				return false;
			SchedulerHitTestType hitType = info.HitTestType;
			// Only time cells and the all-day area count as drop targets; a null info or any other
			// hit type fails.
			return hitType == SchedulerHitTestType.Cell || hitType == SchedulerHitTestType.AllDayArea;
		}
		static bool AreAllowedEffectsValid(DragDropEffects allowedEffects) {
			// At least one of Move or Copy must be allowed; a drag that allows only other flags is
			// refused.
			return allowedEffects.HasFlag(DragDropEffects.Move) || allowedEffects.HasFlag(DragDropEffects.Copy);
		}
		static bool AreEffectsValid(DragDropEffects startEffects, DragDropEffects allowedEffects) {
			// Every start flag must be allowed. With allowed = Move|Copy, start = Copy passes,
			// start = None fails, and start = Move|Link fails because the masked result loses
			// Link.
			return startEffects != DragDropEffects.None && (allowedEffects & startEffects) == startEffects;
		}
		/// <summary>
		/// Reused buffer that UpdateCache refills with the view's visible intervals before each
		/// preview is drawn.
		/// </summary>
		readonly List<DateTimeRange> visibleIntervals = new List<DateTimeRange>();
		MouseInputContext context;
		SchedulerMouseInputStateController controller;
		AppointmentsCache cache;
		AppointmentDragResizeViewModel primaryViewModel;
		IEnumerable<AppointmentDragResizeViewModel> secondaryViewModels;
		/// <summary>
		/// Time under the pointer, mapped from the hit point; kept from the last successful
		/// CalculateHitTime.
		/// </summary>
		DateTime mouseHitTime;
		/// <summary>
		/// Pressed appointment's start minus the start of the pressed cell, used when times snap to
		/// cells. Example: cell 10:00, appointment 10:15 gives 15 minutes, so dropping on the 14:00
		/// cell yields 14:15. It stays zero for external drags.
		/// </summary>
		TimeSpan primaryOffset;
		/// <summary>
		/// Pointer time at the press minus the appointment's start, used in free drag mode.
		/// Example: press at 10:40 on an appointment starting at 10:15 gives 25 minutes; with the
		/// pointer at 13:05 the new start is 12:40.
		/// </summary>
		TimeSpan primaryDelta;
		DragDropEffects allowedEffects;
		DragDropEffects currentEffects;
		ISchedulerHitInfo layoutHitInfo;// Hit info for current mouse point.
		/// <summary>
		/// Resource of the cell where an internal drag began; the resource logic compares the
		/// current target cell with it. External drags never set it.
		/// </summary>
		ResourceItem pressedResource;
		bool canDrag = true;
		/// <summary>
		/// InternalFinish and ExternalFinish do nothing while this is false; Drop and
		/// FinishFromCommand set it to true, and Clear sets it back to false.
		/// </summary>
		bool canFinish = true;
		/// <summary>
		/// True means the drop has not been committed, so the finish methods restore or remove the
		/// source appointments instead of selecting the changed ones.
		/// </summary>
		bool undoChanges = true;
		/// <summary>
		/// Set only by Drop and cleared by every continue call, so it tells whether the drag ended
		/// over this scheduler.
		/// </summary>
		bool hasDrop;

		protected LegacyAppointmentDragController() { }
		internal DragDropEffects CurrentEffects { get { return currentEffects; } }
		internal bool CanDrag { get { return canDrag; } }
		internal bool CanFinish { get { return canFinish; } }
		internal bool UndoChanges { get { return undoChanges; } }
		internal bool HasDrop { get { return hasDrop; } }
		internal DateTime MouseHitTime { get { return mouseHitTime; } }
		internal IEnumerable<AppointmentDragResizeViewModel> SecondaryViewModels { get { return secondaryViewModels; } }
		internal AppointmentDragResizeViewModel PrimaryViewModel { get { return primaryViewModel; } }
		internal TimeSpan PrimaryOffset { get { return primaryOffset; } }
		internal TimeSpan PrimaryDelta { get { return primaryDelta; } }
		/// <summary>
		/// Reports None while every dragged appointment conflicts, even though currentEffects keeps
		/// the requested value.
		/// </summary>
		internal DragDropEffects ActualEffects {
			get { return HasAllConflicts ? DragDropEffects.None : currentEffects; }
		}
		/// <summary>
		/// Reads the list published on the mouse handler, not the fields. It is false when that
		/// list is empty and true only when each view model in it has conflicts.
		/// </summary>
		internal bool HasAllConflicts {
			get {
				if(!primaryViewModel.Scheduler.MouseHandler.HasDragResizeViewModels)
					return false;
				foreach(AppointmentDragResizeViewModel viewModel in primaryViewModel.Scheduler.MouseHandler.DragResizeViewModels)
					if(!viewModel.HasConflicts)
						return false;
				return true;
			}
		}
		/// <summary>
		/// On failure mouseHitTime keeps its previous value, so callers must treat false as "no
		/// position".
		/// </summary>
		protected bool CalculateHitTime() {
			if(!HasCellLayoutHitInfo)
				return false;
			var hitTime = CreateMouseHitTime();
			if(!hitTime.HasValue)
				return false;
			mouseHitTime = hitTime.Value;
			return true;
		}
		protected void SetLayoutHitInfo(ISchedulerHitInfo layoutHitInfo) {
			this.layoutHitInfo = layoutHitInfo;
		}
		/// <summary>
		/// The all-day area and the Month and Timeline views map the pointer along the horizontal
		/// axis; other views map it along the vertical axis. Both map over the hit cell's start and
		/// duration.
		/// </summary>
		protected virtual DateTime? CreateMouseHitTime() {
			if(layoutHitInfo == null)
				return null;
			DateTimeRange hitRange = layoutHitInfo.ViewModel.Interval;
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea)
				return AppointmentDragResizeCalculationHelper.CreateTimeFromHorizontal(hitRange.Start, hitRange.Duration, scheduler, layoutHitInfo.Element, layoutHitInfo.HitPoint);
			if(scheduler.ActiveViewType == ViewType.MonthView || scheduler.ActiveViewType == ViewType.TimelineView)
				return AppointmentDragResizeCalculationHelper.CreateTimeFromHorizontal(hitRange.Start, hitRange.Duration, scheduler, layoutHitInfo.Element, layoutHitInfo.HitPoint);
			return AppointmentDragResizeCalculationHelper.CreateTimeFromVertical(hitRange.Start, hitRange.Duration, scheduler, layoutHitInfo.Element, layoutHitInfo.HitPoint);
		}
		/// <summary>
		/// Depends on layoutHitInfo, mouseHitTime, primaryOffset and primaryDelta being current, so
		/// it runs after CalculateHitTime. Month view snaps to the cell plus the offset whatever
		/// the drag mode is.
		/// </summary>
		protected void ChangePrimaryViewModelTime() {
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			ViewType? viewType = scheduler.ActiveViewType;
			if(viewType == ViewType.MonthView) {
				DateTime start = layoutHitInfo.ViewModel.Interval.Start + primaryOffset;
				primaryViewModel.Start = start;
				primaryViewModel.End = start + primaryViewModel.Appointment.Duration;
				return;
			}
			AppointmentItem appointment = primaryViewModel.Appointment;
			if(viewType == ViewType.TimelineView) {
				DateTime newStart = scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell ? layoutHitInfo.ViewModel.Interval.Start + primaryOffset : mouseHitTime - primaryDelta;
				DateTime newEnd = newStart + appointment.Duration;
				primaryViewModel.Start = newStart;
				primaryViewModel.End = newEnd;
				if(appointment.AllDay)
					primaryViewModel.AllDay = newEnd > newStart && newStart.TimeOfDay.Ticks == 0;
				return;
			}
			// Any view other than Month and Timeline is assumed to be a DayViewBase; the cast
			// below throws for any other type.
			DateTimeRange timeRange = layoutHitInfo.ViewModel.Interval;
			// An appointment counts as long when it is all-day or lasts at least one day, for
			// example 36 hours.
			bool isLongAppointment = appointment.AllDay || appointment.Duration >= TimeSpan.FromDays(1);
			if(((DayViewBase)scheduler.ActiveView).ShowAllDayArea) {
				if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
					if(isLongAppointment) {
						// On the all-day area, a long appointment keeps its offset inside the
						// cell, while a short one starts at the cell's start; both become all-day
						// and keep their duration.
						primaryViewModel.Start = timeRange.Start + PrimaryOffset;
						primaryViewModel.End = primaryViewModel.Start + appointment.Duration;
					}
					else {
						primaryViewModel.Start = timeRange.Start;
						primaryViewModel.End = primaryViewModel.Start + appointment.Duration;
					}
					primaryViewModel.AllDay = true;
				}
				else {
					// A long appointment dropped into time cells takes the cell's duration, for
					// example 30 minutes in a half-hour slot. It starts at the cell (snap) or at
					// the raw pointer time, with no delta applied.
					if(isLongAppointment) {
						if(scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell) {
							primaryViewModel.Start = timeRange.Start;
							primaryViewModel.End = primaryViewModel.Start + timeRange.Duration;
						}
						else {
							primaryViewModel.Start = MouseHitTime;
							primaryViewModel.End = primaryViewModel.Start + timeRange.Duration;
						}
					}
					else {
						// A short appointment dragged among time cells keeps its own duration and
						// is placed with either the offset or the delta.
						if(scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell) {
							primaryViewModel.Start = timeRange.Start + PrimaryOffset;
							primaryViewModel.End = primaryViewModel.Start + appointment.Duration;
						}
						else {
							primaryViewModel.Start = MouseHitTime - PrimaryDelta;
							primaryViewModel.End = primaryViewModel.Start + appointment.Duration;
						}
					}
					primaryViewModel.AllDay = false;
				}
				return;
			}
			// Without an all-day area, placement matches the timeline rule and AllDay is left as
			// it was.
			DateTime start2 = scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell ? timeRange.Start + primaryOffset : mouseHitTime - primaryDelta;
			primaryViewModel.Start = start2;
			primaryViewModel.End = start2 + appointment.Duration;
		}
		/// <summary>
		/// Must run after the primary view model has its new Start. The secondary keeps its
		/// original gap to the primary. Example: primary 09:00 and secondary 11:00 give a 2-hour
		/// gap, so moving the primary to 14:00 puts the secondary at 16:00.
		/// </summary>
		protected void ChangeSecondaryViewModelTime(AppointmentDragResizeViewModel secondaryViewModel) {
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			ViewType? viewType = scheduler.ActiveViewType;
			AppointmentItem appointment = primaryViewModel.Appointment;
			AppointmentItem appointment2 = secondaryViewModel.Appointment;
			TimeSpan timeBetweenAppointmentStarts = appointment2.Start - appointment.Start;
			if(viewType == ViewType.MonthView) {
				DateTime start = primaryViewModel.Start + timeBetweenAppointmentStarts;
				secondaryViewModel.Start = start;
				secondaryViewModel.End = start + appointment2.Duration;
				return;
			}
			if(viewType == ViewType.TimelineView) {
				DateTime newStart = primaryViewModel.Start + timeBetweenAppointmentStarts;
				DateTime newEnd = newStart + appointment2.Duration;
				secondaryViewModel.Start = newStart;
				secondaryViewModel.End = newEnd;
				if(appointment2.AllDay)
					secondaryViewModel.AllDay = newEnd > newStart && newStart.TimeOfDay.Ticks == 0;
				return;
			}
			DateTimeRange activeViewTimeRange = layoutHitInfo.ViewModel.Interval;
			bool isPrimaryLongAppointment = appointment.AllDay || appointment.Duration >= TimeSpan.FromDays(1);
			bool isSecondaryLongAppointment = appointment2.AllDay || appointment2.Duration >= TimeSpan.FromDays(1);
			if(((DayViewBase)scheduler.ActiveView).ShowAllDayArea) {
				if(layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea) {
					// A long primary dropped on the all-day area on its original day of the month
					// leaves a short secondary at its original times, not all-day. Only the Day
					// component is compared, not the full date.
					if(isPrimaryLongAppointment && !isSecondaryLongAppointment && appointment.Start.Day == primaryViewModel.Start.Day) {
						secondaryViewModel.Start = appointment2.Start;
						secondaryViewModel.End = appointment2.End;
						secondaryViewModel.AllDay = false;
					}
					else {
						secondaryViewModel.Start = primaryViewModel.Start + timeBetweenAppointmentStarts;
						secondaryViewModel.End = secondaryViewModel.Start + appointment2.Duration;
						secondaryViewModel.AllDay = true;
					}
				}
				else {
					// A short primary with a long secondary: if the primary's start has not
					// changed, the secondary stays as it was and all-day. Otherwise it is shifted
					// and given the hit cell's duration.
					if(!isPrimaryLongAppointment && isSecondaryLongAppointment) {
						if(appointment.Start == primaryViewModel.Start) {
							secondaryViewModel.Start = appointment2.Start;
							secondaryViewModel.End = appointment2.End;
							secondaryViewModel.AllDay = true;
						}
						else {
							secondaryViewModel.Start = primaryViewModel.Start + timeBetweenAppointmentStarts;
							secondaryViewModel.End = secondaryViewModel.Start + activeViewTimeRange.Duration;
							secondaryViewModel.AllDay = false;
						}
					}
					else if(isPrimaryLongAppointment && isSecondaryLongAppointment) {
						// When both are long, the secondary takes the primary's new length, which
						// the primary may have already cut to one cell's duration.
						secondaryViewModel.Start = primaryViewModel.Start + timeBetweenAppointmentStarts;
						secondaryViewModel.End = secondaryViewModel.Start + (primaryViewModel.End - primaryViewModel.Start);
						secondaryViewModel.AllDay = false;
					}
					else {
						secondaryViewModel.Start = primaryViewModel.Start + timeBetweenAppointmentStarts;
						secondaryViewModel.End = secondaryViewModel.Start + appointment2.Duration;
						secondaryViewModel.AllDay = false;
					}
				}
				return;
			}
			// Without an all-day area the secondary is only shifted; its AllDay value is left
			// unchanged.
			secondaryViewModel.Start = primaryViewModel.Start + timeBetweenAppointmentStarts;
			secondaryViewModel.End = secondaryViewModel.Start + appointment2.Duration;
		}
		/// <summary>
		/// The order matters here. The hit info must be set before CreateMouseHitTime runs, and
		/// InitCore must create primaryViewModel first, because that method reads the scheduler
		/// through it. The .Value access below throws if no time can be mapped.
		/// </summary>
		internal void InternalInit(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, AppointmentItem pressedAppointment, ISchedulerHitInfo layoutHitInfo, DragDropEffects startEffects, DragDropEffects allowedEffects) {
			SetCurrentEffects(startEffects);
			SetLayoutHitInfo(layoutHitInfo);
			InitCore(scheduler, context, controller, pressedAppointment, allowedEffects);
			ISelectableInterval interval = layoutHitInfo.ViewModel;
			pressedResource = interval.Resource;
			secondaryViewModels = CreateInternalSecondaryViewModels(scheduler, pressedAppointment);
			mouseHitTime = CreateMouseHitTime().Value;
			DateTime pressedAppointmentStart = pressedAppointment.Start;
			// Offset and delta are taken once at the press and stay fixed for the whole drag.
			primaryOffset = pressedAppointmentStart - interval.Interval.Start;
			primaryDelta = MouseHitTime - pressedAppointmentStart;
			UpdateMouseHandler(scheduler);
			CreateCache();
		}
		/// <summary>
		/// No hit info, pressed resource, offset or delta is set here. External appointments
		/// therefore start at the cell start or at the pointer time itself.
		/// </summary>
		internal void ExternalInit(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, IEnumerable<AppointmentItem> appointments, DragDropEffects allowedEffects) {
			InitCore(scheduler, context, controller, appointments.First(), allowedEffects);
			primaryViewModel.IsExternalDragDrop = true;
			secondaryViewModels = CreateExternalSecondaryViewModels(scheduler, appointments.Skip(1));
			UpdateMouseHandler(scheduler);
			CreateCache();
		}
		/// <summary>
		/// The effects returned by StartInternalDragCore become currentEffects, and InternalFinish
		/// runs as soon as that call returns. IsDataManipulationAllowed stays false until Clear
		/// sets it back to true.
		/// </summary>
		internal void StartInternalDrag(ISchedulerHitInfo layoutHitInfo, DragDropEffects startEffects) {
			if(AreEffectsValid(startEffects)) {
				UpdateAppointmentDragDropEffects(startEffects);
				SetCurrentEffects(startEffects);
				SchedulerControl scheduler = primaryViewModel.Scheduler;
				scheduler.IsDataManipulationAllowed = false;
				// If the press point is not over a cell, no preview is computed, but the drag is
				// still started.
				if(HasCellHitInfo(layoutHitInfo)) {
					SetLayoutHitInfo(layoutHitInfo);
					canDrag = CanInternalDragCore();
					if(!canDrag)
						SetCurrentEffects(DragDropEffects.None);
				}
				IDataObject data = new DataObject(typeof(IEnumerable<AppointmentItem>), scheduler.SelectedAppointments);
				SetCurrentEffects(StartInternalDragCore(data));
				InternalFinish();
			}
			else {
				canDrag = false;
				SetCurrentEffects(DragDropEffects.None);
			}
		}
		internal void StartExternalDrag(ISchedulerHitInfo layoutHitInfo, DragDropEffects startEffects) {
			undoChanges = true;
			if(HasCellHitInfo(layoutHitInfo) && AreEffectsValid(startEffects)) {
				// Appointments that already exist are marked visually as moving; new ones are not
				// marked.
				if(!primaryViewModel.IsNewAppointment)
					UpdateAppointmentDragDropEffects(DragDropEffects.Move);
				SetLayoutHitInfo(layoutHitInfo);
				SetCurrentEffects(startEffects);
				canDrag = CanStartExternalDrag();
				if(canDrag) {
					primaryViewModel.Scheduler.IsDataManipulationAllowed = false;
					CreateDragResizeAppointments();
				}
				else
					SetCurrentEffects(DragDropEffects.None);
			}
			else {
				canDrag = false;
				SetCurrentEffects(DragDropEffects.None);
			}
		}
		/// <summary>
		/// Month view and snap mode pin the hit time to the cell's start; free mode maps the
		/// pointer and fails when no time can be mapped.
		/// </summary>
		bool CanStartExternalDrag() {
			if(IsSnapToCell) {
				mouseHitTime = layoutHitInfo.ViewModel.Interval.Start;
				return CanExternalDragCore();
			}
			DateTime? hitTime = CreateMouseHitTime();
			if(hitTime.HasValue) {
				mouseHitTime = hitTime.Value;
				return CanExternalDragCore();
			}
			return false;
		}
		/// <summary>
		/// Entering the scheduler always recomputes, even over the same cell; the overload that
		/// takes effects runs only when the effects changed.
		/// </summary>
		internal DragDropEffects InternalDragEnter(ISchedulerHitInfo layoutHitInfo, DragDropEffects currentEffects) {
			undoChanges = true;
			hasDrop = false;
			return this.currentEffects != currentEffects ? ContinueInternalDragCore(layoutHitInfo, currentEffects) : ContinueInternalDragCore(layoutHitInfo);
		}
		/// <summary>
		/// When neither the effects nor the hit position changed, nothing is recomputed; canDrag
		/// turns false to mean "nothing new" and the previous result is returned.
		/// </summary>
		internal DragDropEffects ContinueInternalDrag(ISchedulerHitInfo layoutHitInfo, DragDropEffects currentEffects) {
			undoChanges = true;
			hasDrop = false;
			if(this.currentEffects != currentEffects)
				return ContinueInternalDragCore(layoutHitInfo, currentEffects);
			if(!CheckEqualLayoutInfo(layoutHitInfo))
				return ContinueInternalDragCore(layoutHitInfo);
			canDrag = false;
			return ActualEffects;
		}
		/// <summary>
		/// Same short-circuit as the internal path. Otherwise the position is recomputed in order:
		/// the effects check, then the hit time, then the view models and the drag event.
		/// </summary>
		internal DragDropEffects ContinueExternalDrag(ISchedulerHitInfo layoutHitInfo, DragDropEffects currentEffects) {
			undoChanges = true;
			hasDrop = false;
			if(this.currentEffects == currentEffects && CheckEqualLayoutInfo(layoutHitInfo)) {
				canDrag = false;
				return ActualEffects;
			}
			SetLayoutHitInfo(layoutHitInfo);
			SetCurrentEffects(currentEffects);
			canDrag = AreEffectsValid(currentEffects) && CalculateHitTime() && CanExternalDragCore();
			if(canDrag) {
				if(!primaryViewModel.IsNewAppointment)
					UpdateAppointmentDragDropEffects(currentEffects);
				CreateDragResizeAppointments();
				return ActualEffects;
			}
			AbortDragDrop();
			return DragDropEffects.None;
		}
		/// <summary>
		/// Conflicts are computed even when the drag is refused. When it succeeds, the
		/// appointments' visual effects are updated to the new effects before previews are drawn.
		/// </summary>
		DragDropEffects ContinueInternalDragCore(ISchedulerHitInfo layoutHitInfo, DragDropEffects currentEffects) {
			SetLayoutHitInfo(layoutHitInfo);
			SetCurrentEffects(currentEffects);
			canDrag = CanContinueInternalDrag();
			CalculateConflicts();
			if(canDrag) {
				UpdateAppointmentDragDropEffects(currentEffects);
				CreateDragResizeAppointments();
				return ActualEffects;
			}
			undoChanges = true;
			AbortDragDrop();
			return DragDropEffects.None;
		}
		DragDropEffects ContinueInternalDragCore(ISchedulerHitInfo layoutHitInfo) {
			SetLayoutHitInfo(layoutHitInfo);
			canDrag = CanContinueInternalDrag();
			CalculateConflicts();
			if(canDrag) {
				CreateDragResizeAppointments();
				return ActualEffects;
			}
			undoChanges = true;
			AbortDragDrop();
			return DragDropEffects.None;
		}
		/// <summary>
		/// Each view model is checked against the edited appointments of every dragged view model,
		/// so appointments in one drag are weighed against each other.
		/// </summary>
		void CalculateConflicts() {
			List<AppointmentItem> appointments = ViewModels.Select(vm => vm.EditedAppointment).ToList();
			foreach(AppointmentDragResizeViewModel viewModel in ViewModels) {
				viewModel.CalculateConflicts(appointments);
			}
		}
		/// <summary>
		/// The delegate reads DragResizeViewModels each time it is called, so it sees whatever list
		/// is published then.
		/// </summary>
		void CreateCache() {
			cache = new AppointmentsCache(x => AppointmentDragResizeCalculationHelper.GetAppointments(primaryViewModel.Scheduler.MouseHandler.DragResizeViewModels, x));
		}
		void InitCore(SchedulerControl scheduler, MouseInputContext context, SchedulerMouseInputStateController controller, AppointmentItem primaryAppointment, DragDropEffects allowedEffects) {
			this.context = context;
			this.controller = controller;
			this.allowedEffects = allowedEffects;
			primaryViewModel = CreateViewModel(scheduler, primaryAppointment);
		}
		void ClearDragAppointments() {
			VisualData.ClearDragResizeAppointments();
		}
		void SetCurrentEffects(DragDropEffects value) {
			currentEffects = value;
		}
		/// <summary>
		/// The primary view model always comes first in the published list; the secondaries, if
		/// any, follow.
		/// </summary>
		void UpdateMouseHandler(SchedulerControl scheduler) {
			if(primaryViewModel == null)
				return;
			if(secondaryViewModels != null) {
				scheduler.MouseHandler.DragResizeViewModels = Enumerable.Concat(primaryViewModel.Yield(), secondaryViewModels);
			}
			else {
				scheduler.MouseHandler.DragResizeViewModels = primaryViewModel.Yield();
			}
		}
		/// <summary>
		/// Clears the previews and reports None without clearing the view models, so a later
		/// continue call can still recover.
		/// </summary>
		void AbortDragDrop() {
			ClearDragAppointments();
			SetCurrentEffects(DragDropEffects.None);
		}
		/// <summary>
		/// True means the pointer is over an equivalent target, so no recalculation is needed. In
		/// free mode the position inside a cell matters, so Timeline and the other non-Month views
		/// return false.
		/// </summary>
		bool CheckEqualLayoutInfo(ISchedulerHitInfo layoutHitInfo) {
			if(this.layoutHitInfo == null || layoutHitInfo == null)
				return false;
			if(primaryViewModel.Scheduler.ActiveViewType == ViewType.TimelineView) {
				if(primaryViewModel.Scheduler.AppointmentDragMode != AppointmentDragResizeMode.SnapToCell)
					return false;
				ISelectableInterval intervalViewModel = this.layoutHitInfo.ViewModel;
				ISelectableInterval layoutInfoViewModel = layoutHitInfo.ViewModel;
				// Timeline cells are compared by interval and resource; Month and the other views
				// compare the hit element itself.
				return intervalViewModel.Interval == layoutInfoViewModel.Interval && intervalViewModel.Resource == layoutInfoViewModel.Resource;
			}
			if(primaryViewModel.Scheduler.ActiveViewType == ViewType.MonthView)
				return this.layoutHitInfo.Element == layoutHitInfo.Element;
			return primaryViewModel.Scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell && this.layoutHitInfo.Element == layoutHitInfo.Element;
		}
		bool AreEffectsValid(DragDropEffects effects) {
			return AreEffectsValid(effects, allowedEffects);
		}
		bool CanContinueInternalDrag() {
			return AreEffectsValid(currentEffects) && CalculateHitTime() && CanInternalDragCore();
		}
		bool CanInternalDragCore() {
			// Short-circuits, so the drag event is raised only after both calculations have
			// succeeded.
			return CalculateInternalPrimaryViewModel() && CalculateInternalSecondaryViewModels() && CanDragFromEvent();
		}
		bool CanExternalDragCore() {
			return CalculateExternalPrimaryViewModel() && CalculateExternalSecondaryViewModels() && CanDragFromEvent();
		}
		/// <summary>
		/// Ungrouped views, and appointments with no resource, are moved only in time. Otherwise
		/// the target cell's resource decides how the appointment's resources change.
		/// </summary>
		bool CalculateInternalPrimaryViewModel() {
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			if(scheduler.ActualGroupType == SchedulerGroupType.None || primaryViewModel.Appointment.HasEmptyResource())
				return CalculatePrimaryViewModel();
			ResourceItem layoutResource = layoutHitInfo.ViewModel.Resource;
			// Back over the pressed resource, the appointment gets its original resources back.
			if(pressedResource.Equals(layoutResource)) {
				primaryViewModel.InitResources();
				return CalculatePrimaryViewModel();
			}
			else if(!primaryViewModel.HasSeveralSourceResources) {
				if(!primaryViewModel.AllowAppointmentDragBetweenResources)
					return false;
				primaryViewModel.ChangeResource(layoutResource);
				return CalculatePrimaryViewModel();
			}
			else if(scheduler.KeepResourceDistanceOnAppointmentDrag) {
				if(!primaryViewModel.AllowAppointmentDragBetweenResources)
					return false;
				IEnumerable<ResourceItem> resources = CreateResources(scheduler.VisibleResources, primaryViewModel.GetSourceResources(), layoutResource);
				primaryViewModel.ChangeResources(resources);
				return CalculatePrimaryViewModel();
			}
			else if(primaryViewModel.Appointment.ResourceIds.Contains(layoutResource.Id)) {
				primaryViewModel.InitResources();
				return CalculatePrimaryViewModel();
			}
			else {
				if(!primaryViewModel.AllowAppointmentDragBetweenResources)
					return false;
				primaryViewModel.ChangeResource(layoutResource);
				return CalculatePrimaryViewModel();
			}
		}
		IEnumerable<ResourceItem> CreateResources(IList<ResourceItem> visibleResources, IEnumerable<ResourceItem> oldResources, ResourceItem newResource) {
			return AppointmentDragResizeCalculationHelper.CreateResources(visibleResources, oldResources, pressedResource, newResource);
		}
		bool CalculateInternalSecondaryViewModels() {
			if(secondaryViewModels == null)
				return true;
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			// Only exactly Copy counts as copying; Move|Copy is treated as a move.
			bool copyAppointment = currentEffects == DragDropEffects.Copy;
			if(scheduler.ActualGroupType == SchedulerGroupType.None) {
				foreach(AppointmentDragResizeViewModel viewModel in secondaryViewModels)
					if(!CalculateSecondaryViewModel(viewModel, copyAppointment))
						return false;
				return true;
			}
			IList<ResourceItem> visibleResources = scheduler.VisibleResources;
			ResourceItem layoutResource = layoutHitInfo.ViewModel.Resource;
			if(scheduler.KeepResourceDistanceOnAppointmentDrag) {
				foreach(AppointmentDragResizeViewModel viewModel in secondaryViewModels) {
					if(!CreateInternalSecondaryResourcesOnKeepDistance(visibleResources, viewModel, layoutResource))
						return false;
					if(!CalculateSecondaryViewModel(viewModel, copyAppointment))
						return false;
				}
				return true;
			}
			foreach(AppointmentDragResizeViewModel viewModel in secondaryViewModels) {
				if(!CreateInternalSecondaryResourcesFromLayout(viewModel, layoutResource))
					return false;
				if(!CalculateSecondaryViewModel(viewModel, copyAppointment))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Keeps the original resources when the target is the pressed resource or one the
		/// appointment already has. Otherwise it moves to the target if allowed; returning false
		/// refuses the whole drag.
		/// </summary>
		bool CreateInternalSecondaryResourcesFromLayout(AppointmentDragResizeViewModel viewModel, ResourceItem layoutResource) {
			if(viewModel.Appointment.HasEmptyResource())
				return true;
			if(pressedResource.Equals(layoutResource) || viewModel.Appointment.ResourceIds.Contains(layoutResource.Id)) {
				viewModel.InitResources();
				return true;
			}
			if(!viewModel.AllowAppointmentDragBetweenResources)
				return false;
			viewModel.ChangeResource(layoutResource);
			return true;
		}
		/// <summary>
		/// Any move away from the pressed resource needs permission. Several resources are remapped
		/// as a set; a single one goes through CreateResource with the pressed and target
		/// resources.
		/// </summary>
		bool CreateInternalSecondaryResourcesOnKeepDistance(IList<ResourceItem> visibleResources, AppointmentDragResizeViewModel viewModel, ResourceItem layoutResource) {
			if(viewModel.Appointment.HasEmptyResource())
				return true;
			if(pressedResource.Equals(layoutResource)) {
				viewModel.InitResources();
				return true;
			}
			if(!viewModel.AllowAppointmentDragBetweenResources)
				return false;
			if(viewModel.HasSeveralSourceResources) {
				IEnumerable<ResourceItem> resources = CreateResources(visibleResources, viewModel.GetSourceResources(), layoutResource);
				viewModel.ChangeResources(resources);
			}
			else {
				ResourceItem newResource = AppointmentDragResizeCalculationHelper.CreateResource(visibleResources, viewModel.SourceResource, pressedResource, layoutResource);
				viewModel.ChangeResource(newResource);
			}
			return true;
		}
		bool CalculateExternalPrimaryViewModel() {
			if(primaryViewModel.Scheduler.ActualGroupType == SchedulerGroupType.None)
				return CalculatePrimaryViewModel();
			// When grouped, an external primary takes the target cell's resource; when ungrouped,
			// its resource is left alone.
			primaryViewModel.ChangeResource(layoutHitInfo.ViewModel.Resource);
			return CalculatePrimaryViewModel();
		}
		bool CalculateExternalSecondaryViewModels() {
			if(secondaryViewModels == null)
				return true;
			// Ungrouped secondaries get the empty resource, unlike the primary, which keeps its
			// own in that case.
			ResourceItem layoutResource = primaryViewModel.Scheduler.ActualGroupType == SchedulerGroupType.None ? ResourceItemEmpty.Resource : layoutHitInfo.ViewModel.Resource;
			bool copyAppointment = currentEffects == DragDropEffects.Copy;
			foreach(AppointmentDragResizeViewModel viewModel in secondaryViewModels) {
				viewModel.ChangeResource(layoutResource);
				if(!CalculateSecondaryViewModel(viewModel, copyAppointment))
					return false;
			}
			return true;
		}
		bool CalculatePrimaryViewModel() {
			ChangePrimaryViewModelTime();
			// Time is set first, and then the view model tries to build its edited appointment; a
			// false result refuses the drag.
			return CalculateEditedAppointment(primaryViewModel, currentEffects == DragDropEffects.Copy);
		}
		bool CalculateSecondaryViewModel(AppointmentDragResizeViewModel secondaryViewModel, bool copyAppointment) {
			ChangeSecondaryViewModelTime(secondaryViewModel);
			return CalculateEditedAppointment(secondaryViewModel, copyAppointment);
		}
		bool CalculateEditedAppointment(AppointmentDragResizeViewModel viewModel, bool copyAppointment) {
			viewModel.CopyAppointment = copyAppointment;
			return viewModel.TryCalculateEditedAppointment();
		}
		/// <summary>
		/// Returns null when at most one appointment is selected, or when every selected item is
		/// the pressed appointment.
		/// </summary>
		IEnumerable<AppointmentDragResizeViewModel> CreateInternalSecondaryViewModels(SchedulerControl scheduler, AppointmentItem pressedAppointment) {
			IList<AppointmentItem> selectedAppointments = scheduler.SelectedAppointments;
			if(selectedAppointments == null || selectedAppointments.Count <= 1)
				return null;
			IEnumerable<AppointmentItem> appointments = selectedAppointments.Where(a => pressedAppointment != a);
			if(scheduler.KeepResourceDistanceOnAppointmentDrag || scheduler.ActualGroupType == SchedulerGroupType.None) {
				if(appointments == null)
					return null;
				List<AppointmentDragResizeViewModel> result = new List<AppointmentDragResizeViewModel>();
				foreach(AppointmentItem appointment in appointments)
					result.Add(CreateViewModel(scheduler, appointment));
				return result.Count != 0 ? result : null;
			}
			ResourceItem layoutResource = layoutHitInfo.ViewModel.Resource;
			List<AppointmentDragResizeViewModel> items = new List<AppointmentDragResizeViewModel>();
			foreach(AppointmentItem appointment in appointments) {
				AppointmentDragResizeViewModel dragResizeViewModel = CreateViewModel(scheduler, appointment);
				// Grouped without KeepResourceDistance: a secondary that has a resource but not
				// the target's is reassigned when it is created. This branch can return an empty
				// list rather than null.
				if(!dragResizeViewModel.Resource.Id.Equals(ResourceItemEmpty.Id) && !dragResizeViewModel.Resources.Contains(layoutResource))
					dragResizeViewModel.Resource = layoutResource;
				items.Add(dragResizeViewModel);
			}
			return items;
		}
		/// <summary>
		/// Called with Skip(1), so a single dropped appointment yields null.
		/// </summary>
		IEnumerable<AppointmentDragResizeViewModel> CreateExternalSecondaryViewModels(SchedulerControl scheduler, IEnumerable<AppointmentItem> appointments) {
			if(appointments == null)
				return null;
			List<AppointmentDragResizeViewModel> result = new List<AppointmentDragResizeViewModel>();
			foreach(AppointmentItem appointment in appointments) {
				AppointmentDragResizeViewModel dragResizeViewModel = CreateViewModel(scheduler, appointment);
				dragResizeViewModel.IsExternalDragDrop = true;
				result.Add(dragResizeViewModel);
			}
			return result.Count != 0 ? result : null;
		}
		AppointmentDragResizeViewModel CreateViewModel(SchedulerControl scheduler, AppointmentItem appointment) {
			return scheduler.WindowsBehavior.CreateDragResizeViewModel(appointment);
		}
		/// <summary>
		/// By default this hands the data and the allowed effects to the scheduler's DoDragDrop,
		/// and its result becomes the current effects.
		/// </summary>
		internal virtual DragDropEffects StartInternalDragCore(IDataObject data) {
			return primaryViewModel.Scheduler.DoDragDrop(data, allowedEffects);
		}
		/// <summary>
		/// Handlers of the drag event can veto through Allow. Either way, each view model then gets
		/// its occurrence conversion flag from CompatibilitySettings.
		/// </summary>
		bool CanDragFromEvent() {
			AppointmentItemDragDropEventArgs args = CreateDragDropArgs();
			primaryViewModel.Scheduler.RaiseAppointmentDrag(args);
			UpdateViewModelsAfterEvent(args);
			return args.Allow;
		}
		bool CanDropFromEvent() {
			AppointmentItemDragDropEventArgs args = CreateDragDropArgs();
			primaryViewModel.Scheduler.RaiseAppointmentDrop(args);
			UpdateViewModelsAfterEvent(args);
			return args.Allow;
		}
		void UpdateViewModelsAfterEvent(AppointmentItemDragDropEventArgs args) {
			foreach(AppointmentDragResizeViewModel viewModel in args.ViewModels)
				viewModel.ConvertOccurrenceToNormalWhenResourceChanged = CompatibilitySettings.ConvertOccurrenceToNormalWhenDragBetweenResources;
		}
		/// <summary>
		/// The args carry a snapshot of the view models, the target cell's interval and resource,
		/// the external flag and the primary's copy flag.
		/// </summary>
		AppointmentItemDragDropEventArgs CreateDragDropArgs() {
			ReadOnlyCollection<AppointmentDragResizeViewModel> viewModels = new ReadOnlyCollection<AppointmentDragResizeViewModel>(ViewModels.ToList());
			ISelectableInterval intervalViewModel = layoutHitInfo.ViewModel;
			return new AppointmentItemDragDropEventArgs(viewModels, intervalViewModel.Interval, intervalViewModel.Resource, primaryViewModel.IsExternalDragDrop, primaryViewModel.CopyAppointment);
		}
		/// <summary>
		/// Forces one final recalculation with the drop's copy flag, then recounts conflicts for
		/// the selection step.
		/// </summary>
		void ForceCalculateEditedAppointments(bool copyAppointment) {
			foreach(AppointmentDragResizeViewModel viewModel in ViewModels) {
				viewModel.CopyAppointment = copyAppointment;
				viewModel.ForceCalculateEditedAppointment();
			}
			CalculateConflicts();
		}
		internal void UpdateAppointmentDragDropEffects(DragDropEffects effects) {
			VisualData.UpdateAppointmentsDragDropEffects(effects);
		}
		/// <summary>
		/// Resets the scheduler: previews removed, editing allowed again, in-place editor closed,
		/// view models unpublished. All flags return to their idle values, so a second finish call
		/// returns at once.
		/// </summary>
		void Clear() {
			ClearDragAppointments();
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			scheduler.IsDataManipulationAllowed = true;
			scheduler.InplaceEditorController.Close();
			scheduler.MouseHandler.DragResizeViewModels = null;
			canDrag = false;
			canFinish = false;
			hasDrop = false;
			undoChanges = true;
		}
		/// <summary>
		/// An uncommitted Move that never dropped here deletes the source appointments, if deletion
		/// is allowed; an uncommitted drag otherwise reselects them. A committed drop selects the
		/// changed appointments.
		/// </summary>
		internal virtual void InternalFinish() {
			if(!canFinish)
				return;
			if(undoChanges) {
				IEnumerable<AppointmentItem> appointments = GetSourceAppointments();
				SchedulerControl scheduler = primaryViewModel.Scheduler;
				if(currentEffects == DragDropEffects.Move && !hasDrop && AppointmentItemOperationHelper.CanDeleteAppointments(scheduler, appointments.ToList())) {
					foreach(AppointmentItem appointment in appointments)
						scheduler.RemoveAppointment(appointment);
				}
				else
					SelectAppointments(appointments);
			}
			else if(currentEffects != DragDropEffects.None && hasDrop)
				SelectChangedAppointmentsAndCells();
			else
				SelectAppointments(GetSourceAppointments());
			UpdateAppointmentDragDropEffects(System.Windows.DragDropEffects.None);
			Clear();
		}
		/// <summary>
		/// Unlike the internal path, an uncommitted external drag removes nothing and selects
		/// nothing.
		/// </summary>
		internal void ExternalFinish() {
			if(!canFinish)
				return;
			if(!primaryViewModel.IsNewAppointment)
				UpdateAppointmentDragDropEffects(System.Windows.DragDropEffects.None);
			if(!undoChanges)
				SelectAppointments(CreateChangedAppointments());
			Clear();
		}
		/// <summary>
		/// Drop effects that are invalid only reset the visuals. The drop event can still veto. An
		/// external new appointment is recalculated and selected without touching its visual
		/// effects.
		/// </summary>
		internal void FinishFromCommand(DragDropEffects dropEffects) {
			canFinish = true;
			if(AreEffectsValid(dropEffects)) {
				SetCurrentEffects(dropEffects);
				if(dropEffects != DragDropEffects.None && CanDropFromEvent()) {
					if(primaryViewModel.IsExternalDragDrop && primaryViewModel.IsNewAppointment) {
						ForceCalculateEditedAppointments(dropEffects == DragDropEffects.Copy);
						SelectAppointments(CreateChangedAppointments());
					}
					else {
						UpdateAppointmentDragDropEffects(System.Windows.DragDropEffects.None);
						ForceCalculateEditedAppointments(dropEffects == DragDropEffects.Copy);
						SelectChangedAppointmentsAndCells();
					}
				}
				else if(primaryViewModel.IsExternalDragDrop == false)
					SelectAppointments(GetSourceAppointments());
			}
			else
				UpdateAppointmentDragDropEffects(System.Windows.DragDropEffects.None);
			Clear();
			// This is the only finish path that returns the input controller to its default state.
			controller.SwitchToDefaultState(primaryViewModel.Scheduler, context);
		}
		/// <summary>
		/// Acts only in the state Drop leaves when it opens the menu (canFinish and undoChanges
		/// both false, internal drag). Once FinishFromCommand has run, Clear has reset undoChanges
		/// to true, so this returns early.
		/// </summary>
		internal void FinishForContextMenuClosed() {
			if(canFinish || undoChanges || primaryViewModel.IsExternalDragDrop)
				return;
			SelectAppointments(GetSourceAppointments());
			UpdateAppointmentDragDropEffects(DragDropEffects.None);
			Clear();
		}
		/// <summary>
		/// Sets hasDrop first, so InternalFinish knows the drag ended here.
		/// </summary>
		internal void Drop(bool showContextMenu) {
			hasDrop = true;
			// Invalid effects, a target that is not a cell, or all appointments in conflict give
			// up the drop and clear its previews.
			if(!AreEffectsValid(currentEffects) || !HasCellLayoutHitInfo || HasAllConflicts) {
				undoChanges = true;
				ClearDragAppointments();
			}
			else if(showContextMenu)
				{
					// The choice is deferred to the menu: canFinish false makes InternalFinish and
					// ExternalFinish return early, leaving FinishFromCommand or
					// FinishForContextMenuClosed to finish.
					undoChanges = false;
					canFinish = false;
					OpenContextMenu();
				}
			else {
				// A direct drop commits unless the drop event vetoes it.
				canFinish = true;
				if(!CanDropFromEvent()) {
					undoChanges = true;
					AbortDragDrop();
				}
				else
					undoChanges = false;
			}
		}
		/// <summary>
		/// Restores the selection and the visuals but leaves the drag state for a finish call to
		/// clear.
		/// </summary>
		internal void QueryCancelDrag() {
			SelectAppointments(GetSourceAppointments());
			UpdateAppointmentDragDropEffects(DragDropEffects.None);
		}
		/// <summary>
		/// Hands this controller to the mouse handler before opening the menu, so the menu's
		/// outcome can be routed back to it.
		/// </summary>
		internal virtual void OpenContextMenu() {
			ClearDragAppointments();
			SchedulerMouseInputHandler handler = primaryViewModel.Scheduler.MouseHandler;
			handler.CacheLegacyDragController(this);
			primaryViewModel.Scheduler.MouseHandler.OpenAppointmentDragContextMenu();
		}
		/// <summary>
		/// Returns an empty sequence once Clear has unpublished the view models, so it must be
		/// called before Clear.
		/// </summary>
		IEnumerable<AppointmentItem> CreateChangedAppointments() {
			IEnumerable<AppointmentDragResizeViewModel> viewModels = ViewModels;
			if(viewModels == null)
				return Enumerable.Empty<AppointmentItem>();
			List<AppointmentItem> appointments = new List<AppointmentItem>();
			foreach(AppointmentDragResizeViewModel viewModel in viewModels)
				appointments.Add(viewModel.GetChangedAppointment());
			return appointments;
		}
		/// <summary>
		/// Reads ViewModels when called, and that list is null after Clear, so callers take it
		/// before clearing.
		/// </summary>
		IEnumerable<AppointmentItem> GetSourceAppointments() {
			return from vm in ViewModels select vm.Appointment;
		}
		/// <summary>
		/// Day-based views and drops on the all-day area select the target cell; drops into Month
		/// or Timeline time cells select each changed appointment's own range.
		/// </summary>
		void SelectChangedAppointmentsAndCells() {
			if(ShouldSelectCellsFromLayout)
				SelectChangedAppointmentsAndCellsFromCellSelection();
			else
				SelectChangedAppointmentsAndCellsCore();
		}
		/// <summary>
		/// Selects nothing when the primary conflicts; secondaries with conflicts are left out. The
		/// selection starts from the primary's range and resource.
		/// </summary>
		void SelectChangedAppointmentsAndCellsCore() {
			if(primaryViewModel.HasConflicts)
				return;
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			IList<AppointmentItem> appointments = scheduler.SelectedAppointments;
			appointments.Clear();
			CellSelectionController cellSelectionController = scheduler.CellSelectionController;
			AppointmentItem primaryChanged = primaryViewModel.GetChangedAppointment();
			appointments.Add(primaryChanged);
			DateTimeRange primaryRange = primaryChanged.Interval;
			if(primaryRange != DateTimeRange.Empty)
				cellSelectionController.SetSelection(primaryRange, primaryViewModel.Resource);
			if(secondaryViewModels == null)
				return;
			foreach(AppointmentDragResizeViewModel viewModel in secondaryViewModels) {
				if(!viewModel.HasConflicts) {
					AppointmentItem changed = viewModel.GetChangedAppointment();
					appointments.Add(changed);
					DateTimeRange interval = changed.Interval;
					if(interval != DateTimeRange.Empty)
						cellSelectionController.ContinueSelection(interval, false);
				}
			}
		}
		/// <summary>
		/// Selects the target cell's range once for the primary and again for each non-conflicting
		/// secondary; the primary's conflicts are not checked here.
		/// </summary>
		void SelectChangedAppointmentsAndCellsFromCellSelection() {
			ISelectableInterval modelInterval = layoutHitInfo.ViewModel;
			if(modelInterval == null || modelInterval is EmptySelectableInterval)
				return;
			DateTimeRange timeRange = modelInterval.Interval;
			if(timeRange.IsEmpty || !timeRange.IsValid)
				return;
			SchedulerControl scheduler = primaryViewModel.Scheduler;
			IList<AppointmentItem> appointments = scheduler.SelectedAppointments;
			appointments.Clear();
			ResourceItem resource = modelInterval.Resource;
			CellSelectionController cellSelectionController = scheduler.CellSelectionController;
			appointments.Add(primaryViewModel.GetChangedAppointment());
			cellSelectionController.SetSelection(timeRange, resource);
			if(secondaryViewModels == null)
				return;
			foreach(AppointmentDragResizeViewModel viewModel in secondaryViewModels) {
				if(!viewModel.HasConflicts) {
					appointments.Add(viewModel.GetChangedAppointment());
					cellSelectionController.ContinueSelection(timeRange, false);
				}
			}
		}
		/// <summary>
		/// Rebuilt before each preview. A null interval collection leaves an empty list, which is
		/// passed to the cache anyway; day views also reprocess their cells.
		/// </summary>
		void UpdateCache() {
			cache.Clear();
			visibleIntervals.Clear();
			SchedulerViewBase viewBase = (SchedulerViewBase)primaryViewModel.Scheduler.ActiveView;
			TimeIntervalCollection intervals = viewBase.InnerActualVisibleIntervals;
			if(intervals != null) {
				visibleIntervals.AddRange(intervals.Select(x => DateTimeRangeHelper.ToDateTimeRange(x)));
				cache.UpdateIntervals(visibleIntervals);
			}
			else
				cache.UpdateIntervals(visibleIntervals);
			if(viewBase is DayViewBase)
				VisualData.ProcessCells();
		}
		void CreateDragResizeAppointments() {
			UpdateCache();
			VisualData.CalculateDragResizeAppointments(cache);
		}
		void SelectAppointments(IEnumerable<AppointmentItem> appointments) {
			primaryViewModel.Scheduler.AppointmentSelectionController.SelectAppointments(appointments);
		}
		DevExpress.Xpf.Scheduling.VisualData.ViewVisualData VisualData { get { return (DevExpress.Xpf.Scheduling.VisualData.ViewVisualData)primaryViewModel.Scheduler.ActiveView.VisualData; } }
		IEnumerable<AppointmentDragResizeViewModel> ViewModels { get { return primaryViewModel.Scheduler.MouseHandler.DragResizeViewModels; } }
		/// <summary>
		/// Month view counts as snapping whatever AppointmentDragMode is set to.
		/// </summary>
		bool IsSnapToCell {
			get {
				return primaryViewModel.Scheduler.ActiveViewType == ViewType.MonthView || primaryViewModel.Scheduler.AppointmentDragMode == AppointmentDragResizeMode.SnapToCell;
			}
		}
		/// <summary>
		/// True for any view other than Timeline and Month, and for any hit on the all-day area.
		/// </summary>
		bool ShouldSelectCellsFromLayout {
			get {
				return (primaryViewModel.Scheduler.ActiveViewType != ViewType.TimelineView && primaryViewModel.Scheduler.ActiveViewType != ViewType.MonthView) || layoutHitInfo.HitTestType == SchedulerHitTestType.AllDayArea;
			}
		}
		bool HasCellLayoutHitInfo { get { return HasCellHitInfo(layoutHitInfo); } }
	}
}
