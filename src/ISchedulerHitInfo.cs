using System.Windows;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// What a point of the scheduler hits: the kind of part, its element and its interval.
	/// </summary>
	public interface ISchedulerHitInfo {
		Point HitPoint { get; }
		SchedulerHitTestType HitTestType { get; }
		FrameworkElement Element { get; }
		ISelectableInterval ViewModel { get; }
	}
}
