namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A key that moves the cell selection.
	/// </summary>
	public enum SelectionAction {
		Left,
		Right,
		Up,
		Down,
		Home,
		End,
		PageUp,
		PageDown
	}
}
