/*
 * Collects hit infos at a point by walking the scheduler's visual tree with WPF hit testing.
 * BuildCore starts the walk, and the filter callback runs for each visual the walk reaches. For
 * each one, the callback reads the HitTestBehavior attached settings and adds an entry for each
 * tagged element whose bounds contain the point. The result callback always continues, so the walk
 * does not stop at the first visual under the point.
 */
using System.Linq;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;


namespace DevExpress.Xpf.Scheduling.Input {
	internal class SchedulerHitInfoBuilder : HitInfoBuilderBase {
		protected override void BuildCore(SchedulerControl scheduler, Point hitPoint, SchedulerHitInfoCollection hitInfoCollection) {
			VisualTreeHelper.HitTest(scheduler,
				(DependencyObject o) => { return FilterCallback(o, scheduler, hitPoint, hitInfoCollection); },
				(HitTestResult r) => HitTestResultBehavior.Continue,
				new PointHitTestParameters(hitPoint));
		}
		/// <summary>
		/// The point must lie within [0, width) by [0, height) of the element's top-left corner,
		/// translated into scheduler coordinates. For example, with the corner at (100, 50) and a
		/// width of 80, X 179 passes and X 180 fails.
		/// </summary>
		protected virtual bool CheckValidHitPoint(FrameworkElement hitElement, SchedulerControl scheduler, Point hitPoint) {
			Point leftTop = hitElement.TranslatePoint(new Point(), scheduler);
			double dx = (hitPoint.X - leftTop.X);
			double dy = (hitPoint.Y - leftTop.Y);
			return dx >= 0 && dy >= 0 && dx < hitElement.ActualWidth && dy < hitElement.ActualHeight;
		}
		protected HitTestFilterBehavior FilterCallback(DependencyObject target, SchedulerControl scheduler, Point hitPoint, SchedulerHitInfoCollection hitInfoCollection) {
			UIElement element = target as UIElement;
			if (element == null || element.Visibility == Visibility.Collapsed)
				return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
			// An element with no explicit setting counts as Continue. Stop ends the walk, and
			// ContinueSkipSelfAndChildren prunes this subtree before anything is recorded.
			HitTestFilterBehavior filterBehavior = HitTestBehavior.GetHitTestFilterBehavior(element) ?? HitTestFilterBehavior.Continue;
			if (filterBehavior == HitTestFilterBehavior.Stop || filterBehavior == HitTestFilterBehavior.ContinueSkipSelfAndChildren)
				return filterBehavior;
			SchedulerHitTestType? hitTestType = HitTestBehavior.GetHitTestType(element);
			if (!hitTestType.HasValue)
				return filterBehavior;
			// Uses the element itself if it is a FrameworkElement, otherwise its nearest
			// FrameworkElement ancestor.
			FrameworkElement hitElement = element.Yield()
				.Concat(element.GetVisualParents())
				.OfType<FrameworkElement>()
				.FirstOrDefault();
			if (hitElement == null || !CheckValidHitPoint(hitElement, scheduler, hitPoint))
				return filterBehavior;
			// A data context that is not an interval falls back to the shared empty instance, so
			// the entry's ViewModel is not null.
			ISelectableInterval viewModel = hitElement.DataContext as ISelectableInterval ?? EmptySelectableInterval.Instance;
			hitInfoCollection.Add(new SchedulerHitInfo(hitPoint, hitTestType.Value, hitElement, viewModel));
			// The element's own filter behavior is returned whether or not an entry was added, so
			// children are still visited and nested tagged elements can add entries too.
			return filterBehavior;
		}
	}
}
