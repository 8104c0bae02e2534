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
	/// their visible times, and, where they overlap, side by side in the columns (Vertical) or
	/// in the rows of RowHeight (Horizontal) that the calculator gave them. Each child's
	/// DataContext is its AppointmentViewModel.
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
		// the panel's size does not follow its children's: one measured again in its room while arranged does not measure the panel anew, over and over
		protected override void OnChildDesiredSizeChanged(UIElement child) {
		}
		/// <summary>
		/// A vertical panel shares its width among the columns of each group of overlapping
		/// appointments, a horizontal one stacks the rows.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize) {
			DateTimeRange interval = Interval;
			double ticks = (interval.End - interval.Start).Ticks;
			var items = InternalChildren.OfType<FrameworkElement>()
				.Select(x => new { Element = x, ViewModel = x.DataContext as AppointmentViewModel })
				.ToList();
			bool vertical = Orientation == Orientation.Vertical;
			double length = vertical ? finalSize.Height : finalSize.Width;
			foreach(var item in items) {
				if(item.ViewModel == null || ticks <= 0) {
					item.Element.Arrange(new Rect());
					continue;
				}
				DateTimeRange visible = item.ViewModel.VisibleInterval;
				double start = Math.Max(0, (visible.Start - interval.Start).Ticks / ticks * length);
				double end = Math.Min(length, (visible.End - interval.Start).Ticks / ticks * length);
				double size = Math.Max(end - start, vertical ? RowHeight : 4);
				double width = finalSize.Width / Math.Max(1, item.ViewModel.ColumnsCount);
				Rect rect = vertical ? new Rect(item.ViewModel.Column * width, start, width * item.ViewModel.ColumnSpan, size) : new Rect(start, item.ViewModel.Row * RowHeight, size, RowHeight);
				// measured in its own room, so that its texts wrap there and it is not clipped at its far edge, where it resizes
				item.Element.Measure(rect.Size);
				item.Element.Arrange(rect);
			}
			return finalSize;
		}
	}
}
