/*
 * Two empty view models that add nothing to their change-notifying base class.
 */
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class TimeIndicatorViewModel : NotifyPropertyChangedBase { 
		public TimeIndicatorViewModel() {
		}
	}
	public class TimeMarkerViewModel : NotifyPropertyChangedBase {
		public TimeMarkerViewModel() {
		}
	}
}
