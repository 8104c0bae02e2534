// Stand-in for an outside library (the Xpf.Bars namespace: menus and bars) that can't be had
// here: only the members that the scheduler's files call, written from those calls, on WPF's own
// context menu.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Bars {
	/// <summary>
	/// A popup menu: here a plain WPF context menu.
	/// </summary>
	public class BarPopupBase : ContextMenu {
	}
	/// <summary>
	/// Attaches a popup menu to an element, with where and against what it opens.
	/// </summary>
	public static class BarManager {
		public static readonly DependencyProperty DXContextMenuProperty = DependencyProperty.RegisterAttached("DXContextMenu", typeof(BarPopupBase), typeof(BarManager), new PropertyMetadata(null, OnDXContextMenuChanged));
		public static readonly DependencyProperty DXContextMenuPlacementProperty = DependencyProperty.RegisterAttached("DXContextMenuPlacement", typeof(PlacementMode), typeof(BarManager), new PropertyMetadata(PlacementMode.MousePoint, OnPlacementChanged));
		public static readonly DependencyProperty DXContextMenuPlacementTargetProperty = DependencyProperty.RegisterAttached("DXContextMenuPlacementTarget", typeof(UIElement), typeof(BarManager), new PropertyMetadata(null, OnPlacementChanged));
		public static void SetDXContextMenu(DependencyObject element, BarPopupBase value) {
			element.SetValue(DXContextMenuProperty, value);
		}
		public static BarPopupBase GetDXContextMenu(DependencyObject element) {
			return (BarPopupBase)element.GetValue(DXContextMenuProperty);
		}
		public static void SetDXContextMenuPlacement(DependencyObject element, PlacementMode value) {
			element.SetValue(DXContextMenuPlacementProperty, value);
		}
		public static void SetDXContextMenuPlacementTarget(DependencyObject element, UIElement value) {
			element.SetValue(DXContextMenuPlacementTargetProperty, value);
		}
		static void OnDXContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			FrameworkElement element = d as FrameworkElement;
			if(element != null)
				element.ContextMenu = (ContextMenu)e.NewValue;
			OnPlacementChanged(d, e);
		}
		static void OnPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			BarPopupBase menu = GetDXContextMenu(d);
			if(menu == null)
				return;
			menu.Placement = (PlacementMode)d.GetValue(DXContextMenuPlacementProperty);
			menu.PlacementTarget = (UIElement)d.GetValue(DXContextMenuPlacementTargetProperty);
		}
	}
}
