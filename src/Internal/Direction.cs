namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// The side of a scroll viewer that a drag near its edge scrolls towards.
	/// </summary>
	internal enum Direction {
		Left,
		Right,
		Up,
		Down
	}
}
