/*
 * Draws a header's background and up to four border lines, using values copied from an owning
 * HeaderControl. SetOwner subscribes to the owner's property changes and takes an initial
 * snapshot. Later changes refresh only the affected cached values. The pens are rebuilt from the
 * cached brush, thickness and show flags, and OnRender draws from these cached fields alone.
 * Vertical borders can be shorter than the element and are then anchored to its bottom edge.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Panels;

namespace DevExpress.Xpf.Scheduling.Visual {
	public class HeaderBorder : FrameworkElement {
		HeaderControl owner;
		Brush background;
		Thickness borderThickness;
		Brush borderBrush;
		bool showLeftBorder;
		bool showTopBorder;
		bool showRightBorder;
		bool showBottomBorder;
		double leftBorderThickness;
		double rightBorderThickness;
		double topBorderThickness;
		double bottomBorderThickness;
		GridLength verticalBorderSize;
		Pen leftPen;
		Pen rightPen;
		Pen topPen;
		Pen bottomPen;
		/// <summary>
		/// Detaches from the previous owner before attaching to the new one, so a reused element
		/// never reacts to two headers. The settings and show flags must be read before UpdatePens,
		/// because the pens are built from those fields.
		/// </summary>
		internal void SetOwner(HeaderControl owner) {
			if(this.owner != null)
				this.owner.DependencyPropertyChanged -= OnOwnerDependencyPropertyChanged;
			this.owner = owner;
			if(owner != null) {
				owner.DependencyPropertyChanged += OnOwnerDependencyPropertyChanged;
				IItemData itemData = ItemData.GetItemData(owner);
				UpdateBorderSettingsChanged();
				UpdateShowBorders();
				UpdatePens();
			}
		}
		/// <summary>
		/// Each line is offset by half its thickness so the stroke stays inside the bounds. For
		/// example, a left border of thickness 2 is drawn at x = 1. Vertical lines start at Height
		/// minus the vertical border size and run to the bottom.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			if(background != null)
				drawingContext.DrawRectangle(background, null, new Rect(new Point(), RenderSize));
			if(leftPen != null) {
				double x = leftBorderThickness / 2.0;
				double verticalBorderSize = RenderSize.Height - GetVerticalBorderSize(RenderSize);
				drawingContext.DrawLine(leftPen, new Point(x, verticalBorderSize), new Point(x, RenderSize.Height));
			}
			if(rightPen != null) {
				double x = RenderSize.Width - rightBorderThickness / 2.0;
				double verticalBorderSize = RenderSize.Height - GetVerticalBorderSize(RenderSize);
				drawingContext.DrawLine(rightPen, new Point(x, verticalBorderSize), new Point(x, RenderSize.Height));
			}
			if(topPen != null) {
				double y = topBorderThickness / 2.0;
				drawingContext.DrawLine(topPen, new Point(0.0, y), new Point(RenderSize.Width, y));
			}
			if(bottomPen != null) {
				double y = RenderSize.Height - bottomBorderThickness / 2.0;
				drawingContext.DrawLine(bottomPen, new Point(0.0, y), new Point(RenderSize.Width, y));
			}
		}
		/// <summary>
		/// Auto yields the full height and an absolute value is used as is. A star value is a
		/// fraction of the height, so 0.5* at height 40 gives 20, and the side lines then span y =
		/// 20 to 40. Any other kind yields 0, which makes the side lines start at the bottom.
		/// </summary>
		double GetVerticalBorderSize(Size renderSize) {
			if(verticalBorderSize.IsAuto)
				return renderSize.Height;
			if(verticalBorderSize.IsAbsolute)
				return verticalBorderSize.Value;
			if(verticalBorderSize.IsStar)
				return renderSize.Height * verticalBorderSize.Value;
			return 0;
		}
		/// <summary>
		/// Appearance changes refresh the cached settings, and show-flag changes refresh the flags.
		/// Both paths then rebuild the pens, because each pen depends on the brush, the thickness
		/// and its flag.
		/// </summary>
		void OnOwnerDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if(e.Property == Control.BackgroundProperty ||
				e.Property == Control.BorderBrushProperty ||
				e.Property == Control.BorderThicknessProperty ||
				e.Property == HeaderControl.VerticalBorderSizeProperty) {
				UpdateBorderSettingsChanged();
				UpdatePens();
				return;
			}
			if(e.Property == HeaderControl.ShowLeftBorderProperty ||
				e.Property == HeaderControl.ShowRightBorderProperty ||
				e.Property == HeaderControl.ShowTopBorderProperty ||
				e.Property == HeaderControl.ShowBottomBorderProperty) {
				UpdateShowBorders();
				UpdatePens();
			}
		}
		void UpdateBorderSettingsChanged() {
			if(owner == null)
				return;
			background = owner.Background;
			borderBrush = owner.BorderBrush;
			borderThickness = owner.BorderThickness;
			verticalBorderSize = owner.VerticalBorderSize;
			InvalidateVisual();
		}
		/// <summary>
		/// This step does not invalidate the visual; the UpdatePens call that follows does.
		/// </summary>
		void UpdateShowBorders() {
			if(owner == null)
				return;
			showTopBorder = owner.ShowTopBorder;
			showLeftBorder = owner.ShowLeftBorder;
			showRightBorder = owner.ShowRightBorder;
			showBottomBorder = owner.ShowBottomBorder;
		}
		/// <summary>
		/// A null border brush clears every pen, so no border is drawn whatever the show flags say.
		/// Each thickness is scaled by the DPI thickness correction before it is stored and used
		/// both for the pen width and for the half-thickness offset in OnRender.
		/// </summary>
		void UpdatePens() {
			if(borderBrush == null) {
				leftPen = null;
				rightPen = null;
				topPen = null;
				bottomPen = null;
				return;
			}
			leftBorderThickness = borderThickness.Left * ScreenHelper.DpiThicknessCorrection;
			rightBorderThickness = borderThickness.Right * ScreenHelper.DpiThicknessCorrection;
			topBorderThickness = borderThickness.Top * ScreenHelper.DpiThicknessCorrection;
			bottomBorderThickness = borderThickness.Bottom * ScreenHelper.DpiThicknessCorrection;
			leftPen = showLeftBorder ? new Pen(borderBrush, leftBorderThickness) : null;
			rightPen = showRightBorder ? new Pen(borderBrush, rightBorderThickness) : null;
			topPen = showTopBorder ? new Pen(borderBrush, topBorderThickness) : null;
			bottomPen = showBottomBorder ? new Pen(borderBrush, bottomBorderThickness) : null;
			InvalidateVisual();
		}
	}
}
