using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// Lays the appointments of a cell container out over its Interval: along Orientation by
	/// their visible times, and, where they overlap, side by side (Vertical) or in rows of
	/// RowHeight (Horizontal). Each child's DataContext is its AppointmentViewModel.
	/// </summary>
	public class AppointmentsPanel : Panel {
		public static readonly DependencyProperty IntervalProperty;
		public static readonly DependencyProperty OrientationProperty;
		public static readonly DependencyProperty RowHeightProperty;
		static AppointmentsPanel() {
			DependencyPropertyRegistrator<AppointmentsPanel>.New()
				.Register(x => x.Interval, out IntervalProperty, DateTimeRange.Empty, FrameworkPropertyMetadataOptions.AffectsArrange)
				.Register(x => x.Orientation, out OrientationProperty, Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsArrange)
				.Register(x => x.RowHeight, out RowHeightProperty, 20.0, FrameworkPropertyMetadataOptions.AffectsArrange);
		}
		public DateTimeRange Interval { get { return (DateTimeRange)GetValue(IntervalProperty); } set { SetValue(IntervalProperty, value); } }
		public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
		public double RowHeight { get { return (double)GetValue(RowHeightProperty); } set { SetValue(RowHeightProperty, value); } }
		protected override Size MeasureOverride(Size availableSize) {
			foreach(UIElement child in InternalChildren)
				child.Measure(availableSize);
			return new Size();
		}
		/// <summary>
		/// Each appointment takes the first lane that is free at its start; a vertical panel
		/// shares its width among the lanes, a horizontal one stacks them.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize) {
			DateTimeRange interval = Interval;
			double ticks = (interval.End - interval.Start).Ticks;
			var items = InternalChildren.OfType<FrameworkElement>()
				.Select(x => new { Element = x, ViewModel = x.DataContext as AppointmentViewModel })
				.OrderBy(x => x.ViewModel == null ? DateTime.MinValue : x.ViewModel.VisibleInterval.Start)
				.ToList();
			var laneEnds = new List<DateTime>();
			var lanes = new Dictionary<FrameworkElement, int>();
			foreach(var item in items) {
				if(item.ViewModel == null || ticks <= 0)
					continue;
				DateTimeRange visible = item.ViewModel.VisibleInterval;
				int lane = laneEnds.FindIndex(end => end <= visible.Start);
				if(lane < 0) {
					lane = laneEnds.Count;
					laneEnds.Add(visible.End);
				} else
					laneEnds[lane] = visible.End;
				lanes[item.Element] = lane;
			}
			bool vertical = Orientation == Orientation.Vertical;
			double length = vertical ? finalSize.Height : finalSize.Width;
			foreach(var item in items) {
				int lane;
				if(!lanes.TryGetValue(item.Element, out lane)) {
					item.Element.Arrange(new Rect());
					continue;
				}
				DateTimeRange visible = item.ViewModel.VisibleInterval;
				double start = Math.Max(0, (visible.Start - interval.Start).Ticks / ticks * length);
				double end = Math.Min(length, (visible.End - interval.Start).Ticks / ticks * length);
				double size = Math.Max(end - start, vertical ? RowHeight : 4);
				if(vertical) {
					double width = finalSize.Width / laneEnds.Count;
					item.Element.Arrange(new Rect(lane * width, start, width, size));
				} else
					item.Element.Arrange(new Rect(start, lane * RowHeight, size, RowHeight));
			}
			return finalSize;
		}
	}
}
