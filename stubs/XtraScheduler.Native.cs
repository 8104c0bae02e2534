// Stand-in for an outside library (the XtraScheduler.Native namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Globalization;

namespace DevExpress.XtraScheduler.Native {
	/// <summary>
	/// The id of the empty resource: the one instance stands for "no resource".
	/// </summary>
	public sealed class EmptyResourceId {
		public static readonly EmptyResourceId Id = new EmptyResourceId();
		EmptyResourceId() {
		}
		public override string ToString() {
			return "EmptyResourceId";
		}
	}
	public static class DateTimeHelper {
		/// <summary>
		/// The day as its bit of a day set.
		/// </summary>
		public static WeekDays ToWeekDays(DayOfWeek day) {
			return (WeekDays)(1 << (int)day);
		}
		public static readonly TimeSpan MinuteSpan = TimeSpan.FromMinutes(1);
		public static readonly TimeSpan FifteenMinutesSpan = TimeSpan.FromMinutes(15);
		public static readonly TimeSpan HourSpan = TimeSpan.FromHours(1);
		public static readonly TimeSpan DaySpan = TimeSpan.FromDays(1);
		public static readonly TimeSpan WeekSpan = TimeSpan.FromDays(7);
		public static DateTime Max(DateTime x, DateTime y) {
			return x > y ? x : y;
		}
		public static TimeSpan Min(TimeSpan x, TimeSpan y) {
			return x < y ? x : y;
		}
		/// <summary>
		/// The last step of scale from the anchor that is not after date.
		/// </summary>
		public static DateTime Floor(DateTime date, TimeSpan scale, DateTime anchor) {
			if(scale <= TimeSpan.Zero)
				return date;
			long steps = (date - anchor).Ticks / scale.Ticks;
			if(date < anchor && (date - anchor).Ticks % scale.Ticks != 0)
				steps--;
			return anchor.AddTicks(steps * scale.Ticks);
		}
		/// <summary>
		/// The last step of scale from midnight that is not after date.
		/// </summary>
		public static DateTime Floor(DateTime date, TimeSpan scale) {
			return Floor(date, scale, date.Date);
		}
		/// <summary>
		/// The first step of scale, counted from timeOfDay of date's day, that is not before date.
		/// </summary>
		public static DateTime Ceil(DateTime date, TimeSpan scale, TimeSpan timeOfDay) {
			DateTime floor = Floor(date, scale, date.Date + timeOfDay);
			return floor == date ? date : floor + scale;
		}
		public static DateTime Min(DateTime x, DateTime y) {
			return x < y ? x : y;
		}
		static bool IsHourBoundary(DateTime value) {
			return value.TimeOfDay.Ticks % HourSpan.Ticks == 0;
		}
		/// <summary>
		/// Whether an interval starts, or ends, at a whole hour.
		/// </summary>
		public static bool IsHourStartBoundary(TimeInterval interval) {
			return IsHourBoundary(interval.Start);
		}
		public static bool IsHourEndBoundary(TimeInterval interval) {
			return IsHourBoundary(interval.End);
		}
		/// <summary>
		/// Adds a span, stopping at the ends of the DateTime range instead of throwing.
		/// </summary>
		public static DateTime AddTimeSpanWithoutOverfull(this DateTime value, TimeSpan span) {
			if(span.Ticks > 0 && DateTime.MaxValue.Ticks - value.Ticks < span.Ticks)
				return DateTime.MaxValue;
			if(span.Ticks < 0 && value.Ticks + span.Ticks < DateTime.MinValue.Ticks)
				return DateTime.MinValue;
			return value + span;
		}
	}
	/// <summary>
	/// Writes a span as text a person reads: "15 minutes", "2 hours", "1 day", "3 weeks".
	/// </summary>
	public static class HumanReadableTimeSpanHelper {
		public static string ToString(TimeSpan span) {
			if(span.Ticks != 0 && span.Ticks % DateTimeHelper.WeekSpan.Ticks == 0)
				return Format(span.Ticks / DateTimeHelper.WeekSpan.Ticks, "week");
			if(span.Ticks != 0 && span.Ticks % DateTimeHelper.DaySpan.Ticks == 0)
				return Format(span.Ticks / DateTimeHelper.DaySpan.Ticks, "day");
			if(span.Ticks != 0 && span.Ticks % DateTimeHelper.HourSpan.Ticks == 0)
				return Format(span.Ticks / DateTimeHelper.HourSpan.Ticks, "hour");
			return Format((long)span.TotalMinutes, "minute");
		}
		/// <summary>
		/// The span of a text that ToString writes, such as "2 hours"; a bare number is minutes.
		/// </summary>
		public static TimeSpan Parse(string text) {
			string[] parts = (text ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if(parts.Length == 0 || parts.Length > 2)
				throw new FormatException(string.Format("'{0}' is not a time span.", text));
			double count = double.Parse(parts[0], CultureInfo.InvariantCulture);
			string unit = parts.Length == 1 ? "minute" : parts[1].ToLowerInvariant().TrimEnd('s');
			switch(unit) {
				case "minute":
				case "min":
					return TimeSpan.FromMinutes(count);
				case "hour":
					return TimeSpan.FromHours(count);
				case "day":
					return TimeSpan.FromDays(count);
				case "week":
					return TimeSpan.FromDays(count * 7);
				default:
					throw new FormatException(string.Format("'{0}' is not a time span.", text));
			}
		}
		static string Format(long count, string unit) {
			return string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", count, unit, count == 1 ? string.Empty : "s");
		}
	}
	/// <summary>
	/// Converts times between the scheduler's operation time zone, the zone of an appointment and
	/// the default appointment time zone.
	/// </summary>
	public class TimeZoneEngine {
		public TimeZoneEngine() : this(TimeZoneInfo.Local) {
		}
		public TimeZoneEngine(TimeZoneInfo operationTimeZone) {
			OperationTimeZone = operationTimeZone;
		}
		public TimeZoneInfo OperationTimeZone { get; set; }
		/// <summary>
		/// The time zone of this machine.
		/// </summary>
		public static TimeZoneInfo Local { get { return TimeZoneInfo.Local; } }
		public static DateTime ConvertTime(DateTime value, TimeZoneInfo from, TimeZoneInfo to) {
			return Convert(value, from, to);
		}
		public TimeZoneInfo DefaultAppointmentTimeZone { get; set; }
		public bool UseDefaultAppointmentTimeZone { get { return DefaultAppointmentTimeZone != null; } }
		static DateTime Convert(DateTime value, TimeZoneInfo from, TimeZoneInfo to) {
			if(value == DateTime.MinValue || value == DateTime.MaxValue || from.Id == to.Id)
				return value;
			return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), from, to);
		}
		public DateTime ToOperationTime(DateTime value, string timeZoneId) {
			return Convert(value, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId), OperationTimeZone);
		}
		public DateTime FromOperationTime(DateTime value, string timeZoneId) {
			return Convert(value, OperationTimeZone, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
		}
		public DateTime ToOperationTimeFromDefaultAppointmentTimeZone(DateTime value) {
			return Convert(value, DefaultAppointmentTimeZone ?? OperationTimeZone, OperationTimeZone);
		}
		public DateTime FromOperationTimeToDefaultAppointmentTimeZone(DateTime value) {
			return Convert(value, OperationTimeZone, DefaultAppointmentTimeZone ?? OperationTimeZone);
		}
	}
	/// <summary>
	/// The spans before an appointment's start that a reminder is offered at.
	/// </summary>
	public static class ReminderTimeSpans {
		public static readonly TimeSpan[] ReminderTimeSpanValues = {
			TimeSpan.Zero, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(30),
			TimeSpan.FromHours(1), TimeSpan.FromHours(2), TimeSpan.FromHours(4), TimeSpan.FromHours(8), TimeSpan.FromHours(12),
			TimeSpan.FromDays(1), TimeSpan.FromDays(2), TimeSpan.FromDays(3), TimeSpan.FromDays(7), TimeSpan.FromDays(14)
		};
	}
	public static class SchedulerUtils {
		/// <summary>
		/// The caption of an appointment's window: its subject, or "Untitled", and whether it is
		/// an event (all day) or an appointment; read-only ones say so.
		/// </summary>
		public static string FormatAppointmentFormCaption(bool allDay, string subject, bool readOnly) {
			string result = string.Format("{0} - {1}", string.IsNullOrEmpty(subject) ? "Untitled" : subject, allDay ? "Event" : "Appointment");
			return readOnly ? result + " [Read only]" : result;
		}
		/// <summary>
		/// Whether an appointment of the type is an occurrence of a series: plain, changed or
		/// deleted.
		/// </summary>
		public static bool IsOccurrenceType(AppointmentType type) {
			return type == AppointmentType.Occurrence || type == AppointmentType.ChangedOccurrence || type == AppointmentType.DeletedOccurrence;
		}
	}
	/// <summary>
	/// A lock that skips the actions asked to run only while nothing holds it.
	/// </summary>
	public class SchedulerLocker {
		int lockCount;
		public bool IsLocked { get { return lockCount > 0; } }
		public void DoLockedAction(Action action) {
			lockCount++;
			try {
				action();
			} finally {
				lockCount--;
			}
		}
		public void DoLockedActionIfNotLocked(Action action) {
			if(!IsLocked)
				DoLockedAction(action);
		}
	}
	/// <summary>
	/// An interval read as its start and end.
	/// </summary>
	public class TimeIntervalWrapper {
		public TimeIntervalWrapper(TimeInterval interval) {
			Start = interval.Start;
			End = interval.End;
		}
		public DateTime Start { get; private set; }
		public DateTime End { get; private set; }
	}
}
