using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Intervals of the scheduler's items: whether two meet, what they share, and the
	/// interval types of the views and of the calculations.
	/// </summary>
	public static class DateTimeRangeHelper {
		/// <summary>
		/// Whether the two meet in more than a bound; an interval of no length meets one that
		/// holds it, without its end.
		/// </summary>
		public static bool IntersectsWithExcludingBoundsEx(this DateTimeRange x, DateTimeRange y) {
			return TimeInterval.IntersectsWithExcludingBoundsEx(x.Start, x.End, y.Start, y.End);
		}
		/// <summary>
		/// What the two share beyond a bound, or Empty.
		/// </summary>
		public static DateTimeRange IntersectWithoutBounds(DateTimeRange x, DateTimeRange y) {
			return IntersectsWithExcludingBoundsEx(x, y) ? x.Intersect(y) : DateTimeRange.Empty;
		}
		public static bool HasAppointment(DateTimeRange interval, AppointmentItem appointment) {
			return IntersectsWithExcludingBoundsEx(interval, appointment.Interval);
		}
		public static DateTimeRange ToDateTimeRange(this TimeInterval interval) {
			return new DateTimeRange(interval.Start, interval.End);
		}
		public static TimeInterval ToTimeInterval(this DateTimeRange interval) {
			return new TimeInterval(interval.Start, interval.End);
		}
		public static TimeInterval ToTimeInterval(DateTimeRange interval, bool allDay) {
			return new TimeInterval(interval.Start, interval.End) { AllDay = allDay };
		}
		public static TimeInterval ToTimeInterval(this AppointmentItem appointment) {
			return ToTimeInterval(appointment.Interval, appointment.AllDay);
		}
	}
}
