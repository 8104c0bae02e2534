/*
 * Checks the timeline's scale rules. Calendar scales round a date to the year, quarter, month or
 * week holding it, and a fixed scale floors, ceils and steps by its span. A work-day scale steps
 * over days off. Floor, Ceil and the next and previous ranges come through ITimeScale, with Scale
 * supplying only a range rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using Xunit;

namespace Scheduling.Tests {
	public class TimeScaleTests {
		/// <summary>
		/// A scale made of one of the timeline's range rules.
		/// </summary>
		class Scale : ITimeScale {
			public delegate DateTimeRange RangeRule(DateTime date, out bool visible);
			readonly RangeRule rule;
			/// <summary>
			/// The scale is always enabled and shows headers, gives no display texts and ignores
			/// event handlers; its ranges come only from the rule.
			/// </summary>
			public Scale(RangeRule rule) {
				this.rule = rule;
			}
			public bool IsEnabled { get { return true; } }
			public bool ShowHeaders { get { return true; } }
			public event ValueChangedEventHandler<bool> IsEnabledChanged { add { } remove { } }
			public event ValueChangedEventHandler<bool> ShowHeadersChanged { add { } remove { } }
			public DateTimeRange GetTimeRange(DateTime date, out bool visible) {
				return rule(date, out visible);
			}
			public IEnumerable<string> GetDisplayTexts(DateTimeRange timeRange) {
				return Enumerable.Empty<string>();
			}
		}
		/// <summary>
		/// Wednesday 7 January 2026 at 9:07, which lies between quarter-hour marks.
		/// </summary>
		static readonly DateTime Wednesday = new DateTime(2026, 1, 7, 9, 7, 0);

		[Fact]
		public void CalendarScalesRoundToTheRangeThatHoldsTheDate() {
			bool visible;
			// Each range starts at the first moment of its period and ends at the first moment of
			// the next, so 30 November falls in the quarter from 1 October to 1 January.
			Assert.Equal(new DateTimeRange(new DateTime(2026, 1, 1), new DateTime(2027, 1, 1)), TimeScaleImplementor.Year_GetTimeRange(Wednesday, out visible));
			Assert.Equal(new DateTimeRange(new DateTime(2026, 10, 1), new DateTime(2027, 1, 1)), TimeScaleImplementor.Quarter_GetTimeRange(new DateTime(2026, 11, 30), out visible));
			Assert.Equal(new DateTimeRange(new DateTime(2026, 2, 1), new DateTime(2026, 3, 1)), TimeScaleImplementor.Month_GetTimeRange(new DateTime(2026, 2, 14), out visible));
			// Weeks begin on the given first day: Monday gives 5 to 12 January, and Sunday gives 4
			// to 11 January.
			Assert.Equal(new DateTimeRange(new DateTime(2026, 1, 5), new DateTime(2026, 1, 12)), TimeScaleImplementor.Week_GetTimeRange(Wednesday, out visible, DayOfWeek.Monday));
			Assert.Equal(new DateTimeRange(new DateTime(2026, 1, 4), new DateTime(2026, 1, 11)), TimeScaleImplementor.Week_GetTimeRange(Wednesday, out visible, DayOfWeek.Sunday));
			// The quarter formats yield a long text, Q4 2026, and a short one, Q4.
			Assert.Equal(new[] { "Q4 2026", "Q4" }, TimeScaleImplementor.Quarter_GetDisplayTexts(TimeScaleImplementor.Quarter_GetTimeRange(new DateTime(2026, 11, 30), out visible), FormatHelper.GetTimelineQuarterFormats("Q{0} {1:yyyy}")));
		}

		[Fact]
		public void FixedScaleFloorsCeilsAndStepsByItsSpan() {
			// With quarter-hour ranges, 9:07 floors to 9:00 and ceils to 9:15, while a time
			// already on a mark ceils to itself. The next range starts at 9:15 and the previous
			// one at 8:45.
			var quarterHour = new Scale((DateTime date, out bool visible) => TimeScaleImplementor.Fixed_GetTimeRange(date, out visible, TimeSpan.FromMinutes(15)));
			Assert.Equal(new DateTime(2026, 1, 7, 9, 0, 0), quarterHour.Floor(Wednesday));
			Assert.Equal(new DateTime(2026, 1, 7, 9, 15, 0), quarterHour.Ceil(Wednesday));
			Assert.Equal(new DateTime(2026, 1, 7, 9, 15, 0), quarterHour.Ceil(new DateTime(2026, 1, 7, 9, 15, 0)));
			Assert.Equal(new DateTime(2026, 1, 7, 9, 15, 0), quarterHour.GetNextTimeRange(Wednesday).Start);
			Assert.Equal(new DateTime(2026, 1, 7, 8, 45, 0), quarterHour.GetPrevTimeRange(Wednesday).Start);
			Assert.Equal(TimeSpan.FromMinutes(15), quarterHour.GetDuration());
		}

		[Fact]
		public void WorkDayScaleStepsOverDaysOffWork() {
			Func<DayOfWeek, bool> isWorkDay = day => day != DayOfWeek.Saturday && day != DayOfWeek.Sunday;
			// Saturday and Sunday are off, so Friday the 9th and Monday the 12th are neighbours.
			// Saturday noon floors to Friday and ceils to Monday.
			var workDays = new Scale((DateTime date, out bool visible) => TimeScaleImplementor.WorkDay_GetTimeRange(date, out visible, isWorkDay));
			var friday = new DateTime(2026, 1, 9, 10, 0, 0);
			var monday = new DateTime(2026, 1, 12, 10, 0, 0);
			Assert.Equal(new DateTime(2026, 1, 12), workDays.GetNextTimeRange(friday).Start);
			Assert.Equal(new DateTime(2026, 1, 9), workDays.GetPrevTimeRange(monday).Start);
			Assert.Equal(new DateTime(2026, 1, 9), workDays.Floor(new DateTime(2026, 1, 10, 12, 0, 0)));
			Assert.Equal(new DateTime(2026, 1, 12), workDays.Ceil(new DateTime(2026, 1, 10, 12, 0, 0)));
		}
	}
}
