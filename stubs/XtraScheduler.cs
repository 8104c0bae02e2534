// Stand-in for an outside library (the XtraScheduler core namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;

namespace DevExpress.XtraScheduler {
	/// <summary>
	/// A set of days of the week, one bit a day.
	/// </summary>
	[Flags]
	public enum WeekDays {
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64,
		WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday,
		WeekendDays = Sunday | Saturday,
		EveryDay = WorkDays | WeekendDays
	}
}
