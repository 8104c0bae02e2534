using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// The ranges of the timeline's scales: the year, quarter, month, week, day or fixed span that
	/// holds a date. visible says whether the range is shown; only a work-day scale hides some.
	/// </summary>
	static class TimeScaleImplementor {
		public static DateTimeRange Year_GetTimeRange(DateTime date, out bool visible) {
			visible = true;
			DateTime start = new DateTime(date.Year, 1, 1);
			return new DateTimeRange(start, AddMonths(start, 12));
		}
		public static DateTimeRange Quarter_GetTimeRange(DateTime date, out bool visible) {
			visible = true;
			DateTime start = new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);
			return new DateTimeRange(start, AddMonths(start, 3));
		}
		public static DateTimeRange Month_GetTimeRange(DateTime date, out bool visible) {
			visible = true;
			DateTime start = new DateTime(date.Year, date.Month, 1);
			return new DateTimeRange(start, AddMonths(start, 1));
		}
		public static DateTimeRange Week_GetTimeRange(DateTime date, out bool visible, DayOfWeek firstDayOfWeek) {
			visible = true;
			int offset = ((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
			DateTime start = date.Date.Ticks < TimeSpan.TicksPerDay * offset ? DateTime.MinValue : date.Date.AddDays(-offset);
			return new DateTimeRange(start, AddSpan(start, TimeSpan.FromDays(7)));
		}
		public static DateTimeRange Day_GetTimeRange(DateTime date, out bool visible) {
			visible = true;
			return new DateTimeRange(date.Date, AddSpan(date.Date, TimeSpan.FromDays(1)));
		}
		public static DateTimeRange WorkDay_GetTimeRange(DateTime date, out bool visible, Func<DayOfWeek, bool> isWorkDay) {
			DateTimeRange result = Day_GetTimeRange(date, out visible);
			visible = isWorkDay(date.DayOfWeek);
			return result;
		}
		/// <summary>
		/// Spans of scale, counted from the start of time, so that a span that divides a day
		/// starts at midnight.
		/// </summary>
		public static DateTimeRange Fixed_GetTimeRange(DateTime date, out bool visible, TimeSpan scale) {
			visible = true;
			DateTime start = new DateTime(date.Ticks - date.Ticks % scale.Ticks);
			return new DateTimeRange(start, AddSpan(start, scale));
		}
		/// <summary>
		/// Each format gets the quarter's number as {0} and its start as {1}.
		/// </summary>
		public static IEnumerable<string> Quarter_GetDisplayTexts(DateTimeRange timeRange, IEnumerable<string> formats) {
			int quarter = (timeRange.Start.Month - 1) / 3 + 1;
			return formats.Select(x => string.Format(x, quarter, timeRange.Start)).ToList();
		}
		static DateTime AddMonths(DateTime start, int months) {
			return start.Year == DateTime.MaxValue.Year && start.Month + months > 12 ? DateTime.MaxValue : start.AddMonths(months);
		}
		static DateTime AddSpan(DateTime start, TimeSpan span) {
			return DateTime.MaxValue - start < span ? DateTime.MaxValue : start + span;
		}
	}
}
