using System.Collections.Generic;
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// One frozen solid brush a colour, shared by all that draw in it.
	/// </summary>
	public static class BrushesCache {
		static readonly Dictionary<Color, SolidColorBrush> brushes = new Dictionary<Color, SolidColorBrush>();
		public static SolidColorBrush GetBrush(Color color) {
			SolidColorBrush brush;
			if(!brushes.TryGetValue(color, out brush)) {
				brush = new SolidColorBrush(color);
				brush.Freeze();
				brushes[color] = brush;
			}
			return brush;
		}
	}
}
