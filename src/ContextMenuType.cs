namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The context menus that a view can show.
	/// </summary>
	public enum ContextMenuType {
		CellContextMenu,
		AppointmentContextMenu,
		TimeRulerContextMenu
	}
}
