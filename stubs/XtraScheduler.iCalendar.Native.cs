// Stand-in for an outside library (the XtraScheduler.iCalendar.Native namespace) that can't be
// had here: only the members that the scheduler's files call, written from those calls.
using System.Collections.Generic;
using DevExpress.XtraScheduler.iCalendar.Components;

namespace DevExpress.XtraScheduler.iCalendar.Native {
	/// <summary>
	/// Makes the pattern of an occurrence whose series the calendar doesn't hold.
	/// </summary>
	public class PatternExceptionCreator {
		protected virtual Appointment CreateAppointment() {
			return new AppointmentInstance(AppointmentType.Pattern);
		}
		internal Appointment CreatePattern() {
			return CreateAppointment();
		}
	}
	/// <summary>
	/// Joins imported occurrences to the patterns of their series, found by the series' uid.
	/// </summary>
	public class PatternExceptionBinder {
		readonly Dictionary<string, Appointment> patterns = new Dictionary<string, Appointment>();
		public void RegisterAppointmentPattern(VEvent ev, Appointment pattern) {
			patterns[ev.Uid] = pattern;
		}
		internal Appointment FindPattern(string uid) {
			Appointment result;
			patterns.TryGetValue(uid, out result);
			return result;
		}
		protected internal virtual void RegisterException(Appointment pattern, Appointment exception) {
			RecurrenceChain chain = ((IInternalAppointment)pattern).RecurrenceChain;
			if(!chain.Exceptions.Contains(exception))
				chain.RegisterException(exception);
		}
	}
}
