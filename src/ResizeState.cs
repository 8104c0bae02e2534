namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The stage of a resize that an event reports: begun, going on, or about to be applied.
	/// </summary>
	public enum ResizeState {
		Start,
		Continue,
		Commit
	}
}
