/*
 * Supplies a single shared interval that stands for no selection: an empty range, an empty
 * resource, and never selected.
 */
using DevExpress.Mvvm;
namespace DevExpress.Xpf.Scheduling.Input {
	public class EmptySelectableInterval : ISelectableInterval {
		static ISelectableInterval instance = new EmptySelectableInterval();
		public static ISelectableInterval Instance { get { return instance; } }
		/// <summary>
		/// The private constructor makes Instance the only object of this type.
		/// </summary>
		EmptySelectableInterval() {
		}
		public DateTimeRange Interval {
			get { return DateTimeRange.Empty; }
		}
		public ResourceItem Resource {
			get { return ResourceItemEmpty.Resource; }
		}
		public bool IsSelected {
			get { return false; }
		}
	}
}
