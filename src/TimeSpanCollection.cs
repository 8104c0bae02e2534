/*
 * Holds time spans for a time scale, with a default set ordered from largest to smallest.
 * FindNearestTimeSpanIndex relies on that order, taking the last item as the minimum and the first
 * as the maximum.
 */
namespace DevExpress.Xpf.Scheduling {
	using System;
	using System.Collections.ObjectModel;
	using DevExpress.Xpf.Scheduling.Internal;
	public class TimeSpanCollection : ObservableCollection<TimeSpan> {
		internal bool IsDefault { get; private set; }
		internal void InitializeDefault() {
			Add(TimeSpan.FromHours(1));
			Add(TimeSpan.FromMinutes(30));
			Add(TimeSpan.FromMinutes(15));
			Add(TimeSpan.FromMinutes(10));
			Add(TimeSpan.FromMinutes(6));
			Add(TimeSpan.FromMinutes(5));
			IsDefault = true;
		}
		TimeSpan GetTimeSpanMinValue() {
			return this[Count - 1];
		}
		TimeSpan GetTimeSpanMaxValue() {
			return this[0];
		}
		internal int FindNearestTimeSpanIndex(TimeSpan val) {
			int count = Count;
			// An empty collection yields -1. Values at or beyond either end are clamped to that
			// end's index.
			if (count <= 0)
				return -1;
			TimeSpan min = GetTimeSpanMinValue();
			if (val <= min)
				return count - 1;
			TimeSpan max = GetTimeSpanMaxValue();
			if (val >= max)
				return 0;
			// Values between the ends take the closest item, and on a tie the earlier, larger item
			// wins. For 8 minutes on the defaults, 10 and 6 minutes are both 2 minutes away, so
			// index 3 is returned.
			long delta = long.MaxValue;
			int result = 0;
			for (int i = 0; i < count; i++) {
				long d = Math.Abs(val.Ticks - this[i].Ticks);
				if(delta <= d)
					continue;
				delta = d;
				result = i;
			}
			return result;
		}
	}
}
