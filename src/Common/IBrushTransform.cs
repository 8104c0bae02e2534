/*
 * Turns either a color or an existing brush into a brush, through two overloads.
 */
using System.Windows.Media;

namespace DevExpress.Xpf.Scheduling.Common {
	public interface IBrushTransform {
		Brush Transform(Color color);
		Brush Transform(Brush brush);
	}
}
