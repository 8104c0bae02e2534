namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Whether appointments are drawn stretched to the cells they cross.
	/// </summary>
	public enum SnapToCellsMode {
		Never,
		Always
	}
}
