namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// When a cell shows the button for appointments that don't fit.
	/// </summary>
	public enum MoreButtonVisibility {
		Auto,
		Always,
		Never
	}
}
