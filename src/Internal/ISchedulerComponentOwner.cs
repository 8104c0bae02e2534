/*
 * The owner side of components: initialization state and event, plus adding and removing logical
 * children.
 */
using System;
using System.Windows;

namespace DevExpress.Xpf.Scheduling.Internal {
	public interface ISchedulerComponentOwner {
		bool IsInitialized { get; }
		event EventHandler Initialized;
		void AddLogicalChild(DependencyObject child);
		void RemoveLogicalChild(DependencyObject child);
	}
}
