/*
 * Packs WPF colors into 32-bit integers and back: ARGB with alpha in the top byte on little-endian
 * machines, and OLE with red in the low byte, green next and blue third.
 */
using DevExpress.XtraScheduler;
using System;
using System.Text;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Internal {
	static class ColorExtensions {
		const int 
			Win32RedShift = 0x00000000,
			Win32GreenShift = 0x00000008,
			Win32BlueShift = 0x00000010;		
		public static Color Empty { get { return Color.FromArgb(0x00, 0, 0, 0); } }
		public static int ToArgb(this Color color) {
			return BitConverter.ToInt32(new byte[] { color.B, color.G, color.R, color.A }, 0);
		}
		public static int ToOle(this Color color) {
			return (color.R << Win32RedShift) | (color.G << Win32GreenShift) | (color.B << Win32BlueShift);
		}
		public static Color FromArgb(int argb) {
			byte[] bytes = BitConverter.GetBytes(argb);
			return Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
		}
		public static Color FromOle(int ole) {			
			// OLE values hold no alpha, so colors read back are fully opaque; for example R=1,
			// G=2, B=3 packs to 0x030201.
			return Color.FromArgb(255, (byte)((ole >> Win32RedShift) & 0xFF), (byte)((ole >> Win32GreenShift) & 0xFF), (byte)((ole >> Win32BlueShift) & 0xFF));
		}
	}
}
