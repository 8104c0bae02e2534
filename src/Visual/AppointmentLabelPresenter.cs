/*
 * Draws an appointment's label as a filled ellipse whose fill comes from the label color on the
 * appointment view model. Two providers feed it: the view-model provider supplies that color as a
 * cached brush, and the control provider reports whether the hosting appointment control allows
 * the label. Both paths end in Update, which shows the shape only when the label is allowed and a
 * brush exists, and collapses it otherwise.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class AppointmentLabelPresenter : Shape, Mvvm.Native.INotifyDependencyPropertyChanged {
		public static readonly DependencyProperty DataProperty;
		readonly AppointmentViewModelProvider<AppointmentLabelPresenter> vmProvider;
		readonly AppointmentControlProvider<AppointmentLabelPresenter> acProvider;
		Brush aptBackground;
		bool acShowLabel;

		/// <summary>
		/// Falls back to an empty geometry, so a null Data renders nothing.
		/// </summary>
		protected override Geometry DefiningGeometry { get { return Data ?? Geometry.Empty; } }

		public Geometry Data {
			get { return (Geometry)GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		static AppointmentLabelPresenter() {
			DependencyPropertyRegistrator<AppointmentLabelPresenter>
			  .New()
			  .OverrideMetadata(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.HighQuality)
			  .OverrideMetadata(RenderOptions.EdgeModeProperty, EdgeMode.Unspecified)
			  .Register(x => x.Data, out DataProperty, default(Geometry), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange)
			  .OverrideMetadata(Shape.StrokeProperty, Brushes.Black)
			  .OverrideMetadata(Shape.StrokeThicknessProperty, 1.0)
			  .OverrideMetadata(Shape.StretchProperty, Stretch.Fill);
		}
		public AppointmentLabelPresenter() {
			InitGeometry();
			vmProvider = new AppointmentViewModelProvider<AppointmentLabelPresenter>(this, binder => {
				// Each label color change is turned into a brush from BrushesCache and applied at
				// once through Update.
				binder.BindOneWay(null, SR.AppointmentViewModel.Label + ".Color", (x, v) => {
					aptBackground = BrushesCache.GetBrush((Color)v);
					Update();
				}, Colors.White);
			});
			// The first callback recomputes acShowLabel from the appointment control it is given;
			// the second reacts only to ActualShowLabel changes on that control.
			acProvider = new AppointmentControlProvider<AppointmentLabelPresenter>(this, x => {
				Update(x);
			}, (x, e) => {
				if(e.Property == AgendaAppointmentControl.ActualShowLabelProperty)
					Update(x);
			});
		}

		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		/// <summary>
		/// Forwards every property change to DependencyPropertyChanged subscribers after the base
		/// handling, as the implemented interface requires.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if(DependencyPropertyChanged != null)
				DependencyPropertyChanged(this, e);
		}

		void Update(AppointmentControlBase ac) {
			// Only agenda controls can hide the label; any other control type shows it.
			if(ac is AgendaAppointmentControl)
				acShowLabel = ((AgendaAppointmentControl)ac).ActualShowLabel;
			else acShowLabel = true;
			Update();
		}
		void Update() {
			// acShowLabel starts false, so the shape stays collapsed until an appointment control
			// has been reported.
			Visibility = acShowLabel && aptBackground != null ? Visibility.Visible : Visibility.Collapsed;
			Fill = aptBackground;
		}
		void InitGeometry() {
			// A unit ellipse centered at (0.5, 0.5); because Stretch is overridden to Fill, it is
			// scaled to the control's bounds.
			var gm = new EllipseGeometry {
				Center = new Point(0.5, 0.5),
				RadiusX = 1.0,
				RadiusY = 1.0
			};
			// SetCurrentValue changes the effective value without changing its value source, so a
			// style or binding can still supply Data.
			this.SetCurrentValue(DataProperty, gm);
		}
	}
}
