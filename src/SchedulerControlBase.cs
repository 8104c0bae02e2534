using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A control that the scheduler's components and menus join as logical children.
	/// </summary>
	public abstract class SchedulerControlBase : Control, ISchedulerComponentOwner {
		readonly List<DependencyObject> logicalChildren = new List<DependencyObject>();
		protected override IEnumerator LogicalChildren {
			get { return new MergedEnumerator(new IEnumerator[] { base.LogicalChildren ?? Enumerable.Empty<object>().GetEnumerator(), logicalChildren.GetEnumerator() }); }
		}
		/// <summary>
		/// A WPF context menu stays out: it opens in a popup, which can't take a child that has a
		/// logical parent.
		/// </summary>
		protected void AddLogicalChildCore(DependencyObject child) {
			if(child is ContextMenu)
				return;
			logicalChildren.Add(child);
			AddLogicalChild(child);
		}
		protected void RemoveLogicalChildCore(DependencyObject child) {
			logicalChildren.Remove(child);
			RemoveLogicalChild(child);
		}
		void ISchedulerComponentOwner.AddLogicalChild(DependencyObject child) {
			AddLogicalChildCore(child);
		}
		void ISchedulerComponentOwner.RemoveLogicalChild(DependencyObject child) {
			RemoveLogicalChildCore(child);
		}
	}
}
