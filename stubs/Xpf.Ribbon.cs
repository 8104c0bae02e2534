// Stand-in for an outside library (the Xpf.Ribbon namespace) that can't be had here: a ribbon
// is not rebuilt; this plain control lets the scheduler's ribbon behavior attach to one.
using System.Windows.Controls;

namespace DevExpress.Xpf.Ribbon {
	public class RibbonControl : Control {
	}
}
