/*
 * Holds the scheduler's cell selection, a time interval plus a resource, and keeps it matched with
 * the control's SelectedInterval, SelectedResource and SelectedResourceSource properties. The
 * setter methods coerce values against the active view and write them with SetCurrentValue while
 * the lock flags are raised, so the OnSelected...Changed handlers return early if reached during
 * that write. Each accepted change then queues an UpdateCellSelection action on the scheduler.
 * Values set on the control from elsewhere reach the handlers, which coerce them and write back
 * any correction. FreezeSelectionWhileDo makes the setters ignore calls while its action runs.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	internal class CellSelectionController {
		readonly SchedulerControl scheduler;
		/// <summary>
		/// Each of the three locks is true only while this class writes the matching control
		/// property, so the matching handler ignores that write.
		/// </summary>
		bool lockSelectedInterval;
		bool lockSelectedResource;
		bool lockSelectedResourceSource;
		bool allowMultiSelect;
		/// <summary>
		/// Set only inside FreezeSelectionWhileDo; while it is true the setter methods do nothing.
		/// </summary>
		bool lockSelectionChanges;
		public CellSelectionController(SchedulerControl scheduler) {
			this.scheduler = scheduler;
			this.allowMultiSelect = this.scheduler.AllowCellMultiSelect;
			// The resource starts as the empty placeholder rather than null.
			this.SelectedResource = ResourceItemEmpty.Resource;
		}
		internal bool AllowMultiSelect {
			get { return allowMultiSelect; }
			set {
				if(allowMultiSelect == value) return;
				allowMultiSelect = value;
			}
		}
		public DateTimeRange SelectedInterval { get; protected set; }
		public ResourceItem SelectedResource { get; private set; }
		public bool SetSelection(DateTimeRange interval, ResourceItem resource) {
			// While frozen, the call is ignored but still reports true.
			if(lockSelectionChanges)
				return true;
			var actualInterval = CoerceSelectedInterval(interval);
			var actualResource = CoerceSelectionResource(resource);
			var actualResourceObject = actualResource.SourceObject;
			// Returns false when all three coerced values already match the control, so nothing is
			// written or queued.
			if(actualInterval == scheduler.SelectedInterval && actualResource == scheduler.SelectedResource && actualResourceObject == scheduler.SelectedResourceSource)
				return false;
			this.lockSelectedInterval = true;
			this.lockSelectedResource = true;
			this.lockSelectedResourceSource = true;
			// The control properties are written before the fields and the locks are lowered after
			// both, so no handler sees a half-applied selection.
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedIntervalProperty, actualInterval);
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceProperty, actualResource);
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceSourceProperty, actualResourceObject);
			SelectedInterval = actualInterval;
			SelectedResource = actualResource;
			this.lockSelectedInterval = false;
			this.lockSelectedResource = false;
			this.lockSelectedResourceSource = false;
			NotifyChanged();
			return true;
		}
		/// <summary>
		/// Changes only the interval; the selected resource is kept.
		/// </summary>
		public bool SetSelection(DateTimeRange interval) {
			if(lockSelectionChanges)
				return true;
			var actualInterval = CoerceSelectedInterval(interval);
			if(actualInterval == scheduler.SelectedInterval)
				return false;
			this.SetSelectedIntervalCore(actualInterval);
			SelectedInterval = actualInterval;
			NotifyChanged();
			return true;
		}
		public void ContinueSelection(DateTimeRange range, bool treatAsCellRange = false) {
			if(lockSelectionChanges)
				return;
			if(!AllowMultiSelect) {
				SetSelection(range);
			}
			else {
				// The anchor is the current start plus one tick, or plus the range's length when
				// the range is a whole cell, rounded by the view.
				var currentIntervalDuration = treatAsCellRange ? range.Duration : TimeSpan.FromTicks(1);
				var currentSelectedInterval = RoundSelectedInterval(this.SelectedInterval.Start, this.SelectedInterval.Start + currentIntervalDuration);
				var modifierIntersection = DateTimeRangeHelper.IntersectWithoutBounds(currentSelectedInterval, range);
				DateTimeRange resultRange;
				// An overlapping range is merged with the anchor. Otherwise the selection
				// stretches from the anchor to the far edge of the range. For example, anchor
				// 9:00-9:30 and range 11:00-11:30 give 9:00-11:30, and range 7:00-7:30 gives
				// 7:00-9:30.
				if(!modifierIntersection.IsEmpty) {
					resultRange = range.Union(currentSelectedInterval);
				}
				else {
					if(range.Start >= currentSelectedInterval.End)
						resultRange = new DateTimeRange(currentSelectedInterval.Start, range.End);
					else
						resultRange = new DateTimeRange(range.Start, currentSelectedInterval.End);
				}
				var actualResult = CoerceSelectedInterval(resultRange);
				if(actualResult == this.scheduler.SelectedInterval)
					return;
				// Only the control property is written, and with the lock raised, so
				// SelectedInterval here keeps the earlier start as the anchor for the next call.
				this.SetSelectedIntervalCore(actualResult);
				this.NotifyChanged();
			}
		}
		/// <summary>
		/// Continues the selection to the interval when asked and the selection is of the
		/// resource (of any resource while the view doesn't group); else selects the interval of
		/// the resource.
		/// </summary>
		internal void SelectOrContinue(DateTimeRange interval, ResourceItem resource, bool continueSelection) {
			// An empty interval or a null selected resource also forces a new selection.
			if(!continueSelection || scheduler.SelectedInterval.IsEmpty || scheduler.SelectedResource == null || (scheduler.GroupType != SchedulerGroupType.None && !scheduler.SelectedResource.Id.Equals(resource.Id)))
				SetSelection(interval, resource);
			else
				ContinueSelection(interval, false);
		}
		public bool ChangeSelectedResource(ResourceItem resource) {
			resource = CoerceSelectionResource(resource);
			var actualResourceObject = resource.SourceObject;
			// Both the resource and its source object must already match for the call to be a
			// no-op.
			if(resource == this.scheduler.SelectedResource && actualResourceObject == scheduler.SelectedResourceSource)
				return false;
			this.lockSelectedResource = true;
			this.lockSelectedResourceSource = true;
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceProperty, resource);
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceSourceProperty, resource.SourceObject);
			SelectedResource = resource;
			this.lockSelectedResource = false;
			this.lockSelectedResourceSource = false;
			NotifyChanged();
			return true;
		}
		public virtual void OnSelectedIntervalChanged(DateTimeRange oldValue, DateTimeRange newValue) {
			if(lockSelectedInterval)
				return;
			// A value that coercion changes is written back to the control instead of being
			// notified; an unchanged one is notified directly.
			SelectedInterval = CoerceSelectedInterval(newValue);
			if(SelectedInterval != newValue)
				scheduler.SetCurrentValue(SchedulerControl.SelectedIntervalProperty, SelectedInterval);
			else
				NotifyChanged();
		}
		public virtual void OnSelectedResourceChanged(ResourceItem oldValue, ResourceItem newValue) {
			if(lockSelectedResource)
				return;
			SelectedResource = CoerceSelectionResource(newValue);
			// A coerced resource is written back and the handler stops; an accepted one also
			// updates the source property under its lock.
			if(!SelectedResource.Equals(newValue)) {
				this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceProperty, SelectedResource);
				return;
			}
			this.lockSelectedResourceSource = true;
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceSourceProperty, SelectedResource.SourceObject);
			this.lockSelectedResourceSource = false;
			NotifyChanged();
		}
		public virtual void OnSelectedResourceSourceChanged(object oldValue, object newValue) {
			if(!this.lockSelectedResourceSource) {
				// A source object set from outside is turned into its resource item, which then
				// goes through the resource property.
				this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceProperty, scheduler.GetResourceItemBySourceObject(newValue));
			}
		}
		public void FreezeSelectionWhileDo(Action action) {
			this.lockSelectionChanges = true;
			// The finally block lowers the flag even when the action throws.
			try {
				action();
			}
			finally {
				this.lockSelectionChanges = false;
			}
		}
		protected void NotifyChanged() {
			this.scheduler.QueueOrRunApplyChanges(SchedulerChangeActions.UpdateCellSelection);
		}
		protected virtual DateTimeRange CoerceSelectedInterval(DateTimeRange interval) {
			if(scheduler == null || scheduler.ActiveView == null)
				return interval;
			// A reversed or otherwise invalid interval becomes one tick long from its start.
			if(!interval.IsValid)
				interval = new DateTimeRange(interval.Start, interval.Start.AddTicks(1));
			var schedulerView = scheduler.ActiveView as SchedulerViewBase;
			if(schedulerView == null)
				return interval;
			// Steps: round to the view's cells, clip to the visible intervals when the view allows
			// it, fall back to the view's default when nothing is left, then apply the view's
			// limit interval if it has one.
			var actualInterval = schedulerView.RoundSelectedInterval(interval);
			if(schedulerView.CanIntersectWithVisibleIntervals(actualInterval))
				actualInterval = schedulerView.IntersectWithVisibleIntervals(actualInterval);
			if(actualInterval.IsEmpty)
				actualInterval = schedulerView.CreateDefaultSelectedInterval();
			if(!schedulerView.HasLimitInterval)
				return actualInterval;
			return LimitIntervalHelper.CoerceSelectedInterval(schedulerView, actualInterval);
		}
		protected virtual ResourceItem CoerceSelectionResource(ResourceItem resource) {
			// A null resource, or no active view, yields the empty placeholder, so
			// SelectedResource is never null.
			if(scheduler == null || scheduler.ActiveView == null || resource == null) {
				return ResourceItemEmpty.Resource;
			}
			var visibleResources = this.scheduler.VisibleResources;
			if(visibleResources.Contains(resource))
				return resource;
			// A hidden resource is replaced by the nearest visible one: first it and the items
			// after it in ResourceItems, then the items before it, nearest first. For example, if
			// item 2 is hidden, items 3, 4 and so on are tried, then 1 and 0. An unknown resource
			// searches from index 0. Only the views' resources count: the empty one alone while
			// they don't group.
			if(visibleResources.Count > 0) {
				int resourceIndex = scheduler.ResourceItems.IndexOf(resource);
				if(resourceIndex < 0)
					resourceIndex = 0;
				ResourceItem result = scheduler.ResourceItems.Skip(resourceIndex).FirstOrDefault(visibleResources.Contains);
				if(result == null)
					result = scheduler.ResourceItems.Take(resourceIndex).Reverse().FirstOrDefault(visibleResources.Contains) ?? ResourceItemEmpty.Resource;
				return result;
			}
			return ResourceItemEmpty.Resource;
		}
		protected virtual DateTimeRange RoundSelectedInterval(DateTime selectionStart, DateTime selectionEnd) {
			var range = new DateTimeRange(selectionStart, selectionEnd);
			if(scheduler == null || scheduler.ActiveView == null)
				return range;
			return scheduler.ActiveView.RoundSelectedInterval(range);
		}
		internal void ClearSelection() {
			// Freezing blocks any setter call made while the properties are reset.
			FreezeSelectionWhileDo(() => {
				lockSelectedInterval = true;
				scheduler.SetCurrentValue(SchedulerControl.SelectedIntervalProperty, DateTimeRange.Empty);
				this.SelectedInterval = DateTimeRange.Empty;
				ClearSelectedResource();
				lockSelectedInterval = false;
				NotifyChanged();
			});
		}
		internal void ClearSelectedResource() {
			// Writes the control properties without raising the resource locks.
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceProperty, ResourceItemEmpty.Resource);
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedResourceSourceProperty, null);
			this.SelectedResource = ResourceItemEmpty.Resource;
		}
		protected virtual void SetSelectedIntervalCore(DateTimeRange value) {
			// The lock keeps OnSelectedIntervalChanged from re-coercing or notifying this write;
			// callers notify themselves.
			lockSelectedInterval = true;
			this.scheduler.SetCurrentValue(SchedulerControl.SelectedIntervalProperty, value);
			lockSelectedInterval = false;
		}
	}
}
