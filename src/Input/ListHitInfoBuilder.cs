using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Input {
	/// <summary>
	/// The hit test of the list view: a point on a row of its grid hits that row's appointment.
	/// </summary>
	internal class ListHitInfoBuilder : HitInfoBuilderBase {
		protected override void BuildCore(SchedulerControl scheduler, Point hitPoint, SchedulerHitInfoCollection hitInfoCollection) {
			HitTestResult result = VisualTreeHelper.HitTest(scheduler, hitPoint);
			if(result == null)
				return;
			// The row and its cells show their appointment's view model.
			FrameworkElement hitElement = result.VisualHit.Yield().Concat(result.VisualHit.GetVisualParents()).OfType<FrameworkElement>().FirstOrDefault(x => x.DataContext is AppointmentViewModel);
			if(hitElement != null)
				hitInfoCollection.Add(new SchedulerHitInfo(hitPoint, SchedulerHitTestType.Appointment, hitElement, (AppointmentViewModel)hitElement.DataContext));
		}
	}
}
