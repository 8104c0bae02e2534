// Stand-in for an outside library (the XtraScheduler.iCalendar.Utils namespace) that can't be
// had here: the conversions between appointments and the events of the Ical.Net package that
// the exporter and the importer of this stand-in use.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraScheduler.Native;
using Ical.Net;
using Ical.Net.DataTypes;

namespace DevExpress.XtraScheduler.iCalendar.Utils {
	public static class iCalendarConvert {
		static readonly DayOfWeek[] days = { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday };
		/// <summary>
		/// A time of the scheduler's zone as a time of that zone (TZID) in the calendar, so that a
		/// rule is expanded in the scheduler's local times; an all-day time as a date.
		/// </summary>
		public static CalDateTime ToCalendarTime(DateTime value, bool allDay, TimeZoneEngine engine) {
			if(allDay)
				return new CalDateTime(value.Year, value.Month, value.Day);
			return new CalDateTime(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), engine.OperationTimeZone.Id, true);
		}
		static CalDateTime ToUtcCalendarTime(DateTime value, TimeZoneEngine engine) {
			return new CalDateTime(DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), engine.OperationTimeZone), DateTimeKind.Utc), true);
		}
		public static DateTime FromCalendarTime(CalDateTime value, TimeZoneEngine engine) {
			if(!value.HasTime || value.IsFloating)
				return DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified);
			return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(value.AsUtc, engine.OperationTimeZone), DateTimeKind.Unspecified);
		}
		static IEnumerable<DayOfWeek> ToDays(WeekDays weekDays) {
			return days.Where(x => (weekDays & (WeekDays)(1 << (int)x)) != 0);
		}
		static WeekDays ToWeekDays(IEnumerable<WeekDay> byDay) {
			return byDay.Aggregate((WeekDays)0, (result, x) => result | (WeekDays)(1 << (int)x.DayOfWeek));
		}
		static int ToSetPosition(WeekOfMonth week) {
			return week == WeekOfMonth.Last ? -1 : (int)week;
		}
		static WeekOfMonth ToWeekOfMonth(int position) {
			return position < 0 ? WeekOfMonth.Last : (WeekOfMonth)position;
		}
		/// <summary>
		/// The rule of a recurrence info: its frequency, interval and end, and the days of a week,
		/// of a month or of a year that it falls on.
		/// </summary>
		public static RecurrencePattern ToRule(IRecurrenceInfo info, TimeZoneEngine engine) {
			FrequencyType frequency;
			switch(info.Type) {
				case RecurrenceType.Minutely: frequency = FrequencyType.Minutely; break;
				case RecurrenceType.Hourly: frequency = FrequencyType.Hourly; break;
				case RecurrenceType.Weekly: frequency = FrequencyType.Weekly; break;
				case RecurrenceType.Monthly: frequency = FrequencyType.Monthly; break;
				case RecurrenceType.Yearly: frequency = FrequencyType.Yearly; break;
				default: frequency = FrequencyType.Daily; break;
			}
			RecurrencePattern rule = new RecurrencePattern(frequency, Math.Max(1, info.Periodicity)) { FirstDayOfWeek = info.FirstDayOfWeek };
			if(info.Range == RecurrenceRange.OccurrenceCount)
				rule.Count = info.OccurrenceCount;
			else if(info.Range == RecurrenceRange.EndByDate)
				rule.Until = info.AllDay ? ToCalendarTime(info.End, true, engine) : ToUtcCalendarTime(OccurrenceCalculator.CreateInstance(info).GetActualRecurrenceEnd().AddSeconds(-1), engine);
			bool byWeekDay = info.Type == RecurrenceType.Weekly || ((info.Type == RecurrenceType.Monthly || info.Type == RecurrenceType.Yearly) && info.WeekOfMonth != WeekOfMonth.None);
			if(byWeekDay)
				rule.ByDay.AddRange(ToDays(info.WeekDays).Select(x => new WeekDay(x)));
			if(byWeekDay && info.Type != RecurrenceType.Weekly)
				rule.BySetPosition.Add(ToSetPosition(info.WeekOfMonth));
			if(!byWeekDay && (info.Type == RecurrenceType.Monthly || info.Type == RecurrenceType.Yearly))
				rule.ByMonthDay.Add(info.DayNumber);
			if(info.Type == RecurrenceType.Yearly)
				rule.ByMonth.Add(info.Month);
			return rule;
		}
		public static void FromRule(RecurrenceRule rule, RecurrenceInfo info, DateTime start, bool allDay, TimeZoneEngine engine) {
			switch(rule.Frequency) {
				case FrequencyType.Minutely: info.Type = RecurrenceType.Minutely; break;
				case FrequencyType.Hourly: info.Type = RecurrenceType.Hourly; break;
				case FrequencyType.Weekly: info.Type = RecurrenceType.Weekly; break;
				case FrequencyType.Monthly: info.Type = RecurrenceType.Monthly; break;
				case FrequencyType.Yearly: info.Type = RecurrenceType.Yearly; break;
				default: info.Type = RecurrenceType.Daily; break;
			}
			info.Start = start;
			info.AllDay = allDay;
			info.Periodicity = rule.Interval;
			info.FirstDayOfWeek = rule.FirstDayOfWeek;
			info.Range = rule.Count.HasValue ? RecurrenceRange.OccurrenceCount : rule.Until != null ? RecurrenceRange.EndByDate : RecurrenceRange.NoEndDate;
			if(rule.Count.HasValue)
				info.OccurrenceCount = rule.Count.Value;
			if(rule.Until != null)
				info.End = FromCalendarTime(rule.Until, engine);
			if(rule.ByDay.Count > 0)
				info.WeekDays = ToWeekDays(rule.ByDay);
			info.WeekOfMonth = rule.BySetPosition.Count > 0 ? ToWeekOfMonth(rule.BySetPosition[0]) : WeekOfMonth.None;
			if(rule.ByMonthDay.Count > 0)
				info.DayNumber = rule.ByMonthDay[0];
			if(rule.ByMonth.Count > 0)
				info.Month = rule.ByMonth[0];
		}
		/// <summary>
		/// The start of occurrence index of a series, as the scheduler's calculator gives it, or
		/// null past the series' end.
		/// </summary>
		public static CalDateTime GetOccurrenceStart(IRecurrenceInfo info, int index, TimeZoneEngine engine) {
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(info);
			DateTime start = calculator.CalcOccurrenceStartTime(index);
			return IsInSeries(info, calculator, index, start) ? ToCalendarTime(start, info.AllDay, engine) : null;
		}
		/// <summary>
		/// The index of the occurrence of a series that starts at start, or -1.
		/// </summary>
		public static int GetOccurrenceIndex(IRecurrenceInfo info, CalDateTime start, TimeZoneEngine engine) {
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(info);
			DateTime value = FromCalendarTime(start, engine);
			int index = calculator.FindFirstOccurrenceIndex(new TimeInterval(value, value), TimeSpan.Zero);
			return IsInSeries(info, calculator, index, value) ? index : -1;
		}
		static bool IsInSeries(IRecurrenceInfo info, OccurrenceCalculator calculator, int index, DateTime start) {
			if(index < 0 || start == DateTime.MaxValue)
				return false;
			if(info.Range == RecurrenceRange.OccurrenceCount)
				return index < info.OccurrenceCount;
			return info.Range != RecurrenceRange.EndByDate || start < calculator.GetActualRecurrenceEnd();
		}
	}
}
