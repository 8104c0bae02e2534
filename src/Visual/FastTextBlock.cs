/*
 * Draws one line of text without a text layout tree. Each measure and each render builds a
 * FormattedText from the inherited font, the foreground, FlowDirection and the screen DPI. Measure
 * picks Text from Texts when a list is given, then sizes the element to that text, no wider than
 * the space offered. Render clips to the element and ends text that is still too wide with an
 * ellipsis or a fade, as TrimmingMode says.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
	/// <summary>
	/// How text that doesn't fit ends: cut with an ellipsis, or fading out.
	/// </summary>
	public enum TrimmingMode {
		CharacterEllipsis,
		Opacity
	}
	/// <summary>
	/// A light text element: one line of text drawn in the inherited font and foreground, trimmed
	/// to its width. Given Texts, widest first, it shows the first that fits its width.
	/// </summary>
	public class FastTextBlock : FrameworkElement {
		public static readonly DependencyProperty TextProperty;
		public static readonly DependencyProperty TrimmingModeProperty;
		public static readonly DependencyProperty TextsProperty;
		/// <summary>
		/// A Text change remeasures, redraws and calls OnTextChanged. A new TrimmingMode only
		/// redraws. A new Texts list remeasures, which picks Text anew.
		/// </summary>
		static FastTextBlock() {
			DependencyPropertyRegistrator<FastTextBlock>.New()
				.Register(x => x.Text, out TextProperty, (string)null, (x, oldValue, newValue) => x.OnTextChanged(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(x => x.TrimmingMode, out TrimmingModeProperty, TrimmingMode.CharacterEllipsis, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(x => x.Texts, out TextsProperty, (IList<string>)null, FrameworkPropertyMetadataOptions.AffectsMeasure);
		}
		public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
		public TrimmingMode TrimmingMode { get { return (TrimmingMode)GetValue(TrimmingModeProperty); } set { SetValue(TrimmingModeProperty, value); } }
		public IList<string> Texts { get { return (IList<string>)GetValue(TextsProperty); } set { SetValue(TextsProperty, value); } }
		protected virtual void OnTextChanged() {
		}
		FormattedText CreateFormattedText() {
			return CreateFormattedText(Text);
		}
		FormattedText CreateFormattedText(string text) {
			Typeface typeface = new Typeface(TextElement.GetFontFamily(this), TextElement.GetFontStyle(this), TextElement.GetFontWeight(this), TextElement.GetFontStretch(this));
			// A null Text is drawn as an empty string, and MaxLineCount of 1 keeps the text on one
			// line.
			return new FormattedText(text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection, typeface, TextElement.GetFontSize(this), TextElement.GetForeground(this), VisualTreeHelper.GetDpi(this).PixelsPerDip) { MaxLineCount = 1 };
		}
		protected override Size MeasureOverride(Size availableSize) {
			// The first text whose width fits wins, else the last: with texts 70, 28 and 10 wide
			// and 40 available, the second is shown; with 8 available, the third is shown even
			// though it overflows.
			if(Texts != null && Texts.Count > 0)
				SetCurrentValue(TextProperty, Texts.FirstOrDefault(x => CreateFormattedText(x).WidthIncludingTrailingWhitespace <= availableSize.Width) ?? Texts.Last());
			FormattedText text = CreateFormattedText();
			// An unbounded width gives the text's own width.
			return new Size(System.Math.Min(text.WidthIncludingTrailingWhitespace, availableSize.Width), text.Height);
		}
		/// <summary>
		/// Text wider than the element fades out over its last part, or ends with an ellipsis.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			FormattedText text = CreateFormattedText();
			bool overflows = text.WidthIncludingTrailingWhitespace > ActualWidth;
			if(overflows && TrimmingMode == TrimmingMode.CharacterEllipsis) {
				// Trimming needs a width, and the floor of 1 keeps it positive when the element
				// has no width.
				text.MaxTextWidth = System.Math.Max(1, ActualWidth);
				text.Trimming = TextTrimming.CharacterEllipsis;
			}
			drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
			if(overflows && TrimmingMode == TrimmingMode.Opacity && ActualWidth > 0) {
				// With absolute mapping the mask goes from opaque to clear over the last 16
				// pixels, so a width of 100 fades from 84 to 100; under 16 it fades over the whole
				// width.
				LinearGradientBrush fade = new LinearGradientBrush(Colors.Black, Colors.Transparent, 0) { MappingMode = BrushMappingMode.Absolute, StartPoint = new Point(System.Math.Max(0, ActualWidth - 16), 0), EndPoint = new Point(ActualWidth, 0) };
				drawingContext.PushOpacityMask(fade);
				drawingContext.DrawText(text, new Point());
				drawingContext.Pop();
			} else
				drawingContext.DrawText(text, new Point());
			drawingContext.Pop();
		}
	}
}
