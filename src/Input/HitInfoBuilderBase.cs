using System.Windows;

namespace DevExpress.Xpf.Scheduling.Input {
	/// <summary>
	/// Finds what a point of a view hits, from the top element down.
	/// </summary>
	internal abstract class HitInfoBuilderBase {
		public SchedulerHitInfoCollection Build(SchedulerControl scheduler, Point hitPoint) {
			SchedulerHitInfoCollection result = new SchedulerHitInfoCollection();
			BuildCore(scheduler, hitPoint, result);
			return result;
		}
		protected abstract void BuildCore(SchedulerControl scheduler, Point hitPoint, SchedulerHitInfoCollection hitInfoCollection);
	}
}
