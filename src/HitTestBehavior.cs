/*
 * Declares two attached properties that let an element carry a scheduler hit-test type and a WPF
 * hit-test filter behavior, with typed get and set helpers. Both are nullable and registered
 * without metadata, so an element on which they were never set reads null.
 */
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling {
	public static class HitTestBehavior {
		public static readonly DependencyProperty HitTestTypeProperty =
			DependencyProperty.RegisterAttached("HitTestType",
				typeof(SchedulerHitTestType?),
				typeof(HitTestBehavior), null);
		public static readonly DependencyProperty HitTestFilterBehaviorProperty =
			DependencyProperty.RegisterAttached("HitTestFilterBehavior",
				typeof(HitTestFilterBehavior?),
				typeof(HitTestBehavior), null);
		public static SchedulerHitTestType? GetHitTestType(DependencyObject obj) {
			return (SchedulerHitTestType?)obj.GetValue(HitTestTypeProperty);
		}
		public static void SetHitTestType(DependencyObject obj, SchedulerHitTestType? value) {
			obj.SetValue(HitTestTypeProperty, value);
		}
		public static HitTestFilterBehavior? GetHitTestFilterBehavior(DependencyObject obj) {
			return (HitTestFilterBehavior?)obj.GetValue(HitTestFilterBehaviorProperty);
		}
		public static void SetHitTestFilterBehavior(DependencyObject obj, HitTestFilterBehavior? value) {
			obj.SetValue(HitTestFilterBehaviorProperty, value);
		}
	}
}
