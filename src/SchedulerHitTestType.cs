namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// What part of the scheduler a hit test found.
	/// </summary>
	public enum SchedulerHitTestType {
		Cell,
		AllDayArea,
		Appointment,
		AppointmentStart,
		AppointmentFinish,
		AppointmentDrag,
		DayHeader,
		ResourceHeader,
		Ruler
	}
}
