// Stand-in for an outside library (the Mvvm.UI namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Mvvm.UI {
	public static class LayoutTreeHelper {
		/// <summary>
		/// The visual parents of an element, the nearest first.
		/// </summary>
		public static IEnumerable<DependencyObject> GetVisualParents(this DependencyObject element) {
			for(DependencyObject parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
				yield return parent;
		}
		/// <summary>
		/// All the visual descendants of an element, each before its own children.
		/// </summary>
		public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject element) {
			int count = VisualTreeHelper.GetChildrenCount(element);
			for(int i = 0; i < count; i++) {
				DependencyObject child = VisualTreeHelper.GetChild(element, i);
				yield return child;
				foreach(DependencyObject descendant in GetVisualChildren(child))
					yield return descendant;
			}
		}
	}
}
