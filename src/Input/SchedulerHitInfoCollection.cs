using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.Scheduling.Input {
	/// <summary>
	/// The hits of a point, the top one first.
	/// </summary>
	internal class SchedulerHitInfoCollection : List<ISchedulerHitInfo> {
		/// <summary>
		/// The first hit of one of the kinds of hitTestTypes, or null.
		/// </summary>
		public ISchedulerHitInfo FindHitInfo(SchedulerHitTestType hitTestTypes) {
			return this.FirstOrDefault(x => (x.HitTestType & hitTestTypes) != 0);
		}
	}
}
