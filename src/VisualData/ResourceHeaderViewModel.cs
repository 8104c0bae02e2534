using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// The header of a resource over an interval.
	/// </summary>
	public class ResourceHeaderViewModel : IntervalResourceViewModel {
		public ResourceHeaderViewModel(DateTimeRange interval, ResourceItem resource)
			: base(interval, resource) {
		}
	}
}
