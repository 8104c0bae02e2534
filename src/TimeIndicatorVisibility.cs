namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// When a day view draws the line of the current time across its cells.
	/// </summary>
	public enum TimeIndicatorVisibility {
		Never,
		Always
	}
	/// <summary>
	/// When a day view marks the current time on its time ruler.
	/// </summary>
	public enum TimeMarkerVisibility {
		Never,
		Always
	}
}
