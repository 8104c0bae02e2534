// Stand-in for an outside library (the XtraScheduler.Utils namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System.Collections;
using System.Collections.ObjectModel;

namespace DevExpress.XtraScheduler.Utils {
	/// <summary>
	/// The ids of the resources of an appointment.
	/// </summary>
	public class ResourceIdCollection : Collection<object> {
		public void AddRange(ICollection ids) {
			foreach(object id in ids)
				Add(id);
		}
	}
}
