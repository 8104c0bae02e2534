// Stand-in for an outside library (the Xpf.Core.Native namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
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
}
