// Stand-in for an outside library (the Xpf.Core.Native namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native {
	/// <summary>
	/// Enumerates several enumerators one after another.
	/// </summary>
	public class MergedEnumerator : IEnumerator {
		readonly IEnumerator[] enumerators;
		int current;
		public MergedEnumerator(IEnumerator[] enumerators) {
			this.enumerators = enumerators;
		}
		public object Current { get { return enumerators[current].Current; } }
		public bool MoveNext() {
			for(; current < enumerators.Length; current++) {
				if(enumerators[current] != null && enumerators[current].MoveNext())
					return true;
			}
			return false;
		}
		public void Reset() {
			foreach(IEnumerator enumerator in enumerators)
				enumerator?.Reset();
			current = 0;
		}
	}
	public class ColorCollection : ObservableCollection<Color> {
	}
	/// <summary>
	/// Comparisons of doubles that count values a rounding error apart as equal.
	/// </summary>
	public static class DoubleExtensions {
		const double Epsilon = 2.2204460492503131e-016;
		public static bool AreClose(this double value1, double value2) {
			if(value1 == value2)
				return true;
			double tolerance = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * Epsilon;
			double delta = value1 - value2;
			return -tolerance < delta && tolerance > delta;
		}
		public static bool LessThan(this double value1, double value2) {
			return value1 < value2 && !AreClose(value1, value2);
		}
		public static bool GreaterThan(this double value1, double value2) {
			return value1 > value2 && !AreClose(value1, value2);
		}
		public static bool GreaterThanOrClose(this double value1, double value2) {
			return value1 > value2 || AreClose(value1, value2);
		}
	}
}
