/*
 * Checks when reminders fall due for single appointments and for series, and that a pattern's rule
 * follows its start. It also checks that custom fields of a new item survive only its first
 * binding, and how an edit interval picks the default time zone.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Native;
using Xunit;

namespace Scheduling.Tests {
	public class ReminderAndSeriesTests {
		static readonly DateTime Monday = new DateTime(2026, 1, 5, 9, 0, 0);
		static PatternController CreateController() {
			return new PatternController((pattern, index, start) => pattern.CreateOccurrence(index, start), occurrence => occurrence.AssignRecurrenceInfoFromPattern(null));
		}
		/// <summary>
		/// A daily pattern from Monday 5 January 2026, 9:00 to 10:00, ending after the given number
		/// of occurrences.
		/// </summary>
		static AppointmentItem CreateDailyPattern(int count) {
			var pattern = new AppointmentItem { Type = AppointmentType.Pattern, Start = Monday, End = Monday.AddHours(1) };
			pattern.RecurrenceInfo = new RecurrenceInfo(Monday) { Type = RecurrenceType.Daily, Periodicity = 1, Range = RecurrenceRange.OccurrenceCount, OccurrenceCount = count };
			return pattern;
		}

		[Fact]
		public void AReminderIsDueAtItsStartLessItsLeadTimeOrWhenASnoozeSetIt() {
			var appointment = new AppointmentItem { Start = Monday, End = Monday.AddHours(1) };
			var reminder = new ReminderItem(TimeSpan.FromMinutes(15));
			PatternController patterns = CreateController();
			// With a 15-minute lead the alert is at 8:45, and it follows the start when the start
			// moves two hours later.
			Assert.Equal(Monday.AddMinutes(-15), appointment.GetAlertTime(reminder, patterns));
			appointment.Start = Monday.AddHours(2);
			Assert.Equal(Monday.AddHours(2).AddMinutes(-15), appointment.GetAlertTime(reminder, patterns));

			// A set alert time, as a snooze leaves, takes the place of start minus lead. Changing
			// the lead time drops it again, giving 11:00 minus 30 minutes, which is 10:30.
			reminder.AlertTime = Monday.AddHours(3);
			Assert.Equal(Monday.AddHours(3), appointment.GetAlertTime(reminder, patterns));
			reminder.TimeBeforeStart = TimeSpan.FromMinutes(30);
			Assert.Equal(Monday.AddHours(1.5), appointment.GetAlertTime(reminder, patterns));
		}

		[Fact]
		public void ASeriesReminderIsDueBeforeEachOccurrenceToCome() {
			AppointmentItem pattern = CreateDailyPattern(5);
			var reminder = new ReminderItem(TimeSpan.FromMinutes(15));
			PatternController patterns = CreateController();
			patterns.Add(pattern.RecurrenceInfoId, pattern);
			var deleted = new AppointmentItem { Type = AppointmentType.DeletedOccurrence };
			deleted.SetRecurrenceInfoCore(new PatternReference(pattern.RecurrenceInfoId, 3));
			patterns.AddException(pattern.RecurrenceInfoId, 3, deleted);

			Assert.Equal(Monday.AddMinutes(-15), pattern.GetAlertTime(reminder, patterns));
			// Five days from the 5th with the 8th deleted. After the 6th's occurrence ends, the
			// next alert is 15 minutes before the 7th, and after the 7th the deleted 8th is
			// skipped for the 9th. After the 9th no occurrence is left and MaxValue comes back.
			Assert.Equal(Monday.AddDays(2).AddMinutes(-15), pattern.GetOccurrenceAlertTime(reminder, patterns, Monday.AddDays(1).AddHours(1)));
			Assert.Equal(Monday.AddDays(4).AddMinutes(-15), pattern.GetOccurrenceAlertTime(reminder, patterns, Monday.AddDays(2).AddHours(1)));
			Assert.Equal(DateTime.MaxValue, pattern.GetOccurrenceAlertTime(reminder, patterns, Monday.AddDays(4).AddHours(1)));
		}

		[Fact]
		public void ASeriesMovesWithItsPatternsStart() {
			AppointmentItem pattern = CreateDailyPattern(3);
			// Moving the pattern to Tuesday 11:00 moves its rule's start too, so the three
			// occurrences fall on the 6th, 7th and 8th at 11:00.
			pattern.Start = Monday.AddDays(1).AddHours(2);
			pattern.End = pattern.Start.AddHours(1);
			Assert.Equal(pattern.Start, pattern.RecurrenceInfo.Start);

			PatternController patterns = CreateController();
			patterns.Add(pattern.RecurrenceInfoId, pattern);
			DateTimeRange january = new DateTimeRange(new DateTime(2026, 1, 1), new DateTime(2026, 2, 1));
			Assert.Equal(new[] { 6, 7, 8 }.Select(d => new DateTime(2026, 1, d, 11, 0, 0)), patterns.GetAppointments(pattern.RecurrenceInfoId, january).Select(x => x.Start).OrderBy(x => x));
		}

		[Fact]
		public void ANewItemKeepsItsCustomFieldsForItsFirstSourceObjectOnly() {
			var item = new AppointmentItem();
			item.CustomFields["Note"] = "Bring slides";
			// The first binding keeps the field set on the unbound item, and binding a second
			// source object leaves no fields at all.
			item.Bind(new object(), null);
			Assert.Equal("Bring slides", item.CustomFields["Note"]);
			item.Bind(new object(), null);
			Assert.Empty(item.CustomFields.Properties);
		}

		[Fact]
		public void AnAppointmentKeepsItsOwnTimeZoneWhenTheDefaultIsAskedFor() {
			var plusTwo = TimeZoneInfo.CreateCustomTimeZone("PlusTwo", TimeSpan.FromHours(2), "PlusTwo", "PlusTwo");
			var engine = new TimeZoneEngine(TimeZoneInfo.Utc);
			var interval = new AppointmentEditTimeInterval(Monday, Monday.AddHours(1), false, engine) { TimeZone = plusTwo };
			// A zone already set is kept; only when none is set does the interval take the
			// engine's UTC zone.
			interval.SetDefaultTimeZone();
			Assert.Same(plusTwo, interval.TimeZone);
			interval.TimeZone = null;
			interval.SetDefaultTimeZone();
			Assert.Same(TimeZoneInfo.Utc, interval.TimeZone);
		}
	}
}
