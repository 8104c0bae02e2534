/*
 * Serves as the base for list-style views. Zooming is disabled, selected intervals are returned
 * unchanged, and as a selectable interval the view reports an empty interval, the empty resource
 * and no selection. Derived views supply the appointments and intervals to lay out, and the
 * binding that fills the visible intervals.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Scheduling {
	public abstract class ListViewBase : ViewBase, ISelectableInterval { 
		protected ListViewBase() {
		}
		/// <summary>
		/// Binding that feeds the current visible-interval collection. It is disposed when
		/// CreateVisibleIntervals builds a new one.
		/// </summary>
		private IDisposable visibleIntervalsBinding;
		internal abstract IEnumerable<AppointmentItem> GetLayoutAppointments(DateTimeRange interval);
		internal abstract IEnumerable<DateTimeRange> GetIntervals();
		public override void ZoomIn() {
		}
		public override void ZoomOut() {
		}
		public override DateTimeRange RoundSelectedInterval(DateTimeRange interval) {
			return interval;
		}
		public override void EnsureResourceVisible(ResourceItem resource) { 
		} 
		internal override bool CanZoomIn() {
			return false;
		}
		internal override bool CanZoomOut() {
			return false;
		}
		internal void UnSubscribeSelection() {
			if(VisualData != null)
				((ListViewVisualDataBase)VisualData).UnSubscribeAppointmentsSelection();
		}
		/// <summary>
		/// The visual data stops following the selection of the scheduler that the view leaves,
		/// while it still knows that scheduler.
		/// </summary>
		protected override void OnDetaching() {
			UnSubscribeSelection();
			base.OnDetaching();
		}
		internal override void SetContextMenuPlacementTarget() {
			// The placement set by an earlier call is cleared first. If an appointment element is
			// found for the menu, only the appointment menu is allowed and it is placed at that
			// element; otherwise the menu is locked.
			Scheduler.ContextMenuLocker.Unlock();
			FrameworkElement root = Scheduler.schedulerRoot;
			root.ClearValue(BarManager.DXContextMenuPlacementProperty);
			root.ClearValue(BarManager.DXContextMenuPlacementTargetProperty);
			UIElement appointmentElement = ((ListViewVisualDataBase)VisualData).TryGetContextMenuAppointmentElement();
			if(appointmentElement != null) {
				Scheduler.ContextMenuLocker.AllowedContextMenuTypes = ContextMenuType.AppointmentContextMenu.Yield();
				BarManager.SetDXContextMenuPlacementTarget(root, appointmentElement);
			} else {
				Scheduler.ContextMenuLocker.Lock();
			}
		}
		protected override ReadOnlyObservableCollection<DateTimeRange> CreateVisibleIntervals() {
			ObservableCollection<DateTimeRange> intervals = new ObservableCollection<DateTimeRange>();
			// The old binding is disposed so only the newest collection keeps receiving intervals.
			if(this.visibleIntervalsBinding != null)
				this.visibleIntervalsBinding.Dispose();
			this.visibleIntervalsBinding = CreateVisibleIntervalsBinding(intervals);
			return new ReadOnlyObservableCollection<DateTimeRange>(intervals);
		}
		protected abstract IDisposable CreateVisibleIntervalsBinding(ObservableCollection<DateTimeRange> targetVisibleIntervals);
		DateTimeRange ISelectableInterval.Interval { get { return DateTimeRange.Empty; } }
		ResourceItem ISelectableInterval.Resource { get { return ResourceItemEmpty.Resource; } }
		bool ISelectableInterval.IsSelected { get { return false; } }
	}
}
