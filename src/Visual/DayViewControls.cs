/*
 * Provides two day-view layouts that differ only in how a cell's width is derived from the
 * scrollable width. One places group separators between resources, the other between days.
 */
using System.Windows;
using DevExpress.Mvvm.UI.Native;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class DayViewGroupByResourceControl : DayViewControlBase {
		static DayViewGroupByResourceControl() {
			DependencyPropertyRegistrator<DayViewGroupByResourceControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// Under resource grouping, separators sit between resources. For example, width 1000,
		/// separator 10, 3 resources and 2 days give (1000 - 20) / 3 / 2 ≈ 163.3. Without resource
		/// grouping, ResourcesPerPage is ignored and width 1000 over 2 days gives 500.
		/// </summary>
		protected override double CalculateCellWidth() {
			double usedWidth = ScrollAreaWidth;
			if(View.Scheduler.ActualGroupType == SchedulerGroupType.Resource) {
				usedWidth -= View.GroupSeparatorSize * (View.ResourcesPerPage - 1);
				return usedWidth / View.ResourcesPerPage / VisualData.DayCount;
			}
			return usedWidth / VisualData.DayCount;
		}
	}
	public class DayViewGroupByDateControl : DayViewControlBase {
		static DayViewGroupByDateControl() {
			DependencyPropertyRegistrator<DayViewGroupByDateControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// Separators sit between days here, whatever the grouping. For example, width 1000,
		/// separator 10, 3 resources and 2 days give (1000 - 10) / 3 / 2 = 165.
		/// </summary>
		protected override double CalculateCellWidth() {
			double usedWidth = ScrollAreaWidth;
			usedWidth -= View.GroupSeparatorSize * (VisualData.DayCount - 1);
			return usedWidth / View.ResourcesPerPage / VisualData.DayCount;
		}
	}
}
