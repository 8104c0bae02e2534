/*
 * Holds one hit-test match, filled once by the constructor: the point tested, the kind of area
 * hit, the element found and its data context as a selectable interval.
 */
using System.Windows;

namespace DevExpress.Xpf.Scheduling.Input {
	internal class SchedulerHitInfo : ISchedulerHitInfo {
		/// <summary>
		/// Flag combination of the all-day area, appointment and cell hit kinds.
		/// </summary>
		internal const SchedulerHitTestType LayoutHitTestType = SchedulerHitTestType.AllDayArea | SchedulerHitTestType.Appointment | SchedulerHitTestType.Cell;
		public SchedulerHitInfo(Point hitPoint, SchedulerHitTestType hitTestType, FrameworkElement element, ISelectableInterval viewModel) {
			HitPoint = hitPoint;
			HitTestType = hitTestType;
			Element = element;
			ViewModel = viewModel;
		}
		public Point HitPoint { get; private set; }
		public SchedulerHitTestType HitTestType { get; private set; }
		public FrameworkElement Element { get; private set; }
		public ISelectableInterval ViewModel { get; private set; }
	}
}
