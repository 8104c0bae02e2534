using System.Windows;

namespace DevExpress.Xpf.Scheduling.Input {
	/// <summary>
	/// The hit test of the list and agenda views: their grid handles its own rows, so a point
	/// hits nothing of the scheduler's.
	/// </summary>
	internal class ListHitInfoBuilder : HitInfoBuilderBase {
		protected override void BuildCore(SchedulerControl scheduler, Point hitPoint, SchedulerHitInfoCollection hitInfoCollection) {
		}
	}
}
