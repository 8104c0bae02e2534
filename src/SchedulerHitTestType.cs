using System;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// What part of the scheduler a hit test found; a set of parts is asked for at once.
	/// </summary>
	[Flags]
	public enum SchedulerHitTestType {
		Cell = 1,
		AllDayArea = 2,
		Appointment = 4,
		AppointmentStart = 8,
		AppointmentFinish = 16,
		AppointmentDrag = 32,
		DayHeader = 64,
		ResourceHeader = 128,
		Ruler = 256
	}
}
