namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// When a view shows the buttons that jump to the previous or next appointment.
	/// </summary>
	public enum NavigationButtonVisibility {
		Auto,
		Always,
		Never
	}
}
