/*
 * Declares a non-focusable, themed control that hit testing reports as part of the ruler.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class TimeMarkerControl : Control {
		static TimeMarkerControl() {
			DependencyPropertyRegistrator<TimeMarkerControl>.New()
				.OverrideDefaultStyleKey()
				.OverrideMetadata(FocusableProperty, false)
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, SchedulerHitTestType.Ruler);
		}
	}
}
