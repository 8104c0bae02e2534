namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// How a brush is stored in a data field.
	/// </summary>
	public enum BrushSavingType {
		Default,
		Brush,
		ImageSource,
		ImageBytes,
		ColorInstance,
		ColorString,
		ArgbColor,
		OleColor
	}
}
