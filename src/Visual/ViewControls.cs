using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
	/// <summary>
	/// The control that draws a view; its scroll viewer holds the cells.
	/// </summary>
	public class ViewControlBase : Control {
		internal SchedulerScrollViewer ScrollViewer { get { return LayoutTreeHelper.GetVisualChildren(this).OfType<SchedulerScrollViewer>().FirstOrDefault(); } }
	}
	public class TimelineViewControl : ViewControlBase {
	}
	public class ListViewControl : ViewControlBase {
	}
	/// <summary>
	/// What a scroll viewer of the views scrolls: its content is dragged over near its edges.
	/// </summary>
	public class ScrollPanelPresenter : ContentControl {
	}
	/// <summary>
	/// The scroll viewer of a view's cells; a drag near its edges scrolls it.
	/// </summary>
	public class SchedulerScrollViewer : ScrollViewer {
		/// <summary>
		/// The edges that a drag scrolls by: above and below, and to the sides in the timeline
		/// and where resources lie side by side.
		/// </summary>
		internal List<ScrollForDragController.HotZoneInfo> CreateHotZoneInfos(ViewType viewType, SchedulerGroupType groupType) {
			var result = new List<ScrollForDragController.HotZoneInfo>();
			var delay = ScrollForDragController.HotZoneInfo.DefaultDelay;
			var size = ScrollForDragController.HotZoneInfo.DefaultHotZoneSize;
			result.Add(new ScrollForDragController.HotZoneInfo(OfficeScrollChangeMode.Offset, Direction.Up, size, delay, false));
			result.Add(new ScrollForDragController.HotZoneInfo(OfficeScrollChangeMode.Offset, Direction.Down, size, delay, false));
			if(viewType == ViewType.TimelineView || groupType != SchedulerGroupType.None) {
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
		bool IsMouseOverLeftArea();
		bool IsMouseOverTopArea();
		bool IsMouseOverRightArea();
		bool IsMouseOverBottomArea();
	}
	/// <summary>
	/// The control of an appointment: its view model, and whether it is selected.
	/// </summary>
	public class AppointmentControlBase : Control, INotifyDependencyPropertyChanged {
		public static readonly DependencyProperty AppointmentControlProperty = DependencyProperty.RegisterAttached("AppointmentControl", typeof(AppointmentControlBase), typeof(AppointmentControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(AppointmentViewModel), typeof(AppointmentControlBase), new PropertyMetadata(null));
		public AppointmentControlBase() {
			SetValue(AppointmentControlProperty, this);
		}
		public AppointmentViewModel ViewModel {
			get { return (AppointmentViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}
		public bool IsSelected { get { return ViewModel != null && ViewModel.IsSelected; } }
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			DependencyPropertyChanged?.Invoke(this, e);
		}
	}
	/// <summary>
	/// An appointment of the views' cells: the mouse near one of its edges resizes it.
	/// </summary>
	public class AppointmentControl : AppointmentControlBase, IResizableAppointment {
		const double ResizeAreaSize = 5;
		bool IsMouseOverArea(System.Func<Point, bool> inArea) {
			return IsMouseOver && inArea(Mouse.GetPosition(this));
		}
		public bool IsMouseOverLeftArea() {
			return IsMouseOverArea(p => p.X < ResizeAreaSize);
		}
		public bool IsMouseOverTopArea() {
			return IsMouseOverArea(p => p.Y < ResizeAreaSize);
		}
		public bool IsMouseOverRightArea() {
			return IsMouseOverArea(p => p.X > ActualWidth - ResizeAreaSize);
		}
		public bool IsMouseOverBottomArea() {
			return IsMouseOverArea(p => p.Y > ActualHeight - ResizeAreaSize);
		}
	}
	public class DayAppointmentControl : AppointmentControl {
	}
	public class AllDayAppointmentControl : AppointmentControl {
	}
	public class TimelineAppointmentControl : AppointmentControl {
	}
	public class MonthAppointmentControl : AppointmentControl {
	}
	public class AgendaAppointmentControl : AppointmentControlBase {
	}
}
