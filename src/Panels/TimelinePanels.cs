/*
 * Panels and a navigation control for the timeline's auto-height layout.
 * TimelineAutoHeightGroupsPanel forwards the view, visual data and container styles to each group
 * child, when the child is created and on every change.
 * TimelineAutoHeightResourceHeadersContainersPanel follows a main groups panel: after each of the
 * main panel's measures it stores that panel's per-item minimum sizes, keyed by source index, and
 * copies its vertical offset and viewport, so headers line up with the rows. TimelineHeadersPanel
 * places date headers on a row and column grid. TimelineAutoHeightNavigationPanel measures within
 * AvailableHeight and reports no height.
 */
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Scheduling.Panels {
	public class TimelineAutoHeightGroupsPanel : ItemsContainerPanel<TimelineAutoHeightGroupPanel> {
		public static readonly DependencyProperty ViewProperty;
		public static readonly DependencyProperty VisualDataProperty;
		public static readonly DependencyProperty ItemContainerAppointmentsContainerStyleProperty;
		public static readonly DependencyProperty ItemContainerDragAppointmentsContainerStyleProperty;
		public ViewBase View { get { return (ViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
		public TimelineViewVisualData VisualData { get { return (TimelineViewVisualData)GetValue(VisualDataProperty); } set { SetValue(VisualDataProperty, value); } }
		public Style ItemContainerAppointmentsContainerStyle { get { return (Style)GetValue(ItemContainerAppointmentsContainerStyleProperty); } set { SetValue(ItemContainerAppointmentsContainerStyleProperty, value); } }
		public Style ItemContainerDragAppointmentsContainerStyle { get { return (Style)GetValue(ItemContainerDragAppointmentsContainerStyleProperty); } set { SetValue(ItemContainerDragAppointmentsContainerStyleProperty, value); } }
		static TimelineAutoHeightGroupsPanel() {
			DependencyPropertyRegistrator<TimelineAutoHeightGroupsPanel>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.View, out ViewProperty, default(ViewBase), (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.View = newValue);
				})
				.Register(x => x.VisualData, out VisualDataProperty, default(TimelineViewVisualData), (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.VisualData = newValue);
				})
				.Register(x => x.ItemContainerAppointmentsContainerStyle, out ItemContainerAppointmentsContainerStyleProperty, null, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.AppointmentsContainerStyle = newValue);
				})
				.Register(x => x.ItemContainerDragAppointmentsContainerStyle, out ItemContainerDragAppointmentsContainerStyleProperty, null, (x, oldValue, newValue) => {
					x.UpdateChildProperties(child => child.DragAppointmentsContainerStyle = newValue);
				});
		}
		protected override void InitChildProperties(TimelineAutoHeightGroupPanel child) {
			base.InitChildProperties(child);
			child.View = View;
			child.VisualData = VisualData;
			child.AppointmentsContainerStyle = ItemContainerAppointmentsContainerStyle;
			child.DragAppointmentsContainerStyle = ItemContainerDragAppointmentsContainerStyle;
		}
		protected override TimelineAutoHeightGroupPanel CreateChildCore() {
			return new TimelineAutoHeightGroupPanel();
		}
	}
	public class TimelineAutoHeightResourceHeadersContainersPanel : ResourceHeadersContainerPanel {
		public static readonly DependencyProperty MainPanelProperty;
		/// <summary>
		/// Holds only the sizes from the main panel's latest measure, so it covers only the groups
		/// that exist as children at that moment.
		/// </summary>
		Dictionary<int, double> desiredItemMinSizes = new Dictionary<int, double>();
		/// <summary>
		/// Never cleared, so an index measured at any time keeps its last size as a fallback once
		/// its group is no longer a child.
		/// </summary>
		Dictionary<int, double> allDesiredItemMinSizes = new Dictionary<int, double>();
		public TimelineAutoHeightGroupsPanel MainPanel { get { return (TimelineAutoHeightGroupsPanel)GetValue(MainPanelProperty); } set { SetValue(MainPanelProperty, value); } }
		static TimelineAutoHeightResourceHeadersContainersPanel() {
			DependencyPropertyRegistrator<TimelineAutoHeightResourceHeadersContainersPanel>.New()
				.Register(x => x.MainPanel, out MainPanelProperty, default(TimelineAutoHeightGroupsPanel), (x, oldValue, newValue) => {
					x.OnMainPanelChanged(oldValue, newValue);
				});
		}
		/// <summary>
		/// Detaching before attaching keeps a replaced main panel from still updating this one; the
		/// remeasure reflects the new source of sizes.
		/// </summary>
		void OnMainPanelChanged(TimelineAutoHeightGroupsPanel oldValue, TimelineAutoHeightGroupsPanel newValue) {
			if(oldValue != null) {
				oldValue.Measured -= OnMainPanelMeasured;
				oldValue.VScrollInfo.OffsetChanged -= OnMainPanelOffsetChanged;
			}
			if(newValue != null) {
				newValue.Measured += OnMainPanelMeasured;
				newValue.VScrollInfo.OffsetChanged += OnMainPanelOffsetChanged;
			}
			InvalidateMeasure();
		}
		void OnMainPanelOffsetChanged(object sender, ValueChangedEventArgs<double> e) {
			VScrollInfo.Offset = MainPanel.VScrollInfo.Offset;
		}
		void OnMainPanelMeasured(object sender, EventArgs e) {
			// The old pairs are copied before clearing, so a remeasure is requested only when the
			// new pairs differ in value or in enumeration order.
			var oldValues = desiredItemMinSizes.ToList();
			desiredItemMinSizes.Clear();
			foreach(TimelineAutoHeightGroupPanel child in MainPanel.ChildrenCore) {
				int index = ItemData.GetItemData(child).SourceIndex;
				var value = MainPanel.GetDesiredItemMinSize(child);
				desiredItemMinSizes[index] = value;
				allDesiredItemMinSizes[index] = value;
			}
			if(!oldValues.SequenceEqual(desiredItemMinSizes.ToList()))
				InvalidateMeasure();
			// Offset and viewport are copied after every main measure, whether or not the sizes
			// changed.
			VScrollInfo.Offset = MainPanel.VScrollInfo.Offset;
			VScrollInfo.Viewport = MainPanel.VScrollInfo.Viewport;
		}
		protected override Size MeasureOverride(Size avSize) {
			// Until the main panel has a non-empty desired size, nothing is measured and the size
			// is empty.
			if(MainPanel == null || MainPanel.DesiredSize == default(Size)) {
				return default(Size);
			}
			return base.MeasureOverride(avSize);
		}
		/// <summary>
		/// The lookup falls back in order: sizes from the latest measure, then, after asking the
		/// main panel to remeasure, the last size ever recorded for the index, then the base
		/// minimum.
		/// </summary>
		protected internal override double GetDesiredItemMinSize(ResourceHeaderControl child) {
			double value = 0.0;
			var index = ItemData.GetItemData(child).SourceIndex;
			if(desiredItemMinSizes.TryGetValue(index, out value))
				return value;
			MainPanel.InvalidateMeasure();
			if(allDesiredItemMinSizes.TryGetValue(index, out value))
				return value;
			return base.GetDesiredItemMinSize(child);
		}
	}
	/// <summary>
	/// The date headers of the timeline, each in the row of its scale and over the columns of the
	/// main scale's intervals that it spans; a row is as high as its highest header.
	/// </summary>
	public class TimelineHeadersPanel : System.Windows.Controls.Panel {
		double rowHeight;
		static TimelineDateHeaderViewModel GetHeader(UIElement child) {
			return ((FrameworkElement)child).DataContext as TimelineDateHeaderViewModel;
		}
		protected override Size MeasureOverride(Size availableSize) {
			double rows = 0;
			rowHeight = 0;
			foreach(UIElement child in InternalChildren) {
				TimelineDateHeaderViewModel header = GetHeader(child);
				// Width follows the header's share of the columns. For example, 800 wide with 4
				// columns and ColumnSpan 2 gives 400. A header without a model or columns is
				// measured with unlimited width.
				child.Measure(new Size(header == null || header.ColumnsCount <= 0 ? double.PositiveInfinity : availableSize.Width * header.ColumnSpan / header.ColumnsCount, double.PositiveInfinity));
				if(header == null || header.RowSpan <= 0)
					continue;
				// Row height is the largest per-row share, for example 60 high over RowSpan 2
				// gives 30. Row 1 with RowSpan 2 makes at least 3 rows.
				rowHeight = Math.Max(rowHeight, child.DesiredSize.Height / header.RowSpan);
				rows = Math.Max(rows, header.Row + header.RowSpan);
			}
			return new Size(0, rows * rowHeight);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			foreach(UIElement child in InternalChildren) {
				TimelineDateHeaderViewModel header = GetHeader(child);
				if(header == null || header.ColumnsCount <= 0 || header.RowSpan <= 0) {
					// A header that cannot be placed is arranged into an empty rectangle.
					child.Arrange(new Rect());
					continue;
				}
				// With 800 width and 4 columns each column is 200, so Column 1, ColumnSpan 2, Row
				// 1 and a rowHeight of 30 give x 200, width 400 and y 30. The rowHeight value is
				// the one from the last measure.
				double columnWidth = finalSize.Width / header.ColumnsCount;
				child.Arrange(new Rect(header.Column * columnWidth, header.Row * rowHeight, header.ColumnSpan * columnWidth, header.RowSpan * rowHeight));
			}
			return finalSize;
		}
	}
	public class TimelineAutoHeightNavigationPanel : NavigationControl {
		public static readonly DependencyProperty AvailableHeightProperty;
		BindingController<IntervalResourceViewModel> controller;
		public double AvailableHeight { get { return (double)GetValue(AvailableHeightProperty); } set { SetValue(AvailableHeightProperty, value); } }
		static TimelineAutoHeightNavigationPanel() {
			DependencyPropertyRegistrator<TimelineAutoHeightNavigationPanel>.New()
				.Register(x => x.AvailableHeight, out AvailableHeightProperty, 0.0, FrameworkPropertyMetadataOptions.AffectsMeasure);
		}
		public TimelineAutoHeightNavigationPanel() {
			DataContextChanged += OnChildDataContextChanged;
			controller = new BindingController<IntervalResourceViewModel>(Setup, OnViewModelPropertyChanged);
			// The direct cast leaves a null DataContext as null but throws for any other type.
			controller.ViewModel = GetViewModel(this.DataContext);
		}
		IntervalResourceViewModel GetViewModel(object data) {
			return (IntervalResourceViewModel)data;
		}
		void OnChildDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			controller.ViewModel = GetViewModel(this.DataContext);
		}
		void Setup() {
			Update(GetViewModel(this.DataContext));
		}
		void OnViewModelPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e) {
			// Only changes of the two navigation commands rerun Update.
			if(e.PropertyName == SR.IntervalResourceViewModel.GoBackCommand || e.PropertyName == SR.IntervalResourceViewModel.GoNextCommand) {
				Setup();
			}
		}
		protected override Size MeasureOverride(Size avSize) {
			var availabletSize = new Size(avSize.Width, AvailableHeight);
			// The height offered is always AvailableHeight and the reported height is 0, so the
			// content never sets its container's height; only the width is passed through.
			return new Size(base.MeasureOverride(availabletSize).Width, 0);
		}
	}
}
