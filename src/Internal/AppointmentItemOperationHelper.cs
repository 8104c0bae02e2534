/*
 * Decides whether appointments may be created, resized, edited in place, copied, edited, deleted
 * or dragged, and finds the appointments that a changed or dragged appointment would overlap. Most
 * checks start from a scheduler Allow flag and CheckValidRange on the interval. If a custom
 * handler is attached, that value becomes the default Allow in the event args, and the handler's
 * final value is returned. Conflict searches skip the source item, expand patterns into
 * occurrences and exceptions through the collection's PatternController, and filter by resources
 * and intervals. The list is then returned, passed to the conflicts event, or replaced by an empty
 * one when conflicts are allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
using ResourceIds = System.Collections.ObjectModel.Collection<object>;

namespace DevExpress.Xpf.Scheduling.Internal {
	static class AppointmentItemOperationHelper {
		/// <summary>
		/// In a SchedulerViewBase view the selected interval must be non-empty. With allDay set,
		/// the interval is first sent through a TimeInterval built with the all-day flag and back,
		/// and then the range and create checks run. Any other view type skips the interval and
		/// asks only the create flag or event.
		/// </summary>
		public static bool CanCreateAppointment(SchedulerControl scheduler, bool allDay, bool isRecurrent) {
			if (scheduler == null)
				return false;
			SchedulerViewBase viewBase = scheduler.ActiveView as SchedulerViewBase;
			if (viewBase != null) {
				DateTimeRange interval = scheduler.SelectedInterval;
				if (interval.IsEmpty)
					return false;
				if (allDay)
					interval = DateTimeRangeHelper.ToDateTimeRange(DateTimeRangeHelper.ToTimeInterval(interval, allDay));
				return CanCreateAppointment(scheduler, interval, isRecurrent);
			}
			return CanCreateAppointment(scheduler, isRecurrent);
		}
		/// <summary>
		/// Fails on an invalid range or a create veto. After that, only bound appointment data can
		/// refuse, and only for a recurrent appointment whose mappings lack recurrence support.
		/// Example: with bound items, no recurrence mapping and isRecurrent true the result is
		/// false; with isRecurrent false it is true.
		/// </summary>
		public static bool CanCreateAppointment(SchedulerControl scheduler, DateTimeRange interval, bool isRecurrent) {
			if (scheduler == null || !scheduler.CheckValidRange(interval) || !CanCreateAppointment(scheduler, isRecurrent))
				return false;
			return (!scheduler.AppointmentItems.IsBound) || scheduler.DataSource.AppointmentMappings.SupportsRecurrence || (!isRecurrent);
		}
		/// <summary>
		/// Resize, in-place edit and drag between resources share one shape. The default answer is
		/// the Allow flag and a valid interval, and an attached handler sees that as args.Allow and
		/// may overturn it either way.
		/// </summary>
		public static bool CanResizeAppointment(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler.HasCustomAllowAppointmentResizeEvent) {
				AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
				args.Allow = scheduler.AllowAppointmentResize && scheduler.CheckValidRange(appointment.Interval);
				scheduler.RaiseCustomAllowAppointmentResize(args);
				return args.Allow;
			} else
				return scheduler.AllowAppointmentResize && scheduler.CheckValidRange(appointment.Interval);
		}
		public static bool CanInplaceEditorShow(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler.HasCustomAllowInplaceEditorEvent) {
				AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
				args.Allow = scheduler.AllowInplaceEditor && scheduler.CheckValidRange(appointment.Interval);
				scheduler.RaiseCustomAllowInplaceEditor(args);
				return args.Allow;
			} else
				return scheduler.AllowInplaceEditor && scheduler.CheckValidRange(appointment.Interval);
		}
		/// <summary>
		/// Copy, edit and delete send the event case through private helpers, so the list checks
		/// below raise the same event for each item.
		/// </summary>
		public static bool CanCopyAppointment(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler.HasCustomAllowAppointmentCopyEvent)
				return CanCopyAppointmentFromEvent(scheduler, appointment);
			return scheduler.AllowAppointmentCopy && scheduler.CheckValidRange(appointment.Interval);
		}
		public static bool CanEditAppointment(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler.HasCustomAllowAppointmentEditEvent)
				return CanEditAppointmentFromEvent(scheduler, appointment);
			return scheduler.AllowAppointmentEdit && scheduler.CheckValidRange(appointment.Interval);
		}
		public static bool CanDeleteAppointment(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler.HasCustomAllowAppointmentDeleteEvent)
				return CanDeleteAppointmentFromEvent(scheduler, appointment);
			return scheduler.AllowAppointmentDelete && scheduler.CheckValidRange(appointment.Interval);
		}
		public static bool CanDragAppointmentBetweenResources(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler.HasCustomAllowAppointmentDragBetweenResourcesEvent) {
				AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
				args.Allow = scheduler.AllowAppointmentDragBetweenResources && scheduler.CheckValidRange(appointment.Interval);
				scheduler.RaiseCustomAllowAppointmentDragBetweenResources(args);
				return args.Allow;
			} else
				return scheduler.AllowAppointmentDragBetweenResources && scheduler.CheckValidRange(appointment.Interval);
		}
		/// <summary>
		/// An empty list is refused. Items are checked in order and the first refusal returns
		/// false, so the handler is not raised for later items. With three items and the second
		/// vetoed, the handler is raised twice.
		/// </summary>
		public static bool CanCopyAppointments(SchedulerControl scheduler, IList<AppointmentItem> appointments) {
			int count = appointments.Count;
			if (count == 0)
				return false;
			if (scheduler.HasCustomAllowAppointmentCopyEvent) {
				for (int i = 0; i < count; i++)
					if (!CanCopyAppointmentFromEvent(scheduler, appointments[i]))
						return false;
				return true;
			} else {
				// Without a handler the flag is read inside the loop, so a false flag fails at the
				// first item. Otherwise each interval must pass CheckValidRange.
				for (int i = 0; i < count; i++)
					if (!scheduler.AllowAppointmentCopy || !scheduler.CheckValidRange(appointments[i].Interval))
						return false;
				return true;
			}
		}
		/// <summary>
		/// Same walk as the copy check, using the edit flag and edit event.
		/// </summary>
		public static bool CanEditAppointments(SchedulerControl scheduler, IList<AppointmentItem> appointments) {
			int count = appointments.Count;
			if (count == 0)
				return false;
			if (scheduler.HasCustomAllowAppointmentEditEvent) {
				for (int i = 0; i < count; i++)
					if (!CanEditAppointmentFromEvent(scheduler, appointments[i]))
						return false;
				return true;
			}
			else {
				for (int i = 0; i < count; i++)
					if (!scheduler.AllowAppointmentEdit || !scheduler.CheckValidRange(appointments[i].Interval))
						return false;
				return true;
			}
		}
		/// <summary>
		/// Same walk, with the delete flag and delete event.
		/// </summary>
		public static bool CanDeleteAppointments(SchedulerControl scheduler, IList<AppointmentItem> appointments) {
			int count = appointments.Count;
			if (count == 0)
				return false;
			if (scheduler.HasCustomAllowAppointmentDeleteEvent) {
				for (int i = 0; i < count; i++)
					if (!CanDeleteAppointmentFromEvent(scheduler, appointments[i]))
						return false;
				return true;
			}
			else {
				for (int i = 0; i < count; i++)
					if (!scheduler.AllowAppointmentDelete || !scheduler.CheckValidRange(appointments[i].Interval))
						return false;
				return true;
			}
		}
		/// <summary>
		/// Same walk, with the drag flag and drag event.
		/// </summary>
		public static bool CanDragAppointments(SchedulerControl scheduler, IList<AppointmentItem> appointments) {
			int count = appointments.Count;
			if (count == 0)
				return false;
			if (scheduler.HasCustomAllowAppointmentDragEvent) {
				for (int i = 0; i < count; i++)
					if (!CanDragAppointmentFromEvent(scheduler, appointments[i]))
						return false;
				return true;
			} else {
				for (int i = 0; i < count; i++)
					if (!scheduler.AllowAppointmentDrag || !scheduler.CheckValidRange(appointments[i].Interval))
						return false;
				return true;
			}
		}
		/// <summary>
		/// True when the appointment collection is writable, or otherwise when the data source
		/// mappings support recurrence.
		/// </summary>
		public static bool IsRecurrenceSupported(SchedulerControl scheduler) {
			return (!scheduler.AppointmentItems.IsReadOnly) || scheduler.DataSource.AppointmentMappings.SupportsRecurrence;
		}
		/// <summary>
		/// With a conflicts handler the AllowAppointmentConflicts flag is not read: the
		/// intersections go to the event, and the result counts as resolved only when the handler
		/// leaves Conflicts empty. Without a handler, either the flag or an empty intersection list
		/// resolves it.
		/// </summary>
		public static bool AreConflictsResolved(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem cloneItem) {
			bool isEvent = scheduler.HasCustomAllowAppointmentConflictsEvent;
			if (isEvent)
				return CalculateConflictsFromEvent(scheduler, sourceItem, cloneItem, CreateIntersectedAppointments(scheduler, sourceItem, cloneItem)).Count == 0;
			return scheduler.AllowAppointmentConflicts || (CreateIntersectedAppointments(scheduler, sourceItem, cloneItem).Count == 0);
		}
		/// <summary>
		/// Same as AreConflictsResolved, but the candidates come from the drag search, which also
		/// counts the other items being dragged.
		/// </summary>
		public static bool AreDragConflictsResolved(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem dragItem, List<AppointmentItem> dragItems, bool copy) {
			bool isEvent = (scheduler.HasCustomAllowAppointmentConflictsEvent);
			if (isEvent)
				return CalculateConflictsFromEvent(scheduler, sourceItem, dragItem, CreateDragIntersectedAppointments(scheduler, sourceItem, dragItem, dragItems, copy)).Count == 0;
			return scheduler.AllowAppointmentConflicts || (CreateDragIntersectedAppointments(scheduler, sourceItem, dragItem, dragItems, copy).Count == 0);
		}
		/// <summary>
		/// Returns the conflict list itself: the handler's list, the raw intersections when
		/// conflicts are disallowed, or a fresh empty list when they are allowed.
		/// </summary>
		public static IList<AppointmentItem> CalculateConflicts(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem cloneItem) {
			bool isEvent = scheduler.HasCustomAllowAppointmentConflictsEvent;
			if (isEvent)
				return CalculateConflictsFromEvent(scheduler, sourceItem, cloneItem, CreateIntersectedAppointments(scheduler, sourceItem, cloneItem));
			if (!scheduler.AllowAppointmentConflicts) {
				IList<AppointmentItem> result = CreateIntersectedAppointments(scheduler, sourceItem, cloneItem);
				return result;
			}
			return CreateEmptyConflicts();
		}
		/// <summary>
		/// Drag form of CalculateConflicts, with the same three outcomes.
		/// </summary>
		public static IList<AppointmentItem> CalculateDragConflicts(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem dragItem, List<AppointmentItem> dragItems, bool copy) {
			bool isEvent = scheduler.HasCustomAllowAppointmentConflictsEvent;
			if (isEvent)
				return CalculateConflictsFromEvent(scheduler, sourceItem, dragItem, CreateDragIntersectedAppointments(scheduler, sourceItem, dragItem, dragItems, copy));
			if (!scheduler.AllowAppointmentConflicts) {
				IList<AppointmentItem> result = CreateDragIntersectedAppointments(scheduler, sourceItem, dragItem, dragItems, copy);
				return result;
			}
			return CreateEmptyConflicts();
		}
		/// <summary>
		/// Create checks no interval; the event args are built from the recurrence flag.
		/// </summary>
		static bool CanCreateAppointment(SchedulerControl scheduler, bool isRecurrent) {
			if (scheduler.HasCustomAllowAppointmentCreateEvent) {
				NewAppointmentItemOperationEventArgs args = new NewAppointmentItemOperationEventArgs(isRecurrent);
				args.Allow = scheduler.AllowAppointmentCreate;
				scheduler.RaiseCustomAllowAppointmentCreate(args);
				return args.Allow;
			} else
				return scheduler.AllowAppointmentCreate;
		}
		/// <summary>
		/// The default Allow given to the copy handler equals the no-handler answer, so a handler
		/// that leaves Allow alone does not change the result.
		/// </summary>
		static bool CanCopyAppointmentFromEvent(SchedulerControl scheduler, AppointmentItem appointment) {
			AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
			args.Allow = scheduler.AllowAppointmentCopy && scheduler.CheckValidRange(appointment.Interval);
			scheduler.RaiseCustomAllowAppointmentCopy(args);
			return args.Allow;
		}
		static bool CanEditAppointmentFromEvent(SchedulerControl scheduler, AppointmentItem appointment) {
			AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
			args.Allow = scheduler.AllowAppointmentEdit && scheduler.CheckValidRange(appointment.Interval);
			scheduler.RaiseCustomAllowAppointmentEdit(args);
			return args.Allow;
		}
		static bool CanDeleteAppointmentFromEvent(SchedulerControl scheduler, AppointmentItem appointment) {
			AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
			args.Allow = scheduler.AllowAppointmentDelete && scheduler.CheckValidRange(appointment.Interval);
			scheduler.RaiseCustomAllowAppointmentDelete(args);
			return args.Allow;
		}
		static bool CanDragAppointmentFromEvent(SchedulerControl scheduler, AppointmentItem appointment) {
			AppointmentItemOperationEventArgs args = new AppointmentItemOperationEventArgs(appointment);
			args.Allow = scheduler.AllowAppointmentDrag && scheduler.CheckValidRange(appointment.Interval);
			scheduler.RaiseCustomAllowAppointmentDrag(args);
			return args.Allow;
		}
		/// <summary>
		/// The handler receives the source, the clone and the candidate list, plus the clone's
		/// interval from CreateAppointmentItemConflictInterval. Whatever it leaves in
		/// args.Conflicts is the answer.
		/// </summary>
		static IList<AppointmentItem> CalculateConflictsFromEvent(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem cloneItem, List<AppointmentItem> intersectedAppointments) {
			AppointmentItemConflictEventArgs args = new AppointmentItemConflictEventArgs(sourceItem, cloneItem, intersectedAppointments);
			args.Interval = CreateAppointmentItemConflictInterval(cloneItem);
			scheduler.RaiseAppointmentItemConflictsEvent(args);
			return args.Conflicts;
		}
		/// <summary>
		/// Collects the items, other than the source, that the clone would overlap in time and
		/// resources, with recurring items expanded into their occurrences and exceptions.
		/// </summary>
		static List<AppointmentItem> CreateIntersectedAppointments(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem cloneItem) {
			List<AppointmentItem> result = new List<AppointmentItem>();
			bool showOnlyResourceAppointments = scheduler.ShowOnlyResourceAppointments;
			AppointmentItemCollection items = scheduler.AppointmentItems;
			PatternController patternController = items.PatternController;
			// A recurring clone is matched through its QueryInterval. Another pattern counts only
			// if it shares resources and some occurrences of the two patterns overlap. Its
			// occurrences or exceptions in that interval are then added when the clone has an
			// occurrence in that item's interval. A non-recurring item must overlap the query
			// interval, share resources and meet a clone occurrence.
			if (cloneItem.Type == AppointmentType.Pattern) {
				DateTimeRange cloneItemInterval = cloneItem.QueryInterval;
				foreach (AppointmentItem currentAppointment in items.Where(a => a != sourceItem)) {
					if (currentAppointment.Type == AppointmentType.Pattern) {
						if (AreIntersectingByResources(showOnlyResourceAppointments, cloneItem, currentAppointment) &&
							AreIntersectingPatternsByIntervals(patternController, currentAppointment, cloneItem)) {
							result.AddRange(GetOccurrencesAndExceptions(patternController, currentAppointment, cloneItemInterval).
								Where(e => e != sourceItem && HasOccurrencesAndExceptions(patternController, cloneItem, e.Interval)));
						}
					}
					else {
						DateTimeRange currentInterval = currentAppointment.Interval;
						if (!currentInterval.Intersect(cloneItemInterval).IsEmpty && 
							AreIntersectingByResources(showOnlyResourceAppointments, cloneItem, currentAppointment) &&
							HasOccurrencesAndExceptions(patternController, cloneItem, currentInterval)) {
							result.Add(currentAppointment);
						}
					}
				}
			}
			else {
				// A single clone uses its own Interval. Patterns with an occurrence there add
				// those occurrences that pass AreIntersectingIntervals. Plain items must pass both
				// interval tests and the resource test.
				DateTimeRange appointmentInterval = cloneItem.Interval;
				foreach (AppointmentItem currentAppointment in items.Where(a => a != sourceItem)) {
					if (currentAppointment.Type == AppointmentType.Pattern) {
						if (AreIntersectingByResources(showOnlyResourceAppointments, cloneItem, currentAppointment) &&
							HasOccurrencesAndExceptions(patternController, currentAppointment, appointmentInterval))
							result.AddRange(scheduler.GetOccurrencesAndExceptions(currentAppointment, appointmentInterval).
								Where(e => e != sourceItem && AreIntersectingIntervals(e.Interval, appointmentInterval)));
					}
					else {
						DateTimeRange currentInterval = currentAppointment.Interval;
						if (!currentInterval.Intersect(appointmentInterval).IsEmpty &&
							AreIntersectingIntervals(currentInterval, appointmentInterval) &&
							AreIntersectingByResources(showOnlyResourceAppointments, cloneItem, currentAppointment)) {
							result.Add(currentAppointment);
						}
					}
				}
			}
			// With one or two hits, the first may be the source occurrence itself, regenerated as
			// a new item, so it is compared by pattern and recurrence index, and only that item
			// is removed when it matches.
			bool isMoreThanTwo = result.Count > 2;
			bool isEmpty = result.Count == 0;
			// Example: three or more hits, or none, are returned untouched even when the first is
			// the source occurrence.
			if (isMoreThanTwo || isEmpty)
				return result;
			bool shouldClearResult = AreTheSameAppointments(patternController, result[0], sourceItem);
			if (shouldClearResult)
				result.RemoveAt(0);
			return result;
		}
		/// <summary>
		/// A pattern or deleted occurrence as drag item yields no conflicts. Candidates are all
		/// items when copy is true and all but the source otherwise. They are filtered by
		/// resources, then by interval with patterns expanded, and each is added once. The other
		/// dragged items that share resources and overlap the drag interval are appended after
		/// that.
		/// </summary>
		static List<AppointmentItem> CreateDragIntersectedAppointments(SchedulerControl scheduler, AppointmentItem sourceItem, AppointmentItem dragItem, IEnumerable<AppointmentItem> dragAppointments, bool copy) {
			bool showOnlyResourceAppointments = scheduler.ShowOnlyResourceAppointments;
			AppointmentItemCollection items = scheduler.AppointmentItems;
			List<AppointmentItem> result = new List<AppointmentItem>();
			if (dragItem.Type == AppointmentType.Pattern || dragItem.Type == AppointmentType.DeletedOccurrence)
				return result;
			IEnumerable<AppointmentItem> originalAppointments = copy ? items : GetNotEqualsAppointments(items, sourceItem);
			foreach (AppointmentItem item in GetIntersectedAppointmentsByIntervals(GetIntersectedAppointmentsByResources(originalAppointments, dragItem, showOnlyResourceAppointments), items.PatternController, dragItem)) {
				if (!result.Contains(item))
					result.Add(item);
			}
			result.AddRange(GetIntersectedAppointments(
			   GetIntersectedAppointmentsByResources(GetNotEqualsAppointments(dragAppointments, dragItem), dragItem, showOnlyResourceAppointments),
			   dragItem.Interval));
			return result;
		}
		static IList<AppointmentItem> CreateEmptyConflicts() {
			return new List<AppointmentItem>();
		}
		/// <summary>
		/// Two occurrences are the same when their RecurrenceInfoIds resolve to the same pattern
		/// and their recurrence indexes match, even if they are different objects. Any other pair
		/// must be the same reference.
		/// </summary>
		static bool AreTheSameAppointments(PatternController controller, AppointmentItem firstAppointment, AppointmentItem secondAppointment) {
			if (firstAppointment.Type == AppointmentType.Occurrence && secondAppointment.Type == AppointmentType.Occurrence) {
				return
					controller.GetPattern(firstAppointment.RecurrenceInfoId) == controller.GetPattern(secondAppointment.RecurrenceInfoId) &&
					firstAppointment.RecurrenceIndex == secondAppointment.RecurrenceIndex;
			}
			else
				return firstAppointment == secondAppointment;
		}
		/// <summary>
		/// Two endless patterns are reported as not overlapping at once. Otherwise both are
		/// expanded over the QueryInterval of one that has an end (pattern2 when pattern1 is
		/// endless, else pattern1), sorted by start, and walked in step, moving on in the list
		/// whose current item starts earlier. Example: occurrences at 9:00 and 11:00 against one at
		/// 10:00, none overlapping, compare 9 with 10, then 11 with 10; then the second list runs
		/// out and false is returned.
		/// </summary>
		static bool AreIntersectingPatternsByIntervals(PatternController controller, AppointmentItem pattern1, AppointmentItem pattern2) {
			if(pattern1.RecurrenceInfo.Range == RecurrenceRange.NoEndDate && pattern2.RecurrenceInfo.Range == RecurrenceRange.NoEndDate)
				return false;
			IList<AppointmentItem> pattern1Occurrences, pattern2Occurrences;
			if(pattern1.RecurrenceInfo.Range == RecurrenceRange.NoEndDate) {
				pattern1Occurrences = PreparePatternOccurrences(controller, pattern1, pattern2.QueryInterval);
				pattern2Occurrences = PreparePatternOccurrences(controller, pattern2, pattern2.QueryInterval);
			}
			else {
				// Here each list holds the other pattern's occurrences. The walk treats both lists
				// alike, so only the order of ties changes.
				pattern1Occurrences = PreparePatternOccurrences(controller, pattern2, pattern1.QueryInterval);
				pattern2Occurrences = PreparePatternOccurrences(controller, pattern1, pattern1.QueryInterval);
			}
			int pattern1Count = pattern1Occurrences.Count;
			int pattern2Count = pattern2Occurrences.Count;
			int pattern1Index = 0, pattern2Index = 0;
			while(pattern1Index < pattern1Count && pattern2Index < pattern2Count) {
				AppointmentItem app1 = pattern1Occurrences[pattern1Index];
				AppointmentItem app2 = pattern2Occurrences[pattern2Index];
				if(DateTimeRangeHelper.IntersectsWithExcludingBoundsEx(app1.Interval, app2.Interval))
					return true;
				// A negative tick difference means the first list's item starts earlier; equal
				// starts advance the second list.
				if(app1.Start.Ticks - app2.Start.Ticks < 0)
					pattern1Index++;
				else
					pattern2Index++;
			}
			return false;
		}
		/// <summary>
		/// Patterns report their QueryInterval and other items their Interval, converted with the
		/// item's AllDay flag.
		/// </summary>
		static TimeInterval CreateAppointmentItemConflictInterval(AppointmentItem appointment) {
			return DateTimeRangeHelper.ToTimeInterval(appointment.Type == AppointmentType.Pattern ? appointment.QueryInterval : appointment.Interval, appointment.AllDay);
		}
		/// <summary>
		/// The stepwise walk in AreIntersectingPatternsByIntervals relies on this sort by Start.
		/// </summary>
		static IList<AppointmentItem> PreparePatternOccurrences(PatternController controller, AppointmentItem pattern, DateTimeRange interval) {
			return GetOccurrencesAndExceptions(controller, pattern, interval).OrderBy(x => x.Start).ToList();
		}
		/// <summary>
		/// True when the controller returns at least one occurrence or exception of the pattern in
		/// the interval.
		/// </summary>
		static bool HasOccurrencesAndExceptions(PatternController controller, AppointmentItem pattern, DateTimeRange interval) {
			return GetOccurrencesAndExceptions(controller, pattern, interval).Count() > 0;
		}
		static IEnumerable<AppointmentItem> GetNotEqualsAppointments(IEnumerable<AppointmentItem> appointments, AppointmentItem appointment) {
			return appointments.Where(a => a != appointment);
		}
		static IEnumerable<AppointmentItem> GetIntersectedAppointmentsByResources(IEnumerable<AppointmentItem> appointments, AppointmentItem appointment, bool showOnlyResourceAppointments) {
			return appointments.Where(a => AreIntersectingByResources(showOnlyResourceAppointments, appointment, a));
		}
		/// <summary>
		/// Runs lazily as an iterator. Patterns are expanded within the drag interval, and the
		/// occurrence that matches the dragged item by pattern id and index is skipped. Plain items
		/// are returned when AreIntersectingIntervals holds.
		/// </summary>
		static IEnumerable<AppointmentItem> GetIntersectedAppointmentsByIntervals(IEnumerable<AppointmentItem> appointments, PatternController patternController, AppointmentItem dragAppointment) {
			DateTimeRange dragInterval = dragAppointment.Interval;
			foreach (AppointmentItem currentAppointment in appointments) {
				if (currentAppointment.Type == AppointmentType.Pattern) {
					foreach (AppointmentItem occurrenceOrException in GetOccurrencesAndExceptions(patternController, currentAppointment, dragInterval)) {
						if (AreIntersectingIntervals(occurrenceOrException.Interval, dragInterval) && !AreEqualsOccurrences(dragAppointment, occurrenceOrException))
							yield return occurrenceOrException;
					}
				}
				else if (AreIntersectingIntervals(currentAppointment.Interval, dragInterval)) {
						yield return currentAppointment;
				}
			}
		}
		/// <summary>
		/// Both items must be occurrences or changed occurrences with equal RecurrenceInfoId and
		/// equal RecurrenceIndex. Any other pair, even the same plain item twice, is not equal.
		/// </summary>
		static bool AreEqualsOccurrences(AppointmentItem occurrence1, AppointmentItem occurrence2) {
			if (occurrence1.Type == AppointmentType.ChangedOccurrence || occurrence1.Type == AppointmentType.Occurrence)
				if (occurrence2.Type == AppointmentType.ChangedOccurrence || occurrence2.Type == AppointmentType.Occurrence)
					if (occurrence1.RecurrenceInfoId.Equals(occurrence2.RecurrenceInfoId))
						return occurrence1.RecurrenceIndex == occurrence2.RecurrenceIndex;
			return false;
		}
		static IEnumerable<AppointmentItem> GetIntersectedAppointments(IEnumerable<AppointmentItem> appointments, DateTimeRange interval) {
			return appointments.Where(a => AreIntersectingIntervals(a.Interval, interval));
		}
		/// <summary>
		/// A left item with no resource matches every right item. When only resource appointments
		/// are shown, the right item needs a resource in common with the left. Otherwise a right
		/// item without a resource also matches. The last argument to HasAtLeastOneResource differs
		/// between the two cases.
		/// </summary>
		static bool AreIntersectingByResources(bool showOnlyResourceAppointments, AppointmentItem left, AppointmentItem right) {
			if (left.HasEmptyResource())
				return true;
			if (showOnlyResourceAppointments)
				return !right.HasEmptyResource() && left.HasAtLeastOneResource(right.ResourceIds, false);
			return right.HasEmptyResource() || left.HasAtLeastOneResource(right.ResourceIds, true);
		}
		static bool AreIntersectingIntervals(DateTimeRange interval1, DateTimeRange interval2) {
			return DateTimeRangeHelper.IntersectsWithExcludingBoundsEx(interval1, interval2);
		}
		/// <summary>
		/// Asks the controller for the items of the pattern's RecurrenceInfoId within the interval.
		/// </summary>
		static IEnumerable<AppointmentItem> GetOccurrencesAndExceptions(PatternController controller, AppointmentItem pattern, DateTimeRange interval) {
			return controller.GetAppointments(pattern.RecurrenceInfoId, interval);
		}
	}
}
