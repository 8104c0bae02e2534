using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// The scroll state of a panel along one axis: how far it is scrolled and how much it shows.
	/// </summary>
	public class ScrollInfo {
		double offset;
		public double Offset {
			get { return offset; }
			set {
				double oldValue = offset;
				if(oldValue == value)
					return;
				offset = value;
				OffsetChanged?.Invoke(this, new ValueChangedEventArgs<double>(oldValue, value));
			}
		}
		public double Viewport { get; set; }
		public event ValueChangedEventHandler<double> OffsetChanged;
	}
}
