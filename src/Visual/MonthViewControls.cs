/*
 * Provides two month-view layouts that differ in how a cell's height is derived from the
 * scrollable height.
 */
using System.Windows;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class MonthViewGroupByResourceControl : MonthViewControlBase {
		static MonthViewGroupByResourceControl() {
			DependencyPropertyRegistrator<MonthViewGroupByResourceControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// The height is split evenly across weeks, with no separator space removed. For example,
		/// 600 over 5 weeks gives 120.
		/// </summary>
		protected override double CalculateCellHeight() {
			double usedHeight = ScrollAreaHeight;
			return usedHeight / View.WeekCount;
		}
	}
	public class MonthViewGroupByDateControl : MonthViewControlBase {
		static MonthViewGroupByDateControl() {
			DependencyPropertyRegistrator<MonthViewGroupByDateControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// Space for separators between resources is removed first. For example, height 600,
		/// separator 10, 3 resources and 5 weeks give (600 - 20) / 3 / 5 ≈ 38.7.
		/// </summary>
		protected override double CalculateCellHeight() {
			double usedHeight = ScrollAreaHeight;
			usedHeight -= (View.ResourcesPerPage - 1) * View.GroupSeparatorSize;
			return usedHeight / View.ResourcesPerPage / View.WeekCount;
		}
	}
}
