using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Scheduling.Common;

namespace DevExpress.Xpf.Scheduling.Visual {
	/// <summary>
	/// A cell of the all-day row of a day view.
	/// </summary>
	public class AllDayCellControl : CellControl {
		static AllDayCellControl() {
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<AllDayCellControl>.New()
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, (SchedulerHitTestType?)SchedulerHitTestType.AllDayArea);
		}
		protected override void GetBrushes(IBrushProvider brushProvider, ResourceItem resource, out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush) {
			background = brushProvider.GetLightCellBackground(resource, this);
			leftBorderBrush = brushProvider.GetLightCellDarkBorderBrush(resource, this);
			bottomBorderBrush = leftBorderBrush;
		}
	}
	/// <summary>
	/// A cell of a day view's time ruler.
	/// </summary>
	public class TimeRulerCellControl : Control {
		static TimeRulerCellControl() {
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<TimeRulerCellControl>.New().OverrideDefaultStyleKey()
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, (SchedulerHitTestType?)SchedulerHitTestType.Ruler);
		}
	}
	/// <summary>
	/// A header of the views, of a date or of a resource, with the sides of its border that it
	/// draws; it tells each change of its properties.
	/// </summary>
	public class HeaderControl : Control, DevExpress.Mvvm.Native.INotifyDependencyPropertyChanged {
		public static readonly System.Windows.DependencyProperty ShowLeftBorderProperty = System.Windows.DependencyProperty.Register("ShowLeftBorder", typeof(bool), typeof(HeaderControl), new System.Windows.PropertyMetadata(true));
		public static readonly System.Windows.DependencyProperty ShowRightBorderProperty = System.Windows.DependencyProperty.Register("ShowRightBorder", typeof(bool), typeof(HeaderControl), new System.Windows.PropertyMetadata(true));
		public static readonly System.Windows.DependencyProperty ShowTopBorderProperty = System.Windows.DependencyProperty.Register("ShowTopBorder", typeof(bool), typeof(HeaderControl), new System.Windows.PropertyMetadata(true));
		public static readonly System.Windows.DependencyProperty ShowBottomBorderProperty = System.Windows.DependencyProperty.Register("ShowBottomBorder", typeof(bool), typeof(HeaderControl), new System.Windows.PropertyMetadata(true));
		public static readonly System.Windows.DependencyProperty VerticalBorderSizeProperty = System.Windows.DependencyProperty.Register("VerticalBorderSize", typeof(System.Windows.GridLength), typeof(HeaderControl), new System.Windows.PropertyMetadata(new System.Windows.GridLength(1, System.Windows.GridUnitType.Star)));
		public bool ShowLeftBorder { get { return (bool)GetValue(ShowLeftBorderProperty); } set { SetValue(ShowLeftBorderProperty, value); } }
		public bool ShowRightBorder { get { return (bool)GetValue(ShowRightBorderProperty); } set { SetValue(ShowRightBorderProperty, value); } }
		public bool ShowTopBorder { get { return (bool)GetValue(ShowTopBorderProperty); } set { SetValue(ShowTopBorderProperty, value); } }
		public bool ShowBottomBorder { get { return (bool)GetValue(ShowBottomBorderProperty); } set { SetValue(ShowBottomBorderProperty, value); } }
		public System.Windows.GridLength VerticalBorderSize { get { return (System.Windows.GridLength)GetValue(VerticalBorderSizeProperty); } set { SetValue(VerticalBorderSizeProperty, value); } }
		public event System.Windows.DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		public HeaderControl() {
			Loaded += (s, e) => UpdateBrushes();
			DataContextChanged += (s, e) => UpdateBrushes();
		}
		/// <summary>
		/// The scheduler's brush provider gives the header its brushes: those of today for
		/// today's date, made from the colour of the header's resource.
		/// </summary>
		void UpdateBrushes() {
			IBrushProvider provider = SchedulerControl.GetScheduler(this)?.ActualBrushProvider;
			var viewModel = DataContext as DevExpress.Xpf.Scheduling.VisualData.IntervalResourceViewModel;
			if(provider == null || viewModel == null)
				return;
			bool today = (viewModel as DevExpress.Xpf.Scheduling.VisualData.DateHeaderViewModel)?.IsToday == true;
			ResourceItem resource = viewModel.Resource;
			SetCurrentValue(ForegroundProperty, today ? provider.GetHeaderTodayForeground(resource, this) : provider.GetHeaderForeground(resource, this));
			SetCurrentValue(BackgroundProperty, today ? provider.GetHeaderTodayBackground(resource, this) : provider.GetHeaderBackground(resource, this));
			SetCurrentValue(BorderBrushProperty, today ? provider.GetHeaderTodayBorderBrush(resource, this) : provider.GetHeaderBorderBrush(resource, this));
		}
		protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			DependencyPropertyChanged?.Invoke(this, e);
		}
		/// <summary>
		/// The border of the template, PART_Border, draws this header's background and sides.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			HeaderBorder border = GetTemplateChild("PART_Border") as HeaderBorder;
			if(border != null)
				border.SetOwner(this);
		}
	}
	public class DateHeaderControl : HeaderControl {
		static DateHeaderControl() {
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<DateHeaderControl>.New().OverrideDefaultStyleKey()
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, (SchedulerHitTestType?)SchedulerHitTestType.DayHeader);
		}
	}
	public class ResourceHeaderControl : HeaderControl {
		static ResourceHeaderControl() {
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<ResourceHeaderControl>.New().OverrideDefaultStyleKey()
				.OverrideMetadata(HitTestBehavior.HitTestTypeProperty, (SchedulerHitTestType?)SchedulerHitTestType.ResourceHeader);
		}
	}
	/// <summary>
	/// The editor that a cell or an appointment shows for typing an appointment's subject in
	/// place; the theme's template of the editor's view model draws it.
	/// </summary>
	public class CellInplaceEditorControl : ContentControl {
		/// <summary>
		/// An editor that comes takes the keys once it is laid out, with the caret after the text
		/// that it starts with, such as the character typed over the cells.
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent) {
			base.OnContentChanged(oldContent, newContent);
			if(newContent == null)
				return;
			Dispatcher.BeginInvoke(new System.Action(() => {
				TextBox editor = DevExpress.Xpf.Core.Native.LayoutHelper.FindElementByType<TextBox>(this);
				if(editor != null && editor.Focus())
					editor.CaretIndex = editor.Text.Length;
			}), System.Windows.Threading.DispatcherPriority.Loaded);
		}
	}
}
