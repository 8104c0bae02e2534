/*
 * Renders a brush as a PNG image of the given size and returns the encoded bytes. The brush fills
 * a rectangle drawing, which is drawn into a visual, rasterized into a 96-DPI premultiplied BGRA
 * bitmap, and saved through a PNG encoder into a memory stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Security;
namespace DevExpress.Xpf.Scheduling.Internal {
	[SecuritySafeCritical]
	static class BrushToImageBytesConverter {
		public static byte[] Convert(Brush brush, Size imageSize) {
			GeometryDrawing drawing = new GeometryDrawing(brush, null, new RectangleGeometry(new Rect(0, 0, imageSize.Width, imageSize.Height)));
			DrawingVisual drawingVisual = new DrawingVisual();
			using (DrawingContext drawingContext = drawingVisual.RenderOpen()) {
				// Shifts the drawing so that its bounds start at the bitmap origin.
				drawingContext.PushTransform(new TranslateTransform(-drawing.Bounds.X, -drawing.Bounds.Y));
				drawingContext.DrawDrawing(drawing);
			}
			// Width and height are truncated to int, so a width of 10.7 gives 10 pixels.
			RenderTargetBitmap targetBitmap = new RenderTargetBitmap((int)imageSize.Width, (int)imageSize.Height, 96, 96, PixelFormats.Pbgra32);
			targetBitmap.Render(drawingVisual);
			BitmapFrame frame = BitmapFrame.Create(targetBitmap);
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(frame);
			using (MemoryStream stream = new MemoryStream()) {
				encoder.Save(stream);
				return stream.ToArray();
			}
		}
	}
}
