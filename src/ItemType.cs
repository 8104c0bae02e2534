namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The kind of a scheduler's data item.
	/// </summary>
	public enum ItemType {
		AppointmentItem,
		ResourceItem,
		LabelItem,
		StatusItem
	}
}
