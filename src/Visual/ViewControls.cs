/*
 * Builds the controls that draw the scheduler's views and their appointments. The day view control
 * keeps its SchedulerScrollViewer and the view's visual data in step, turning pixel offsets into
 * rows and back. The day and month controls give the visual data their cell size when they resize.
 * ScrollPanelPresenter is scroll content that shifts its child by the offsets, and
 * SchedulerScrollViewer tells where and how far a drag scrolls. The appointment controls hold
 * display settings and tell when the mouse is over an edge that resizes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
	/// <summary>
	/// The control that draws a view; its scroll viewer holds the cells.
	/// </summary>
	public class ViewControlBase : Control {
		/// <summary>
		/// Searched anew on each read: the first SchedulerScrollViewer among the visual children
		/// that LayoutTreeHelper yields, or null while there is none, so the members below check
		/// for null.
		/// </summary>
		internal SchedulerScrollViewer ScrollViewer { get { return LayoutTreeHelper.GetVisualChildren(this).OfType<SchedulerScrollViewer>().FirstOrDefault(); } }
		/// <summary>
		/// The arrows, Home, End, PageUp and PageDown pressed on a focused cell move the
		/// selection (SchedulerControl.OnKeyDown): the scroll viewer of the template leaves them.
		/// </summary>
		protected override bool HandlesScrolling { get { return true; } }
	}
	/// <summary>
	/// The control of a day view: its cells share the width of the scroll area.
	/// </summary>
	public abstract class DayViewControlBase : ViewControlBase {
		/// <summary>
		/// The scroll viewer of the cells and the rows of the visual data move together: a scroll
		/// moves the top row, a new top row or a new layout scrolls the viewer, and the visual data
		/// learns the height of a row and how many rows are in view.
		/// </summary>
		protected DayViewControlBase() {
			// ScrollChanged bubbles up from any scroll viewer in the template, so OnScrollChanged
			// filters by the original source.
			AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
			DataContextChanged += OnDataContextChanged;
		}
		/// <summary>
		/// Null when the active view is not a day view; then VisualData is null too, and the
		/// handlers below do nothing.
		/// </summary>
		protected DayViewBase View { get { return SchedulerControl.GetActiveView(this) as DayViewBase; } }
		protected DayViewVisualDataBase VisualData { get { return View == null ? null : View.VisualData as DayViewVisualDataBase; } }
		/// <summary>
		/// The viewer's viewport width, or the control's own width while there is no viewer.
		/// </summary>
		protected double ScrollAreaWidth { get { return ScrollViewer == null ? ActualWidth : ScrollViewer.ViewportWidth; } }
		/// <summary>
		/// Rows share the scroll extent evenly, so an extent of 1152 over 48 rows gives 24. It is
		/// zero without a viewer, visual data or rows, which UpdateRows takes as no layout yet.
		/// </summary>
		double RowHeight { get { return ScrollViewer == null || VisualData == null || VisualData.RowCount <= 0 ? 0 : ScrollViewer.ExtentHeight / VisualData.RowCount; } }
		void OnScrollChanged(object sender, ScrollChangedEventArgs e) {
			// Only the cells' viewer counts, and only once rows have a height. UpdateRows runs
			// first so that RowHeight and the row count in view are current for both branches.
			if(!(e.OriginalSource is SchedulerScrollViewer) || !UpdateRows())
				return;
			// A change of extent or viewport height comes from a resize or a new row layout, not a
			// user scroll, so the viewer is put back on the top row that the visual data keeps and
			// the same row stays at the top. Otherwise the pixel offset becomes a row offset,
			// possibly fractional: 360 over rows of 24 gives 15.
			if(e.ExtentHeightChange != 0 || e.ViewportHeightChange != 0)
				ScrollToTopRow();
			else
				VisualData.VerticalScrollOffset = e.VerticalOffset / RowHeight;
		}
		/// <summary>
		/// The visual data learns the height of a row and how many rows are in view; false while
		/// the scroll viewer has no rows.
		/// </summary>
		bool UpdateRows() {
			// VisualData and RowHeight are read once each because both search the tree on every
			// read.
			DayViewVisualDataBase visualData = VisualData;
			double rowHeight = RowHeight;
			if(visualData == null || rowHeight <= 0)
				return false;
			// The row height goes to the visual data on every call, unlike the row count below.
			visualData.CellHeight = rowHeight;
			// Rows in view may be fractional: a viewport 300 high over rows of 24 holds 12.5.
			double rows = ScrollViewer.ViewportHeight / rowHeight;
			// Only a change of the count queues UpdateMoreButtons, through the scheduler's
			// QueueOrRunApplyChanges, so scrolls that keep the viewport size queue nothing.
			if(rows != visualData.ViewportRowCount) {
				visualData.ViewportRowCount = rows;
				View.Scheduler.QueueOrRunApplyChanges(SchedulerChangeActions.UpdateMoreButtons);
			}
			return true;
		}
		void ScrollToTopRow() {
			// Rows are turned back into pixels: a top row of 15 with rows of 24 scrolls to 360.
			// With no rows yet, RowHeight is 0 and the viewer goes to the top.
			if(ScrollViewer != null && VisualData != null)
				ScrollViewer.ScrollToVerticalOffset(VisualData.VerticalScrollOffset * RowHeight);
		}
		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// The old context is unhooked before the new one is hooked, so only the current
			// context's changes move the viewer. A context that is not INotifyPropertyChanged
			// hooks nothing.
			if(e.OldValue is System.ComponentModel.INotifyPropertyChanged)
				((System.ComponentModel.INotifyPropertyChanged)e.OldValue).PropertyChanged -= OnVisualDataPropertyChanged;
			if(e.NewValue is System.ComponentModel.INotifyPropertyChanged)
				((System.ComponentModel.INotifyPropertyChanged)e.NewValue).PropertyChanged += OnVisualDataPropertyChanged;
			// New visual data of a view that keeps this control (the same kind of view made
			// anew) gets the rows of the scroll viewer, whose extent may not change.
			if(UpdateRows())
				ScrollToTopRow();
		}
		void OnVisualDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Only the top row moves the viewer; a change of any other property is ignored here.
			if(e.PropertyName == "VerticalScrollOffset")
				ScrollToTopRow();
		}
		/// <summary>
		/// Called on a resize, and only while the visual data has days; the result becomes its
		/// CellWidth.
		/// </summary>
		protected abstract double CalculateCellWidth();
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
			base.OnRenderSizeChanged(sizeInfo);
			// With no days there is nothing to size, so the last CellWidth is kept.
			if(VisualData != null && VisualData.DayCount > 0)
				VisualData.CellWidth = CalculateCellWidth();
		}
	}
	/// <summary>
	/// The control of a month view: its week rows share the height of the scroll area.
	/// </summary>
	public abstract class MonthViewControlBase : ViewControlBase {
		/// <summary>
		/// Null unless the active view is a MonthView; then a resize leaves the cell height alone.
		/// </summary>
		protected MonthView View { get { return SchedulerControl.GetActiveView(this) as MonthView; } }
		/// <summary>
		/// The viewer's viewport height, or the control's own height while there is no viewer.
		/// </summary>
		protected double ScrollAreaHeight { get { return ScrollViewer == null ? ActualHeight : ScrollViewer.ViewportHeight; } }
		protected abstract double CalculateCellHeight();
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
			base.OnRenderSizeChanged(sizeInfo);
			ViewVisualData visualData = View == null ? null : View.VisualData as ViewVisualData;
			// Only a month view with weeks gets a new CellHeight, and its visual data must also be
			// a ViewVisualData.
			if(visualData != null && View.WeekCount > 0)
				visualData.CellHeight = CalculateCellHeight();
		}
	}
	public class TimelineViewControl : ViewControlBase {
		static TimelineViewControl() {
			// Only the default style key is overridden; the scrolling keys are handled as in
			// ViewControlBase.
			DependencyPropertyRegistrator<TimelineViewControl>.New().OverrideDefaultStyleKey();
		}
	}
	public class ListViewControl : ViewControlBase {
		static ListViewControl() {
			DependencyPropertyRegistrator<ListViewControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// The view of the template's grid keeps the clipboard keys from its cell editors.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			// Looked up after the template is applied. A template without a GridControl gets no
			// behavior, and the behavior goes on the grid's view, not on the grid.
			GridControl grid = LayoutTreeHelper.GetVisualChildren(this).OfType<GridControl>().FirstOrDefault();
			if(grid != null)
				Interaction.GetBehaviors(grid.View).Add(new ListViewGridClipboardBehavior());
		}
	}
	/// <summary>
	/// A cell of a day view's time ruler: its hour and its minutes, as texts.
	/// </summary>
	public class TimeRulerCellPresenter : ContentPresenter {
		public static readonly DependencyProperty HourStringProperty = DependencyProperty.Register("HourString", typeof(string), typeof(TimeRulerCellPresenter), new PropertyMetadata(null));
		public static readonly DependencyProperty MinuteStringProperty = DependencyProperty.Register("MinuteString", typeof(string), typeof(TimeRulerCellPresenter), new PropertyMetadata(null));
		/// <summary>
		/// There are no setters: both texts come only from the Content, in OnPropertyChanged.
		/// </summary>
		public string HourString { get { return (string)GetValue(HourStringProperty); } }
		public string MinuteString { get { return (string)GetValue(MinuteStringProperty); } }
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			// Only a new Content changes the texts.
			if(e.Property != ContentProperty)
				return;
			var cell = e.NewValue as TimeRulerCellViewModel;
			// The hour shows only on a cell whose IsHourBoundary is true. "%H" is the 24-hour hour
			// without a leading zero, so 09:00 gives "9" and 14:00 gives "14". Content that is not
			// a TimeRulerCellViewModel clears both texts.
			SetValue(HourStringProperty, cell == null || !cell.IsHourBoundary ? null : cell.DisplayTime.ToString("%H"));
			// Two-digit minutes on every cell, such as "00" or "05".
			SetValue(MinuteStringProperty, cell == null ? null : cell.DisplayTime.ToString("mm"));
		}
	}
	/// <summary>
	/// What a scroll viewer of the views scrolls: its content is dragged over near its edges.
	/// It keeps the size of the visible area and shows its content shifted by the offsets, so
	/// that a point over it is one of the visible area.
	/// </summary>
	public class ScrollPanelPresenter : ContentControl, IScrollInfo {
		/// <summary>
		/// Pixels per line; a wheel notch moves three lines, which is 48 pixels.
		/// </summary>
		const double LineStep = 16;
		/// <summary>
		/// The extent is the child's desired size and the viewport is the arranged size, both taken
		/// in ArrangeOverride. The offset stays between 0 and the extent minus the viewport.
		/// </summary>
		Size extent, viewport;
		Vector offset;
		public ScrollPanelPresenter() {
			// The child is placed at a negative position, so the parts scrolled away must be
			// clipped.
			ClipToBounds = true;
		}
		/// <summary>
		/// Set by the owning ScrollViewer, which also sets the two Can flags from its scroll bar
		/// settings.
		/// </summary>
		public ScrollViewer ScrollOwner { get; set; }
		public bool CanHorizontallyScroll { get; set; }
		public bool CanVerticallyScroll { get; set; }
		public double ExtentWidth { get { return extent.Width; } }
		public double ExtentHeight { get { return extent.Height; } }
		public double ViewportWidth { get { return viewport.Width; } }
		public double ViewportHeight { get { return viewport.Height; } }
		public double HorizontalOffset { get { return offset.X; } }
		public double VerticalOffset { get { return offset.Y; } }
		protected override Size MeasureOverride(Size constraint) {
			// On an axis that scrolls, the child is measured without bounds so that its desired
			// size is its full extent. The presenter itself asks for no more than the constraint:
			// a child wanting 1152 in a 400 constraint keeps 1152 as the extent while the
			// presenter wants 400.
			Size desired = base.MeasureOverride(new Size(CanHorizontallyScroll ? double.PositiveInfinity : constraint.Width, CanVerticallyScroll ? double.PositiveInfinity : constraint.Height));
			return new Size(System.Math.Min(desired.Width, constraint.Width), System.Math.Min(desired.Height, constraint.Height));
		}
		protected override Size ArrangeOverride(Size arrangeSize) {
			// Only the first visual child is scrolled.
			UIElement child = VisualTreeHelper.GetChildrenCount(this) == 0 ? null : VisualTreeHelper.GetChild(this, 0) as UIElement;
			// The extent is read from the child's last measure.
			extent = child == null ? new Size() : child.DesiredSize;
			viewport = arrangeSize;
			// The offsets are clamped again because the extent or the viewport may have changed.
			// An extent of 1152 and a viewport of 400 allow 0 to 752; a viewport of 1200 makes the
			// limit negative and the offset 0.
			offset = new Vector(Clamp(offset.X, extent.Width - viewport.Width), Clamp(offset.Y, extent.Height - viewport.Height));
			if(child != null)
				child.Arrange(new Rect(new Point(-offset.X, -offset.Y), new Size(System.Math.Max(extent.Width, arrangeSize.Width), System.Math.Max(extent.Height, arrangeSize.Height))));
			// The owner rereads the extent, viewport and offsets; this is how ScrollViewer learns
			// of changes and raises ScrollChanged.
			if(ScrollOwner != null)
				ScrollOwner.InvalidateScrollInfo();
			return arrangeSize;
		}
		/// <summary>
		/// A negative max, which occurs when the extent is smaller than the viewport, gives 0.
		/// </summary>
		static double Clamp(double value, double max) {
			return System.Math.Max(0, System.Math.Min(value, max));
		}
		public void SetHorizontalOffset(double value) {
			// The new offset is clamped at once, but the child moves only at the next arrange.
			offset.X = Clamp(value, extent.Width - viewport.Width);
			InvalidateArrange();
		}
		public void SetVerticalOffset(double value) {
			offset.Y = Clamp(value, extent.Height - viewport.Height);
			InvalidateArrange();
		}
		/// <summary>
		/// Lines move by LineStep, pages by the viewport size and wheel steps by three lines, and
		/// all of them go through the clamping setters.
		/// </summary>
		public void LineUp() { SetVerticalOffset(offset.Y - LineStep); }
		public void LineDown() { SetVerticalOffset(offset.Y + LineStep); }
		public void LineLeft() { SetHorizontalOffset(offset.X - LineStep); }
		public void LineRight() { SetHorizontalOffset(offset.X + LineStep); }
		public void PageUp() { SetVerticalOffset(offset.Y - viewport.Height); }
		public void PageDown() { SetVerticalOffset(offset.Y + viewport.Height); }
		public void PageLeft() { SetHorizontalOffset(offset.X - viewport.Width); }
		public void PageRight() { SetHorizontalOffset(offset.X + viewport.Width); }
		public void MouseWheelUp() { SetVerticalOffset(offset.Y - 3 * LineStep); }
		public void MouseWheelDown() { SetVerticalOffset(offset.Y + 3 * LineStep); }
		public void MouseWheelLeft() { SetHorizontalOffset(offset.X - 3 * LineStep); }
		public void MouseWheelRight() { SetHorizontalOffset(offset.X + 3 * LineStep); }
		/// <summary>
		/// Returns the rectangle as given and changes no offset, so bringing an element into view
		/// does not scroll this presenter.
		/// </summary>
		public Rect MakeVisible(System.Windows.Media.Visual visual, Rect rectangle) {
			return rectangle;
		}
	}
	/// <summary>
	/// The scroll viewer of a view's cells; a drag near its edges scrolls it.
	/// </summary>
	public class SchedulerScrollViewer : ScrollViewer {
		/// <summary>
		/// While it is loaded, the scheduler's mouse handler follows its scrolling.
		/// </summary>
		public SchedulerScrollViewer() {
			// Subscribes on each load and unsubscribes on each unload; with no scheduler above the
			// viewer, neither happens.
			Loaded += (s, e) => SchedulerControl.GetScheduler(this)?.MouseHandler.SubscribeOfficeScrollChanged(this);
			Unloaded += (s, e) => SchedulerControl.GetScheduler(this)?.MouseHandler.UnSubscribeOfficeScrollChanged(this);
		}
		/// <summary>
		/// The edges that a drag scrolls by: above and below, and to the sides in the timeline
		/// and where resources lie side by side.
		/// </summary>
		internal List<ScrollForDragController.HotZoneInfo> CreateHotZoneInfos(ViewType viewType, SchedulerGroupType groupType) {
			// The up and down zones come first, then the left and right zones, but only when the
			// view is a timeline or groups its resources. All of them use the default size and
			// delay in Offset mode.
			var result = new List<ScrollForDragController.HotZoneInfo>();
			var delay = ScrollForDragController.HotZoneInfo.DefaultDelay;
			var size = ScrollForDragController.HotZoneInfo.DefaultHotZoneSize;
			result.Add(new ScrollForDragController.HotZoneInfo(OfficeScrollChangeMode.Offset, Direction.Up, size, delay, false));
			result.Add(new ScrollForDragController.HotZoneInfo(OfficeScrollChangeMode.Offset, Direction.Down, size, delay, false));
			if(viewType == ViewType.TimelineView || groupType != SchedulerGroupType.None) {
				// The last argument is true only for the side zones of the timeline and false for
				// all other zones.
				result.Add(new ScrollForDragController.HotZoneInfo(OfficeScrollChangeMode.Offset, Direction.Left, size, delay, viewType == ViewType.TimelineView));
				result.Add(new ScrollForDragController.HotZoneInfo(OfficeScrollChangeMode.Offset, Direction.Right, size, delay, viewType == ViewType.TimelineView));
			}
			return result;
		}
		/// <summary>
		/// Scrolls a step towards the zone's edge: a line, or as far as its offset asks.
		/// </summary>
		internal void ChangeScroll(ScrollForDragController.HotZoneInfo info) {
			const double step = 16;
			// A Line zone moves 16 pixels; any other zone moves its Offset times 16, so an Offset
			// of 2.5 moves 40. A Direction other than the four listed scrolls nothing.
			double offset = info.Type == OfficeScrollChangeMode.Line ? step : info.Offset * step;
			switch(info.Direction) {
				case Direction.Up:
					ScrollToVerticalOffset(VerticalOffset - offset);
					break;
				case Direction.Down:
					ScrollToVerticalOffset(VerticalOffset + offset);
					break;
				case Direction.Left:
					ScrollToHorizontalOffset(HorizontalOffset - offset);
					break;
				case Direction.Right:
					ScrollToHorizontalOffset(HorizontalOffset + offset);
					break;
			}
		}
	}
	/// <summary>
	/// An appointment whose edges a drag resizes.
	/// </summary>
	public interface IResizableAppointment {
		/// <summary>
		/// In AppointmentControl, each is true only while the mouse is over the control and within
		/// that edge's band.
		/// </summary>
		bool IsMouseOverLeftArea();
		bool IsMouseOverTopArea();
		bool IsMouseOverRightArea();
		bool IsMouseOverBottomArea();
	}
	/// <summary>
	/// The control of an appointment: its view model, whether it is selected, and what it shows.
	/// A Show or format setting left null takes the view's, in the Actual one.
	/// </summary>
	public class AppointmentControlBase : ContentControl, INotifyDependencyPropertyChanged {
		/// <summary>
		/// Each display setting comes as a pair: a nullable setting, null by default, and an Actual
		/// one, true by default for the Show flags and null for the formats. This class stores both
		/// and derives neither from the other.
		/// </summary>
		public static readonly DependencyProperty ShowStatusProperty = DependencyProperty.Register("ShowStatus", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowStatus { get { return (bool?)GetValue(ShowStatusProperty); } set { SetValue(ShowStatusProperty, value); } }
		public static readonly DependencyProperty ActualShowStatusProperty = DependencyProperty.Register("ActualShowStatus", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowStatus { get { return (bool)GetValue(ActualShowStatusProperty); } set { SetValue(ActualShowStatusProperty, value); } }
		public static readonly DependencyProperty ShowIntervalProperty = DependencyProperty.Register("ShowInterval", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowInterval { get { return (bool?)GetValue(ShowIntervalProperty); } set { SetValue(ShowIntervalProperty, value); } }
		public static readonly DependencyProperty ActualShowIntervalProperty = DependencyProperty.Register("ActualShowInterval", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowInterval { get { return (bool)GetValue(ActualShowIntervalProperty); } set { SetValue(ActualShowIntervalProperty, value); } }
		public static readonly DependencyProperty ShowLocationProperty = DependencyProperty.Register("ShowLocation", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowLocation { get { return (bool?)GetValue(ShowLocationProperty); } set { SetValue(ShowLocationProperty, value); } }
		public static readonly DependencyProperty ActualShowLocationProperty = DependencyProperty.Register("ActualShowLocation", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowLocation { get { return (bool)GetValue(ActualShowLocationProperty); } set { SetValue(ActualShowLocationProperty, value); } }
		public static readonly DependencyProperty ShowDescriptionProperty = DependencyProperty.Register("ShowDescription", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowDescription { get { return (bool?)GetValue(ShowDescriptionProperty); } set { SetValue(ShowDescriptionProperty, value); } }
		public static readonly DependencyProperty ActualShowDescriptionProperty = DependencyProperty.Register("ActualShowDescription", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowDescription { get { return (bool)GetValue(ActualShowDescriptionProperty); } set { SetValue(ActualShowDescriptionProperty, value); } }
		public static readonly DependencyProperty ShowArrowImagesProperty = DependencyProperty.Register("ShowArrowImages", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowArrowImages { get { return (bool?)GetValue(ShowArrowImagesProperty); } set { SetValue(ShowArrowImagesProperty, value); } }
		public static readonly DependencyProperty ActualShowArrowImagesProperty = DependencyProperty.Register("ActualShowArrowImages", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowArrowImages { get { return (bool)GetValue(ActualShowArrowImagesProperty); } set { SetValue(ActualShowArrowImagesProperty, value); } }
		public static readonly DependencyProperty ShowRecurrenceImageProperty = DependencyProperty.Register("ShowRecurrenceImage", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowRecurrenceImage { get { return (bool?)GetValue(ShowRecurrenceImageProperty); } set { SetValue(ShowRecurrenceImageProperty, value); } }
		public static readonly DependencyProperty ActualShowRecurrenceImageProperty = DependencyProperty.Register("ActualShowRecurrenceImage", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowRecurrenceImage { get { return (bool)GetValue(ActualShowRecurrenceImageProperty); } set { SetValue(ActualShowRecurrenceImageProperty, value); } }
		public static readonly DependencyProperty ShowReminderImageProperty = DependencyProperty.Register("ShowReminderImage", typeof(bool?), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public bool? ShowReminderImage { get { return (bool?)GetValue(ShowReminderImageProperty); } set { SetValue(ShowReminderImageProperty, value); } }
		public static readonly DependencyProperty ActualShowReminderImageProperty = DependencyProperty.Register("ActualShowReminderImage", typeof(bool), typeof(AppointmentControlBase), new PropertyMetadata(true));
		public bool ActualShowReminderImage { get { return (bool)GetValue(ActualShowReminderImageProperty); } set { SetValue(ActualShowReminderImageProperty, value); } }
		public static readonly DependencyProperty IntervalStringFormatProperty = DependencyProperty.Register("IntervalStringFormat", typeof(string), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public string IntervalStringFormat { get { return (string)GetValue(IntervalStringFormatProperty); } set { SetValue(IntervalStringFormatProperty, value); } }
		public static readonly DependencyProperty ActualIntervalStringFormatProperty = DependencyProperty.Register("ActualIntervalStringFormat", typeof(string), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public string ActualIntervalStringFormat { get { return (string)GetValue(ActualIntervalStringFormatProperty); } set { SetValue(ActualIntervalStringFormatProperty, value); } }
		public static readonly DependencyProperty FullIntervalStringFormatProperty = DependencyProperty.Register("FullIntervalStringFormat", typeof(string), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public string FullIntervalStringFormat { get { return (string)GetValue(FullIntervalStringFormatProperty); } set { SetValue(FullIntervalStringFormatProperty, value); } }
		public static readonly DependencyProperty ActualFullIntervalStringFormatProperty = DependencyProperty.Register("ActualFullIntervalStringFormat", typeof(string), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public string ActualFullIntervalStringFormat { get { return (string)GetValue(ActualFullIntervalStringFormatProperty); } set { SetValue(ActualFullIntervalStringFormatProperty, value); } }
		/// <summary>
		/// Image sources for the template, null until set.
		/// </summary>
		public static readonly DependencyProperty ReminderImageSourceProperty = DependencyProperty.Register("ReminderImageSource", typeof(ImageSource), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public ImageSource ReminderImageSource { get { return (ImageSource)GetValue(ReminderImageSourceProperty); } set { SetValue(ReminderImageSourceProperty, value); } }
		public static readonly DependencyProperty RecurrenceImageSourceProperty = DependencyProperty.Register("RecurrenceImageSource", typeof(ImageSource), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public ImageSource RecurrenceImageSource { get { return (ImageSource)GetValue(RecurrenceImageSourceProperty); } set { SetValue(RecurrenceImageSourceProperty, value); } }
		public static readonly DependencyProperty ChangedRecurrenceImageSourceProperty = DependencyProperty.Register("ChangedRecurrenceImageSource", typeof(ImageSource), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public ImageSource ChangedRecurrenceImageSource { get { return (ImageSource)GetValue(ChangedRecurrenceImageSourceProperty); } set { SetValue(ChangedRecurrenceImageSourceProperty, value); } }

		/// <summary>
		/// Inherited down the visual tree. The constructor sets it to the control itself, so every
		/// element inside an appointment's template can reach its appointment control, and a nested
		/// one takes over for its own subtree.
		/// </summary>
		public static readonly DependencyProperty AppointmentControlProperty = DependencyProperty.RegisterAttached("AppointmentControl", typeof(AppointmentControlBase), typeof(AppointmentControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(AppointmentViewModel), typeof(AppointmentControlBase), new PropertyMetadata(null));
		static AppointmentControlBase() {
			DependencyPropertyRegistrator<AppointmentControlBase>.New()
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, (SchedulerHitTestType?)SchedulerHitTestType.Appointment);
		}
		public AppointmentControlBase() {
			// A local value on the control itself, which its children inherit.
			SetValue(AppointmentControlProperty, this);
		}
		public AppointmentViewModel ViewModel {
			get { return (AppointmentViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}
		/// <summary>
		/// False without a view model. It is not a dependency property, so nothing signals when it
		/// changes.
		/// </summary>
		public bool IsSelected { get { return ViewModel != null && ViewModel.IsSelected; } }
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			// Raised after the base handling for every dependency property change, with the same
			// arguments.
			base.OnPropertyChanged(e);
			DependencyPropertyChanged?.Invoke(this, e);
		}
	}
	/// <summary>
	/// An appointment of the views' cells: the mouse near one of its edges resizes it.
	/// </summary>
	public class AppointmentControl : AppointmentControlBase, IResizableAppointment {
		/// <summary>
		/// The arrow text formats, paired with Actual values as in the base class.
		/// </summary>
		public static readonly DependencyProperty LeftArrowTextStringFormatProperty = DependencyProperty.Register("LeftArrowTextStringFormat", typeof(string), typeof(AppointmentControl), new PropertyMetadata(null));
		public string LeftArrowTextStringFormat { get { return (string)GetValue(LeftArrowTextStringFormatProperty); } set { SetValue(LeftArrowTextStringFormatProperty, value); } }
		public static readonly DependencyProperty ActualLeftArrowTextStringFormatProperty = DependencyProperty.Register("ActualLeftArrowTextStringFormat", typeof(string), typeof(AppointmentControl), new PropertyMetadata(null));
		public string ActualLeftArrowTextStringFormat { get { return (string)GetValue(ActualLeftArrowTextStringFormatProperty); } set { SetValue(ActualLeftArrowTextStringFormatProperty, value); } }
		public static readonly DependencyProperty RightArrowTextStringFormatProperty = DependencyProperty.Register("RightArrowTextStringFormat", typeof(string), typeof(AppointmentControl), new PropertyMetadata(null));
		public string RightArrowTextStringFormat { get { return (string)GetValue(RightArrowTextStringFormatProperty); } set { SetValue(RightArrowTextStringFormatProperty, value); } }
		public static readonly DependencyProperty ActualRightArrowTextStringFormatProperty = DependencyProperty.Register("ActualRightArrowTextStringFormat", typeof(string), typeof(AppointmentControl), new PropertyMetadata(null));
		public string ActualRightArrowTextStringFormat { get { return (string)GetValue(ActualRightArrowTextStringFormatProperty); } set { SetValue(ActualRightArrowTextStringFormatProperty, value); } }
		public static readonly DependencyProperty ActualBackgroundProperty = DependencyProperty.Register("ActualBackground", typeof(Brush), typeof(AppointmentControl), new PropertyMetadata(null));
		public Brush ActualBackground { get { return (Brush)GetValue(ActualBackgroundProperty); } set { SetValue(ActualBackgroundProperty, value); } }
		public static readonly DependencyProperty ImageBoxTemplateProperty = DependencyProperty.Register("ImageBoxTemplate", typeof(DataTemplate), typeof(AppointmentControl), new PropertyMetadata(null));
		public DataTemplate ImageBoxTemplate { get { return (DataTemplate)GetValue(ImageBoxTemplateProperty); } set { SetValue(ImageBoxTemplateProperty, value); } }
		/// <summary>
		/// The width in pixels of the band along an edge that resizes the appointment.
		/// </summary>
		const double ResizeAreaSize = 5;
		/// <summary>
		/// Whether time runs down the appointment, as in a day view's cells: its top and bottom
		/// edges resize it; elsewhere its left and right ones.
		/// </summary>
		protected virtual bool IsVertical { get { return false; } }
		bool IsMouseOverArea(System.Func<Point, bool> inArea) {
			// The position is taken relative to this control, and both conditions must hold.
			return IsMouseOver && inArea(Mouse.GetPosition(this));
		}
		public bool IsMouseOverLeftArea() {
			// The left and right bands count only when the control is not vertical, and the top
			// and bottom bands only when it is. A control 120 wide has its right band where X is
			// over 115.
			return !IsVertical && IsMouseOverArea(p => p.X < ResizeAreaSize);
		}
		public bool IsMouseOverTopArea() {
			return IsVertical && IsMouseOverArea(p => p.Y < ResizeAreaSize);
		}
		public bool IsMouseOverRightArea() {
			return !IsVertical && IsMouseOverArea(p => p.X > ActualWidth - ResizeAreaSize);
		}
		public bool IsMouseOverBottomArea() {
			// With a height of 60, the bottom band is where Y is over 55.
			return IsVertical && IsMouseOverArea(p => p.Y > ActualHeight - ResizeAreaSize);
		}
	}
	public class DayAppointmentControl : AppointmentControl {
		static DayAppointmentControl() {
			DependencyPropertyRegistrator<DayAppointmentControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// Day view appointments run down the time, so only their top and bottom edges resize them.
		/// </summary>
		protected override bool IsVertical { get { return true; } }
	}
	public class AllDayAppointmentControl : AppointmentControl {
		static AllDayAppointmentControl() {
			DependencyPropertyRegistrator<AllDayAppointmentControl>.New().OverrideDefaultStyleKey();
		}
	}
	public class TimelineAppointmentControl : AppointmentControl {
		static TimelineAppointmentControl() {
			DependencyPropertyRegistrator<TimelineAppointmentControl>.New().OverrideDefaultStyleKey();
		}
	}
	public class MonthAppointmentControl : AppointmentControl {
		static MonthAppointmentControl() {
			DependencyPropertyRegistrator<MonthAppointmentControl>.New().OverrideDefaultStyleKey();
		}
	}
	/// <summary>
	/// Built on AppointmentControlBase, so it has no resize bands.
	/// </summary>
	public class AgendaAppointmentControl : AppointmentControlBase {
		static AgendaAppointmentControl() {
			DependencyPropertyRegistrator<AgendaAppointmentControl>.New().OverrideDefaultStyleKey();
		}
		/// <summary>
		/// These settings come in pairs as in the base class: nullable settings with their Actual
		/// values.
		/// </summary>
		public static readonly DependencyProperty AllDayTextProperty = DependencyProperty.Register("AllDayText", typeof(string), typeof(AgendaAppointmentControl), new PropertyMetadata(null));
		public string AllDayText { get { return (string)GetValue(AllDayTextProperty); } set { SetValue(AllDayTextProperty, value); } }
		public static readonly DependencyProperty ActualAllDayTextProperty = DependencyProperty.Register("ActualAllDayText", typeof(string), typeof(AgendaAppointmentControl), new PropertyMetadata(null));
		public string ActualAllDayText { get { return (string)GetValue(ActualAllDayTextProperty); } set { SetValue(ActualAllDayTextProperty, value); } }
		public static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register("ShowLabel", typeof(bool?), typeof(AgendaAppointmentControl), new PropertyMetadata(null));
		public bool? ShowLabel { get { return (bool?)GetValue(ShowLabelProperty); } set { SetValue(ShowLabelProperty, value); } }
		public static readonly DependencyProperty ActualShowLabelProperty = DependencyProperty.Register("ActualShowLabel", typeof(bool), typeof(AgendaAppointmentControl), new PropertyMetadata(true));
		public bool ActualShowLabel { get { return (bool)GetValue(ActualShowLabelProperty); } set { SetValue(ActualShowLabelProperty, value); } }
		public static readonly DependencyProperty ShowResourceProperty = DependencyProperty.Register("ShowResource", typeof(bool?), typeof(AgendaAppointmentControl), new PropertyMetadata(null));
		public bool? ShowResource { get { return (bool?)GetValue(ShowResourceProperty); } set { SetValue(ShowResourceProperty, value); } }
		public static readonly DependencyProperty ActualShowResourceProperty = DependencyProperty.Register("ActualShowResource", typeof(bool), typeof(AgendaAppointmentControl), new PropertyMetadata(true));
		public bool ActualShowResource { get { return (bool)GetValue(ActualShowResourceProperty); } set { SetValue(ActualShowResourceProperty, value); } }
		/// <summary>
		/// The view's style, template and template selector, where the control has none of its
		/// own.
		/// </summary>
		internal void SetStyleFromView(Style style) {
			// Only a local value counts as the control's own. Otherwise the view's value is set
			// with SetCurrentValue, which leaves no local value, so a later call replaces it with
			// the view's new one.
			if(ReadLocalValue(StyleProperty) == DependencyProperty.UnsetValue)
				SetCurrentValue(StyleProperty, style);
		}
		internal void SetContentTemplateFromView(DataTemplate template) {
			// The same rule applies to the content template.
			if(ReadLocalValue(ContentTemplateProperty) == DependencyProperty.UnsetValue)
				SetCurrentValue(ContentTemplateProperty, template);
		}
		internal void SetContentTemplateSelectorFromView(DataTemplateSelector selector) {
			// The same rule applies to the template selector.
			if(ReadLocalValue(ContentTemplateSelectorProperty) == DependencyProperty.UnsetValue)
				SetCurrentValue(ContentTemplateSelectorProperty, selector);
		}
	}
}
