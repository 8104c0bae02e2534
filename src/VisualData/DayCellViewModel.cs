/*
 * Cell models for the day view: a timed cell that records work time and an hour-boundary flag, and
 * an all-day cell that differs from the base only by allowing the in-place editor.
 */
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class DayCellViewModel : CellViewModel {
		public DayCellViewModel(DateTimeRange interval, ResourceItem resource, bool isWorkTime) : base(interval, resource) {
			// Set once from the interval converted to a TimeInterval; nothing here recalculates it
			// later.
			IsHourBoundary = DateTimeHelper.IsHourEndBoundary(interval.ToTimeInterval());
			IsWorkTime = isWorkTime;
		}
		public bool IsWorkTime { get; private set; }
		public bool IsHourBoundary { get; private set; }
	}
	public class AllDayCellViewModel : CellViewModel {
		public AllDayCellViewModel(DateTimeRange interval, ResourceItem resource) : base(interval, resource) { }
		internal override bool CanShowCellInplaceEditor { get { return true; } }
	}
}
