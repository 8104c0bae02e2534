using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Turns the bytes of an image file into an image and an image into PNG bytes.
	/// </summary>
	static class WpfSchedulerImageHelper {
		public static ImageSource CreateImageFromBytes(byte[] bytes) {
			BitmapImage image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = new MemoryStream(bytes);
			image.EndInit();
			image.Freeze();
			return image;
		}
		public static byte[] GetImageBytes(ImageSource image) {
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create((BitmapSource)image));
			using(MemoryStream stream = new MemoryStream()) {
				encoder.Save(stream);
				return stream.ToArray();
			}
		}
	}
}
