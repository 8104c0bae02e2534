namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Whether a dragged or resized appointment moves by whole cells or follows the mouse.
	/// </summary>
	public enum AppointmentDragResizeMode {
		SnapToCell,
		Precise
	}
}
