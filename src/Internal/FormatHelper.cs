/*
 * Holds the default format strings for appointment times, date headers and timeline scales, and
 * checks or formats strings given in their place. SafeStringFormat applies a format without
 * throwing on FormatException, returning the format text unchanged instead. Each appointment
 * format property has a Validate method that throws ArgumentException and a Coerce method that
 * falls back to its default. Both test the format against two DateTime values, so a format that
 * uses more than {0} and {1} is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// The default formats of the views' texts. The timeline's and the date headers' come widest
	/// first: a header takes the first that fits; a timeline one gets a range's start as {0} and
	/// its last moment as {1}. An appointment's interval gets its start and end.
	/// </summary>
	static class FormatHelper {
		/// <summary>
		/// These use standard .NET specifiers: t is short time, g short date and time, d short
		/// date, and M month and day.
		/// </summary>
		public const string AppointmentIntervalStringFormat = "{0:t} - {1:t}";
		public const string AppointmentFullIntervalStringFormat = "{0:g} - {1:g}";
		public const string AppointmentIntervalStringFormat2 = "{0:d} - {1:d}";
		public const string AppointmentIntervalStringFormat3 = "{0:t} - {1:t}";
		public const string AppointmentLeftArrowTextStringFormat = "{0:M}";
		public const string AppointmentRightArrowTextStringFormat = "{0:M}";
		/// <summary>
		/// The % in {0:%d} makes d the custom day-of-month specifier rather than the standard
		/// short-date pattern.
		/// </summary>
		public static readonly IEnumerable<string> DayViewDateHeaderStringFormats = new[] { "{0:dddd, MMMM d}", "{0:ddd, MMM d}", "{0:M}", "{0:%d}" };
		public static readonly IEnumerable<string> DayViewDateHeaderStringFormats_Classic = new[] { "{0:%d} {0:dddd}", "{0:%d} {0:ddd}", "{0:%d}" };
		public static readonly IEnumerable<string> MonthViewDateHeaderStringFormats = new[] { "{0:dddd}", "{0:ddd}" };
		public static readonly IEnumerable<string> MonthViewDateHeaderStringFormats_Classic = new[] { "{0:dddd}", "{0:ddd}", "{0:ddddd}" };
		/// <summary>
		/// The format applied to the arguments; a format that doesn't fit them gives itself.
		/// </summary>
		public static string SafeStringFormat(string format, params object[] args) {
			// A null format gives null rather than an exception.
			if(format == null)
				return null;
			try {
				return string.Format(format, args);
			} catch(FormatException) {
				// For example, "{2}" applied to two arguments throws FormatException and comes
				// back as the text "{2}".
				return format;
			}
		}
		public static IEnumerable<string> SafeStringFormat(this IEnumerable<string> formats, params object[] args) {
			// Null formats give an empty sequence. ToList formats every string now, so later
			// enumeration does not format again.
			return formats == null ? Enumerable.Empty<string>() : formats.Select(x => SafeStringFormat(x, args)).ToList();
		}
		/// <summary>
		/// Whether the format takes a start and an end.
		/// </summary>
		static bool IsValidIntervalFormat(string format) {
			// A null format passes as valid, so Validate accepts it and Coerce returns null rather
			// than the default.
			if(format == null)
				return true;
			try {
				// Two arguments stand for an interval's start and end. A format that names index 2
				// or higher, or has unbalanced braces, throws here and counts as invalid.
				string.Format(format, DateTime.Today, DateTime.Today);
				return true;
			} catch(FormatException) {
				return false;
			}
		}
		static void Validate(string format) {
			if(!IsValidIntervalFormat(format))
				throw new ArgumentException(string.Format("'{0}' is not a valid format of an interval.", format));
		}
		static string Coerce(string format, string defaultFormat) {
			// For example, Coerce("{0:t} - {2:t}", AppointmentIntervalStringFormat) returns "{0:t}
			// - {1:t}".
			return IsValidIntervalFormat(format) ? format : defaultFormat;
		}
		public static void ValidateAppointmentIntervalStringFormat(string format) {
			Validate(format);
		}
		public static string CoerceAppointmentIntervalStringFormat(string format) {
			return Coerce(format, AppointmentIntervalStringFormat);
		}
		public static void ValidateAppointmentFullIntervalStringFormat(string format) {
			Validate(format);
		}
		public static string CoerceAppointmentFullIntervalStringFormat(string format) {
			return Coerce(format, AppointmentFullIntervalStringFormat);
		}
		public static void ValidateAppointmentIntervalStringFormat2(string format) {
			Validate(format);
		}
		public static string CoerceAppointmentIntervalStringFormat2(string format) {
			return Coerce(format, AppointmentIntervalStringFormat2);
		}
		public static void ValidateAppointmentIntervalStringFormat3(string format) {
			Validate(format);
		}
		public static string CoerceAppointmentIntervalStringFormat3(string format) {
			return Coerce(format, AppointmentIntervalStringFormat3);
		}
		public static void ValidateAppointmentLeftArrowTextStringFormat(string format) {
			Validate(format);
		}
		public static string CoerceAppointmentLeftArrowTextStringFormat(string format) {
			return Coerce(format, AppointmentLeftArrowTextStringFormat);
		}
		public static void ValidateAppointmentRightArrowTextStringFormat(string format) {
			Validate(format);
		}
		public static string CoerceAppointmentRightArrowTextStringFormat(string format) {
			return Coerce(format, AppointmentRightArrowTextStringFormat);
		}
		public static readonly IEnumerable<string> TimelineYear = new[] { "{0:yyyy}" };
		public static IEnumerable<string> GetTimelineQuarterFormats(string quarterFormat) {
			// The given quarter format comes first, ahead of the "Q{0}" fallback.
			return new[] { quarterFormat, "Q{0}" };
		}
		public static IEnumerable<string> GetTimelineMonthFormats() {
			return new[] { "{0:MMMM yyyy}", "{0:MMM yyyy}", "{0:MMM}" };
		}
		public static IEnumerable<string> GetTimelineWeekFormats() {
			// Only the first two formats use {1}, so the narrowest header shows just the start.
			return new[] { "{0:d} - {1:d}", "{0:M} - {1:M}", "{0:M}" };
		}
		public static IEnumerable<string> GetTimelineDayFormats() {
			return new[] { "{0:dddd, MMMM d}", "{0:ddd, MMM d}", "{0:M}", "{0:%d}" };
		}
		public static IEnumerable<string> GetTimelineMinuteFormats() {
			return new[] { "{0:t}", "{0:HH:mm}" };
		}
	}
}
