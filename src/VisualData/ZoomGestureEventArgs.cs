namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// A pinch on a view: Scale below 1 pinches in, above 1 spreads out.
	/// </summary>
	public class ZoomGestureEventArgs {
		public ZoomGestureEventArgs(double scale) {
			Scale = scale;
		}
		public double Scale { get; private set; }
	}
}
