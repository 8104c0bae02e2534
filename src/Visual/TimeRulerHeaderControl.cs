/*
 * Declares a themed content presenter that hit testing reports as part of the ruler.
 */
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class TimeRulerHeaderControl : ContentPresenter {
		static TimeRulerHeaderControl() {
			DependencyPropertyRegistrator<TimeRulerHeaderControl>.New()
				.OverrideDefaultStyleKey()
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, SchedulerHitTestType.Ruler);
		}
	}
}
