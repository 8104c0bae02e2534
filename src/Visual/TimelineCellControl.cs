/*
 * Timeline cell that uses light brushes for work-time slots and dark brushes otherwise. It copies
 * IsWorkTime from its TimelineCellViewModel whenever bindings are set up, and in both cases both
 * border lines share the left border brush.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.VisualData;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class TimelineCellControl : CellControl {
		public static readonly DependencyProperty IsWorkTimeProperty;
		static readonly DependencyPropertyKey IsWorkTimePropertyKey;

		static TimelineCellControl() {
			DependencyPropertyRegistrator<TimelineCellControl>.New()
				.OverrideDefaultStyleKey()
				.RegisterReadOnly(cell => cell.IsWorkTime, out IsWorkTimePropertyKey, out IsWorkTimeProperty, false, FrameworkPropertyMetadataOptions.AffectsRender);
		}

		public bool IsWorkTime { get { return (bool)GetValue(IsWorkTimeProperty); } private set { SetValue(IsWorkTimePropertyKey, value); } }

		protected override void SetupBindings(IDataBinder<CellControl> binder) {
			base.SetupBindings(binder);
			// Base bindings are set first. The cast assumes a TimelineCellViewModel, and a missing
			// view model resets IsWorkTime to false, which selects the dark palette.
			if(ViewModel != null)
				IsWorkTime = ((TimelineCellViewModel)ViewModel).IsWorkTime;
			else IsWorkTime = false;
		}
		/// <summary>
		/// There is no hour-boundary case here, so the bottom line always uses the same brush as
		/// the left border.
		/// </summary>
		protected override void GetBrushes(IBrushProvider brushProvider, ResourceItem resource, out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush) {
			if(IsWorkTime) {
				background = brushProvider.GetLightCellBackground(resource, this);
				leftBorderBrush = brushProvider.GetLightCellDarkBorderBrush(resource, this);
				bottomBorderBrush = leftBorderBrush;
			}
			else {
				background = brushProvider.GetDarkCellBackground(resource, this);
				leftBorderBrush = brushProvider.GetDarkCellDarkBorderBrush(resource, this);
				bottomBorderBrush = leftBorderBrush;
			}
		}
	}
}
