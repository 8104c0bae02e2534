using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// A panel that measures and arranges its children in the rectangle it gets; a panel of an
	/// appointment turned on its side gets the rectangle turned with it.
	/// </summary>
	public abstract class RotatablePanelBase : Panel {
		protected abstract Size MeasureOverrideCore(Size availableSize);
		protected abstract Rect ArrangeOverrideCore(Rect finalRect);
		protected void MeasureChild(UIElement child, Size availableSize) {
			child.Measure(availableSize);
		}
		/// <summary>
		/// The size that the child wants, its sides swapped when the panel is turned.
		/// </summary>
		protected Size GetDesiredSize(UIElement child, bool rotated) {
			Size size = child.DesiredSize;
			return rotated ? new Size(size.Height, size.Width) : size;
		}
		protected void ArrangeChild(UIElement child, Rect rect) {
			child.Arrange(rect);
		}
		protected sealed override Size MeasureOverride(Size availableSize) {
			return MeasureOverrideCore(availableSize);
		}
		protected sealed override Size ArrangeOverride(Size finalSize) {
			return ArrangeOverrideCore(new Rect(finalSize)).Size;
		}
	}
}
