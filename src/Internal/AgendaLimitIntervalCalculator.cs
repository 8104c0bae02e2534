using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Keeps the start and the days of an agenda view inside the scheduler's limit interval;
	/// CoerceStart leaves the days that go with the start in Days.
	/// </summary>
	class AgendaLimitIntervalCalculator {
		readonly AgendaView view;
		public AgendaLimitIntervalCalculator(AgendaView view) {
			this.view = view;
		}
		public IEnumerable<DateTime> Days { get; private set; }
		public DateTime CoerceStart(DateTime start) {
			DateTimeRange limit = view.Scheduler.LimitInterval;
			IEnumerable<DateTime> days = view.Days != null && view.Days.Any() ? view.Days : DaysHelper.CreateContinuousDays(start, view.DayCount);
			Days = LimitIntervalHelper.CoerceDays(limit, start, days);
			DateTime first = Days.Min();
			return start.Date == first ? start : first;
		}
	}
}
