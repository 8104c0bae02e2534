namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The kind of a view.
	/// </summary>
	public enum ViewType {
		DayView,
		WorkWeekView,
		WeekView,
		MonthView,
		TimelineView,
		ListView,
		AgendaView
	}
}
