/*
 * Caches appointment lists per date interval, loading each interval once through the supplied
 * delegate and keeping it until Remove, Clear or UpdateIntervals drops it. Each interval's list is
 * wrapped in a per-resource index that is built on the first resource query and then kept current
 * as items are added or removed. Temporary items are kept apart from the cache and merged into
 * each answer when they overlap the interval and match the resources. Answers that combine or
 * merge items are sorted by start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraScheduler;
using DevExpress.Mvvm;
namespace DevExpress.Xpf.Scheduling.Internal {
	public class AppointmentsCache {
		/// <summary>
		/// Indexes one interval's list by resource. Items with an empty resource go to shared, and
		/// all other items go under each of their resource ids, so an item with two resources sits
		/// in two lists.
		/// </summary>
		class ByResourcesCache {
			readonly List<AppointmentItem> all;
			readonly List<AppointmentItem> shared;
			readonly Dictionary<object, List<AppointmentItem>> byResources;
			/// <summary>
			/// isSorted means shared and byResources have been built from all; until then only all
			/// is current.
			/// </summary>
			bool isSorted;
			public ByResourcesCache() {
				all = new List<AppointmentItem>(1);
				shared = new List<AppointmentItem>();
				byResources = new Dictionary<object, List<AppointmentItem>>();
			}
			/// <summary>
			/// Keeps the loader's list itself rather than a copy, so Add and Remove change that
			/// same list.
			/// </summary>
			public ByResourcesCache(List<AppointmentItem> items) {
				all = items;
				shared = new List<AppointmentItem>();
				byResources = new Dictionary<object, List<AppointmentItem>>();
			}
			public int Count { get { return all.Count; } }
			public void Add(AppointmentItem item) {
				all.Add(item);
				// Once the index is built, new items must be filed into it as well, or resource
				// queries would miss them.
				if (isSorted) SortOut(item);
			}
			public void Remove(AppointmentItem item) {
				if (!all.Remove(item))
					return;
				// SortOut puts an item either in shared or in resource lists, not both, so a hit
				// in shared ends the search.
				if (isSorted) {
					if (shared.Remove(item))
						return;
					foreach (List<AppointmentItem> cache in byResources.Values) {
						cache.Remove(item);
					}
				}
				// An empty list clears the built flag, so the next resource query rebuilds the
				// index from all.
				if (Count == 0)
					isSorted = false;
			}
			public List<AppointmentItem> GetAppointments() {
				return all;
			}
			public List<AppointmentItem> GetAppointments(object resourceId) {
				// A null or empty-resource id means no filter, and a copy of all is returned
				// rather than all itself.
				if (IsResourceIdEmpty(resourceId))
					return new List<AppointmentItem>(all);
				SortIfNeeded();
				// Shared items count for every resource, so they join each single-resource answer
				// before the merged list is sorted by start.
				List<AppointmentItem> appointments = new List<AppointmentItem>(shared);
				appointments.AddRange(GetCache(resourceId));
				appointments.Sort(delegate(AppointmentItem x, AppointmentItem y) { return DateTime.Compare(x.Start, y.Start); });
				return appointments;
			}
			public List<AppointmentItem> GetAppointments(IEnumerable<object> resourceIds) {
				SortIfNeeded();
				// The set removes items that carry several of the requested resources. Shared
				// items are added separately because they never sit in a resource list.
				HashSet<AppointmentItem> set = new HashSet<AppointmentItem>();
				foreach (object resourceId in resourceIds)
					GetCache(resourceId).ForEach((x) => set.Add(x));
				var result = new List<AppointmentItem>(shared);
				result.AddRange(set);
				result.Sort(delegate(AppointmentItem x, AppointmentItem y) { return DateTime.Compare(x.Start, y.Start); });
				return result;
			}
			public bool HasAppointments() {
				return all.Count > 0;
			}
			public bool HasAppointments(object resourceId) {
				if (IsResourceIdEmpty(resourceId))
					return all.Count > 0;
				SortIfNeeded();
				// Any shared item counts as an appointment for every resource.
				if (shared.Count > 0)
					return true;
				return GetCache(resourceId).Count > 0;
			}
			bool IsResourceIdEmpty(object resourceId) {
				return resourceId == null || resourceId == ResourceItemEmpty.Id;
			}
			void SortIfNeeded() {
				if (!isSorted) {
					SortOut();
					isSorted = true;
				}
			}
			void SortOut() {
				foreach (AppointmentItem item in all) {
					SortOut(item);
				}
			}
			void SortOut(AppointmentItem item) {
				if (item.HasEmptyResource()) {
					shared.Add(item);
				} else {
					foreach (object resourceId in item.ResourceIds) {
						GetCache(resourceId).Add(item);
					}
				}
			}
			/// <summary>
			/// Creates and stores an empty list on first lookup, so an unknown resource id yields
			/// an empty list.
			/// </summary>
			List<AppointmentItem> GetCache(object key) {
				List<AppointmentItem> result;
				if (!byResources.TryGetValue(key, out result)) {
					result = new List<AppointmentItem>(1);
					byResources[key] = result;
				}
				return result;
			}
		}
		/// <summary>
		/// Loads the appointments of one interval; it is called only when GetCache misses.
		/// </summary>
		readonly Func<DateTimeRange, List<AppointmentItem>> get;
		readonly Dictionary<DateTimeRange, ByResourcesCache> cache;
		/// <summary>
		/// These items are kept outside the per-interval cache and are filtered by interval and
		/// resources at query time.
		/// </summary>
		readonly List<AppointmentItem> temporaryItems;
		public AppointmentsCache(Func<DateTimeRange, List<AppointmentItem>> get) {
			this.get = get;
			cache = new Dictionary<DateTimeRange, ByResourcesCache>();
			temporaryItems = new List<AppointmentItem>();
		}
		public void AddTemporaryItem(AppointmentItem item) {
			temporaryItems.Add(item);
		}
		public void RemoveTemporaryItem(AppointmentItem item) {
			temporaryItems.Remove(item);
		}
		public void Remove(DateTimeRange interval) {
			cache.Remove(interval);
		}
		public void Clear() {
			cache.Clear();
			temporaryItems.Clear();
		}
		/// <summary>
		/// Drops every cached interval that is not in the given list. Keys are collected first
		/// because the dictionary cannot be changed while it is being enumerated.
		/// </summary>
		public void UpdateIntervals(IList<DateTimeRange> intervals) {
			var list = new List<DateTimeRange>();
			foreach (DateTimeRange key in cache.Keys) {
				if (!intervals.Contains(key))
					list.Add(key);
			}
			list.ForEach((x) => Remove(x));
		}
		public List<AppointmentItem> GetAppointments(DateTimeRange interval) {
			ByResourcesCache byResourcesCache = GetCache(interval);
			// This is a copy of the cached list, so temporary items added below stay out of the
			// cache.
			var resultCollection = new List<AppointmentItem>(byResourcesCache.GetAppointments());
			AddTemporaryItemsIfNeeded(resultCollection, interval, null);
			return resultCollection;
		}
		public List<AppointmentItem> GetAppointments(DateTimeRange interval, object resourceId) {
			ByResourcesCache byResourcesCache = GetCache(interval);
			// ByResourcesCache already returns a new list here, so temporary items can be appended
			// without touching the cache.
			var resultCollection = byResourcesCache.GetAppointments(resourceId);
			AddTemporaryItemsIfNeeded(resultCollection, interval, new List<object>() { resourceId });
			return resultCollection;
		}
		public List<AppointmentItem> GetAppointments(DateTimeRange interval, IEnumerable<object> resourceIds) {
			ByResourcesCache byResourcesCache = GetCache(interval);
			var resultCollection = byResourcesCache.GetAppointments(resourceIds);
			AddTemporaryItemsIfNeeded(resultCollection, interval, new List<object>(resourceIds));
			return resultCollection;
		}
		public List<AppointmentItem> GetAppointments(IEnumerable<DateTimeRange> intervals, object resourceId) {
			HashSet<AppointmentItem> appointmentItemsSet = new HashSet<AppointmentItem>();
			foreach (var interval in intervals) {
				GetAppointments(interval, resourceId).ForEach((x) => appointmentItemsSet.Add(x));
			}
			var resultCollection = new List<AppointmentItem>(appointmentItemsSet.Where((x) => x.HasResource(resourceId)));
			// Temporary items came with each interval's answer, so they are not added again.
			resultCollection.Sort(delegate(AppointmentItem x, AppointmentItem y) { return DateTime.Compare(x.Start, y.Start); });
			return resultCollection;
		}
		public List<AppointmentItem> GetAppointments(IEnumerable<DateTimeRange> intervals, List<object> resourceIds) {
			HashSet<AppointmentItem> appointmentItemsSet = new HashSet<AppointmentItem>();
			foreach (var interval in intervals) {
				// Queries each interval without a resource filter, then filters the merged set by
				// resources; the set removes items that span several intervals.
				GetAppointments(interval).ForEach((x) => appointmentItemsSet.Add(x));
			}
			var resultCollection = new List<AppointmentItem>(appointmentItemsSet.Where((x) => x.HasAtLeastOneResource(resourceIds, true)));
			resultCollection.Sort(delegate(AppointmentItem x, AppointmentItem y) { return DateTime.Compare(x.Start, y.Start); });
			return resultCollection;
		}
		public bool HasAnyAppointment(DateTimeRange interval) {
			ByResourcesCache byResourcesCache = GetCache(interval);
			if (byResourcesCache.HasAppointments()) return true;
			// Temporary items count only when they overlap the interval.
			return temporaryItems.Any((x) => DateTimeRangeHelper.HasAppointment(interval, x));
		}
		public bool HasAnyAppointment(DateTimeRange interval, object resourceId) {
			if (GetCache(interval).HasAppointments(resourceId)) return true;
			return temporaryItems.Any((x) => x.HasResource(resourceId) && DateTimeRangeHelper.HasAppointment(interval, x));
		}
		public bool HasAnyAppointment(IEnumerable<DateTimeRange> intervals, object resourceId) {
			foreach (DateTimeRange interval in intervals) {
				if (HasAnyAppointment(interval, resourceId)) return true;
			}
			return false;
		}
		void AddTemporaryItemsIfNeeded(List<AppointmentItem> items, DateTimeRange interval, List<object> resourceIds) {
			// The flag records whether any temporary item was appended, so the list is re-sorted
			// only when it changed.
			bool isSorted = false;
			foreach (AppointmentItem item in temporaryItems) {
				if (!(item.HasAtLeastOneResource(resourceIds, true)
				      && DateTimeRangeHelper.HasAppointment(interval, item))) continue;
				items.Add(item);
				isSorted = true;
			}
			if (isSorted)
				items.Sort(delegate(AppointmentItem x, AppointmentItem y) {return DateTime.Compare(x.Start, y.Start);});
		}
		/// <summary>
		/// Loads and stores an interval on first use, and later calls with an equal key reuse that
		/// entry.
		/// </summary>
		ByResourcesCache GetCache(DateTimeRange interval) {
			ByResourcesCache byResourcesCache;
			if (!cache.TryGetValue(interval, out byResourcesCache)) {
				List<AppointmentItem> data = get(interval);
				byResourcesCache = new ByResourcesCache(data);
				cache[interval] = byResourcesCache;
			}
			return byResourcesCache;
		}
	}
}
