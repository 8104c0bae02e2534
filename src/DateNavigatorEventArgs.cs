using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scheduler shows other dates.
	/// </summary>
	public class VisibleIntervalsChangedEventArgs : EventArgs {
		public VisibleIntervalsChangedEventArgs(IEnumerable<DateTime> visibleDates) {
			VisibleDates = visibleDates;
		}
		public IEnumerable<DateTime> VisibleDates { get; private set; }
	}
	/// <summary>
	/// Lets a handler give the dates that the navigator shows in bold; a null list keeps those
	/// that the appointments make.
	/// </summary>
	public class CustomizeSpecialDatesEventArgs : EventArgs {
		public CustomizeSpecialDatesEventArgs(IList<DateTime> specialDates) {
			SpecialDates = specialDates;
		}
		public IList<DateTime> SpecialDates { get; set; }
	}
}
