/*
 * Caches merged work-time ranges under an int key built from an interval's start date and a
 * resource. AddRanges merges the incoming ranges through UnionRanges before it stores them, and
 * FindRanges looks them up again. While merging, totalRange is widened to cover each non-zero
 * range seen, and only Clear resets it. The two subclasses build the key the same way.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
namespace DevExpress.Xpf.Scheduling.Internal {
	class CustomDayWorkTimesCache : CustomWorkTimesCacheBase {
		protected override int CreateUniqueKey(DateTimeRange interval, ResourceItem resource) {
			if (resource.Id == null)
				return interval.Start.Date.GetHashCode();
			// Only the date part of the start goes into the key, so intervals starting on the same
			// day for the same resource share one entry. A resource with a null Id is keyed by the
			// date alone.
			return interval.Start.Date.GetHashCode() ^ resource.Id.GetHashCode();
		}
	}
	class CustomTimelineWorkTimesCache : CustomWorkTimesCacheBase {
		protected override int CreateUniqueKey(DateTimeRange interval, ResourceItem resource) {
			if (resource.Id == null)
				return interval.Start.Date.GetHashCode();
			return interval.Start.Date.GetHashCode() ^ resource.Id.GetHashCode();
		}
	}
	abstract class CustomWorkTimesCacheBase {
		readonly Dictionary<int, List<TimeSpanRange>> innerTable = new Dictionary<int, List<TimeSpanRange>>();
		TimeSpanRange totalRange = TimeSpanRange.Zero;
		public bool IsEmpty { get { return innerTable.Count == 0; } }
		public TimeSpanRange TotalRange { get { return totalRange; } }
		protected Dictionary<int, List<TimeSpanRange>> InnerTable { get { return innerTable; } }
		public List<TimeSpanRange> FindRanges(DateTimeRange interval, ResourceItem resource) {
			// An empty cache, a null resource and a missing key all give null.
			if (IsEmpty || resource == null)
				return null;
			int key = CreateUniqueKey(interval, resource);
			List<TimeSpanRange> result;
			if (innerTable.TryGetValue(key, out result))
				return result;
			return null;
		}
		public void AddRanges(DateTimeRange interval, ResourceItem resource, IEnumerable<TimeSpanRange> ranges) {
			if (resource == null || ranges == null)
				return;
			List<TimeSpanRange> value = UnionRanges(ranges);
			// If nothing valid survives the merge, nothing is stored and any earlier entry for
			// this key stays.
			if (value.Count == 0)
				return;
			int key = CreateUniqueKey(interval, resource);
			// A later call with the same key replaces the stored list.
			innerTable[key] = value;
		}
		public void Clear() {
			innerTable.Clear();
			totalRange = TimeSpanRange.Zero;
		}
		protected abstract int CreateUniqueKey(DateTimeRange interval, ResourceItem resource);
		/// <summary>
		/// Invalid ranges are skipped. Zero ranges seen before the first non-zero one set the flag.
		/// The first non-zero range is added directly, and every later valid range clears the flag,
		/// with non-zero ones merged. For example, [Zero, 9–12] gives [9–12, Zero], while [Zero,
		/// 9–12, 13–14] gives [9–12, 13–14].
		/// </summary>
		protected List<TimeSpanRange> UnionRanges(IEnumerable<TimeSpanRange> ranges) {
			List<TimeSpanRange> detachedRange = new List<TimeSpanRange>();
			bool zeroRangeContains = false;
			foreach (TimeSpanRange range in ranges) {
				if (!range.IsValid)
					continue;
				if (detachedRange.Count == 0) {
					if (range.IsZero)
						zeroRangeContains = true;
					else {
						detachedRange.Add(range);
						if (totalRange.IsZero)
							totalRange = range;
						else
							totalRange = totalRange.Union(range);
					}
				} else {
					zeroRangeContains = false;
					if (!range.IsZero)
						UnionRangesCore(detachedRange, range);
				}
			}
			if (zeroRangeContains)
				detachedRange.Add(TimeSpanRange.Zero);
			return detachedRange;
		}
		void UnionRangesCore(List<TimeSpanRange> ranges, TimeSpanRange range) {
			int count = ranges.Count;
			List<int> unioned = new List<int>();
			// Each stored range that overlaps the growing range is folded into it and its index is
			// recorded. For example, [9–11, 13–15] plus 10–14 grows to 9–14, then to 9–15.
			for (int i = 0; i < count; i++) {
				TimeSpanRange resultUnionRange = ranges[i];
				TimeSpanRange resultIntersectRange = resultUnionRange.Intersect(range);
				if (!resultIntersectRange.IsZero) {
					range = resultUnionRange.Union(range);
					unioned.Add(i);
				}
			}
			int unionCount = unioned.Count;
			// Indices are removed from last to first, so earlier indices stay valid while the list
			// shrinks. The merged range is then appended.
			for (int i = unionCount - 1; i >= 0; i--)
				ranges.RemoveAt(unioned[i]);
			totalRange = totalRange.Union(range);
			ranges.Add(range);
		}
	}
}
