/*
 * Day-view cell that picks light or dark cell brushes depending on whether its slot is work time,
 * and marks hour boundaries by using the darker border brush on the bottom edge. Both flags are
 * copied from the DayCellViewModel each time bindings are set up; they are not bound live.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.VisualData;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class DayCellControl : CellControl {
		public static readonly DependencyProperty IsWorkTimeProperty;
		public static readonly DependencyProperty IsHourBoundaryProperty;
		static readonly DependencyPropertyKey IsWorkTimePropertyKey;
		static readonly DependencyPropertyKey IsHourBoundaryPropertyKey;

		static DayCellControl() {
			DependencyPropertyRegistrator<DayCellControl>.New()
				.OverrideDefaultStyleKey()
				.RegisterReadOnly(cell => cell.IsWorkTime, out IsWorkTimePropertyKey, out IsWorkTimeProperty, false, FrameworkPropertyMetadataOptions.AffectsRender)
				.RegisterReadOnly(cell => cell.IsHourBoundary, out IsHourBoundaryPropertyKey, out IsHourBoundaryProperty, false, FrameworkPropertyMetadataOptions.AffectsRender);
		}

		public bool IsWorkTime { get { return (bool)GetValue(IsWorkTimeProperty); } private set { SetValue(IsWorkTimePropertyKey, value); } }
		public bool IsHourBoundary { get { return (bool)GetValue(IsHourBoundaryProperty); } private set { SetValue(IsHourBoundaryPropertyKey, value); } }

		protected override void SetupBindings(IDataBinder<CellControl> binder) {
			// The base runs first, so selection and editor state are bound before the flags are
			// read; a null view model resets both flags to false.
			base.SetupBindings(binder);
			if(ViewModel != null) {
				// The cast assumes the provider hands this control a DayCellViewModel.
				IsWorkTime = ((DayCellViewModel)ViewModel).IsWorkTime;
				IsHourBoundary = ((DayCellViewModel)ViewModel).IsHourBoundary;
			} else {
				IsWorkTime = false;
				IsHourBoundary = false;
			}
		}
		/// <summary>
		/// Example: a work-time slot that is not on an hour boundary gets the light background, the
		/// dark left border and the light bottom border. The same slot on an hour boundary uses the
		/// dark border brush for both lines.
		/// </summary>
		protected override void GetBrushes(IBrushProvider brushProvider, ResourceItem resource, out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush) {
			if(IsWorkTime) {
				background = brushProvider.GetLightCellBackground(resource, this);
				leftBorderBrush = brushProvider.GetLightCellDarkBorderBrush(resource, this);
				bottomBorderBrush = IsHourBoundary ? leftBorderBrush : brushProvider.GetLightCellLightBorderBrush(resource, this);
			}
			else {
				background = brushProvider.GetDarkCellBackground(resource, this);
				leftBorderBrush = brushProvider.GetDarkCellDarkBorderBrush(resource, this);
				bottomBorderBrush = IsHourBoundary ? leftBorderBrush : brushProvider.GetDarkCellLightBorderBrush(resource, this);
			}
		}
	}
}
