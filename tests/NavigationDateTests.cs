/*
 * Checks the date helpers behind view navigation. These cover building week, work-week and month
 * intervals, and moving a set of days forward, back or to a date. They also cover stepping to the
 * next work day and keeping days inside a limit interval.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using Xunit;

namespace Scheduling.Tests {
	/// <summary>
	/// The date arithmetic that the day, week, work-week and month views move by.
	/// </summary>
	public class NavigationDateTests {
		static readonly DateTime Wednesday = new DateTime(2026, 12, 16);
		[Fact]
		public void WeeksStartOnTheFirstDayOfTheWeekAndWorkWeeksKeepTheWorkDays() {
			// From Wednesday 16 December at 15:00 with Monday first, the week runs from the 14th
			// up to the 21st; the time of day is dropped.
			var week = VisibleIntervalsHelper.CreateWeekIntervals(Wednesday.AddHours(15), DayOfWeek.Monday);
			Assert.Equal(7, week.Count);
			Assert.Equal(new DateTime(2026, 12, 14), week.Start);
			Assert.Equal(new DateTime(2026, 12, 21), week.End);
			Assert.Equal(new DateTime(2026, 12, 13), VisibleIntervalsHelper.CreateWeekIntervals(Wednesday, DayOfWeek.Sunday).Start);
			// With Sunday first the week starts on the 13th, and the work week keeps only its
			// Monday, Wednesday and Friday: the 14th, 16th and 18th.
			var workWeek = VisibleIntervalsHelper.CreateWorkWeekIntervals(Wednesday, DayOfWeek.Sunday, WeekDays.Monday | WeekDays.Wednesday | WeekDays.Friday);
			Assert.Equal(new[] { 14, 16, 18 }, workWeek.Select(x => x.Start.Day));
		}
		[Fact]
		public void MonthIntervalsAreWholeWeeksThatHoldTheDays() {
			// December 2026 starts on a Tuesday and ends on a Thursday, so with Monday first it is
			// covered by five whole weeks, 30 November to 4 January.
			var month = VisibleIntervalsHelper.CreateMonthIntervals(new DateTime(2026, 12, 1), 31, DayOfWeek.Monday);
			Assert.Equal(new DateTime(2026, 11, 30), month.Start);
			Assert.Equal(new DateTime(2027, 1, 4), month.End);
			Assert.All(month, x => Assert.Equal(TimeSpan.FromDays(7), x.Duration));
		}
		[Fact]
		public void DaysMoveByTheirSpanAndKeepTheirGaps() {
			var days = new[] { Wednesday, Wednesday.AddDays(2) };
			// Days on the 16th and 18th span three days, so the next set is the 19th and 21st and
			// the previous one the 13th and 15th. Shifting to a date keeps the two-day gap from
			// that date's day, giving the 26th and 28th.
			Assert.Equal(new[] { Wednesday.AddDays(3), Wednesday.AddDays(5) }, DaysHelper.CreateNextDays(days));
			Assert.Equal(new[] { Wednesday.AddDays(-3), Wednesday.AddDays(-1) }, DaysHelper.CreatePrevDays(days));
			Assert.Equal(new[] { Wednesday.AddDays(10), Wednesday.AddDays(12) }, DaysHelper.CreateShiftedDays(days, Wednesday.AddDays(10).AddHours(9)));
			// Friday the 18th steps to Monday the 21st; with no work days set there is nothing to
			// step to, so the result is null.
			var workDays = DaysHelper.TryShiftToNextWorkDay(new[] { new DateTime(2026, 12, 18) }, WeekDays.WorkDays);
			Assert.Equal(new[] { new DateTime(2026, 12, 21) }, workDays);
			Assert.Null(DaysHelper.TryShiftToNextWorkDay(days, 0));
		}
		[Fact]
		public void DaysAreKeptWithinTheLimitInterval() {
			var limit = new DateTimeRange(new DateTime(2026, 12, 10), new DateTime(2026, 12, 20));
			var days = new[] { Wednesday.AddDays(1), Wednesday.AddDays(2) };
			Assert.True(LimitIntervalHelper.CheckValidDays(limit, days));
			Assert.False(LimitIntervalHelper.CheckValidDays(limit, DaysHelper.CreateNextDays(days)));
			// The limit ends on the 20th, so moving the 17th and 18th forward is cut back to the
			// 18th and 19th, and from the 18th and 19th no move fits, so null comes back. Days
			// that would start before the limit are pulled to its first days, the 10th and 11th.
			Assert.Equal(new[] { new DateTime(2026, 12, 18), new DateTime(2026, 12, 19) }, LimitIntervalHelper.CoerceDaysOnShift(limit, days, DaysHelper.CreateNextDays(days)));
			var atEnd = new[] { new DateTime(2026, 12, 18), new DateTime(2026, 12, 19) };
			Assert.Null(LimitIntervalHelper.CoerceDaysOnShift(limit, atEnd, DaysHelper.CreateNextDays(atEnd)));
			Assert.Equal(new[] { new DateTime(2026, 12, 10), new DateTime(2026, 12, 11) }, LimitIntervalHelper.CoerceDays(limit, new DateTime(2026, 12, 1), days));
		}
	}
}
