using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Scheduling.Common;

namespace DevExpress.Xpf.Scheduling.Visual {
	/// <summary>
	/// A cell of the all-day row of a day view.
	/// </summary>
	public class AllDayCellControl : CellControl {
		protected override void GetBrushes(IBrushProvider brushProvider, ResourceItem resource, out Brush background, out Brush leftBorderBrush, out Brush bottomBorderBrush) {
			background = brushProvider.GetLightCellBackground(resource, this);
			leftBorderBrush = brushProvider.GetLightCellDarkBorderBrush(resource, this);
			bottomBorderBrush = leftBorderBrush;
		}
	}
	/// <summary>
	/// A cell of a day view's time ruler.
	/// </summary>
	public class TimeRulerCellControl : Control {
	}
	/// <summary>
	/// A header of the views: of a date or of a resource.
	/// </summary>
	public class HeaderControl : Control {
	}
	public class DateHeaderControl : HeaderControl {
	}
	public class ResourceHeaderControl : HeaderControl {
	}
	/// <summary>
	/// The editor that a cell shows for typing a new appointment's subject in place.
	/// </summary>
	public class CellInplaceEditorControl : ContentControl {
	}
}
