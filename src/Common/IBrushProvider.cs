/*
 * Supplies brushes for scheduler visuals through getters that each take the resource being drawn
 * and a container object, so one implementation can vary colors per resource and per element.
 * Headers come in plain and today variants. Navigation buttons come in normal, hover, pressed and
 * disabled states. Cells come in light and dark kinds, each with its own background and a pair of
 * border brushes.
 */
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Common {
	public interface IBrushProvider {
		Brush GetHeaderForeground(ResourceItem resource, DependencyObject container);
		Brush GetHeaderBackground(ResourceItem resource, DependencyObject container);
		Brush GetHeaderBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetHeaderTodayForeground(ResourceItem resource, DependencyObject container);
		Brush GetHeaderTodayBackground(ResourceItem resource, DependencyObject container);
		Brush GetHeaderTodayBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonNormalForeground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonNormalBackground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonNormalBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonHoverForeground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonHoverBackground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonHoverBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonPressedForeground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonPressedBackground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonPressedBorderBrush(ResourceItem resource, DependencyObject container);
		/// <summary>
		/// The disabled state declares only a background and a border brush, while the normal,
		/// hover and pressed states also declare a foreground.
		/// </summary>
		Brush GetNavigationButtonDisabledBackground(ResourceItem resource, DependencyObject container);
		Brush GetNavigationButtonDisabledBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetLightCellBackground(ResourceItem resource, DependencyObject container);
		Brush GetLightCellLightBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetLightCellDarkBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetDarkCellBackground(ResourceItem resource, DependencyObject container);
		Brush GetDarkCellLightBorderBrush(ResourceItem resource, DependencyObject container);
		Brush GetDarkCellDarkBorderBrush(ResourceItem resource, DependencyObject container);
		/// <summary>
		/// This is the only getter that also receives the appointment and its label, so its brush
		/// can depend on both as well as on the resource.
		/// </summary>
		Brush GetLabelBrush(AppointmentItem item, AppointmentLabelItem label, ResourceItem resource, DependencyObject container);
	}
}
