/*
 * Exercises an appointment item's own rules. It covers how the empty resource id is filtered and
 * how a pattern reference fills the series id and index. It also covers how reminders are written
 * to XML in the appointment time zone and read back, how a pattern gets and keeps its recurrence
 * rule, and how the edit interval keeps its length, snaps to whole days and reports errors.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Native;
using Xunit;

namespace Scheduling.Tests {
	public class AppointmentItemTests {
		[Fact]
		public void EmptyResourceIdMeansNoResource() {
			var item = new AppointmentItem();
			Assert.True(item.HasEmptyResource());
			Assert.Same(ResourceItemEmpty.Id, item.ResourceId);
			// The empty id is dropped from the list while the other ids keep their order, and
			// ResourceId then reports the first one left, 2.
			item.SetResourceIds(new object[] { 2, ResourceItemEmpty.Id, "B" });
			Assert.Equal(new object[] { 2, "B" }, item.ResourceIds);
			Assert.Equal(2, item.ResourceId);
			// Assigning the empty id through ResourceId clears the list rather than storing the
			// empty id.
			item.ResourceId = ResourceItemEmpty.Id;
			Assert.Empty(item.ResourceIds);
			Assert.True(item.HasEmptyResource());
		}

		[Fact]
		public void APatternReferenceMakesTheItemAnOccurrenceOfItsSeries() {
			var item = new AppointmentItem();
			var id = Guid.NewGuid();
			// The reference supplies only the series id and the index 4; no rule object comes with
			// it, so RecurrenceInfo stays null.
			item.SetRecurrenceInfoCore(new PatternReference(id, 4));
			Assert.Equal(id, item.RecurrenceInfoId);
			Assert.Equal(4, item.RecurrenceIndex);
			Assert.Null(item.RecurrenceInfo);
		}

		[Fact]
		public void RemindersSurviveTheirXmlRoundTripInTheAppointmentsTimeZone() {
			var plusTwo = TimeZoneInfo.CreateCustomTimeZone("PlusTwo", TimeSpan.FromHours(2), "PlusTwo", "PlusTwo");
			var engine = new TimeZoneEngine(TimeZoneInfo.Utc) { DefaultAppointmentTimeZone = plusTwo };
			var reminders = new List<ReminderItem> {
				new ReminderItem(TimeSpan.FromMinutes(30)) { AlertTime = new DateTime(2026, 2, 2, 8, 30, 0) },
				new ReminderItem(TimeSpan.FromMinutes(15))
			};
			// The engine works in UTC but appointments default to UTC+2, so the 8:30 alert is
			// written as 10:30 and turned back into 8:30 on load. A reminder without an alert time
			// comes back as DateTime.MinValue.
			string xml = ReminderXmlHelper.ToXml(reminders, engine, null);
			Assert.Contains("2026-02-02T10:30:00", xml);

			IList<ReminderItem> copy = ReminderXmlHelper.LoadFromXml(xml, engine, null);
			Assert.Equal(2, copy.Count);
			Assert.Equal(TimeSpan.FromMinutes(30), copy[0].TimeBeforeStart);
			Assert.Equal(new DateTime(2026, 2, 2, 8, 30, 0), copy[0].AlertTime);
			Assert.Equal(TimeSpan.FromMinutes(15), copy[1].TimeBeforeStart);
			Assert.Equal(DateTime.MinValue, copy[1].AlertTime);
		}

		[Fact]
		public void APatternAlwaysHasARuleAndAnEditedRuleKeepsTheSeriesId() {
			var item = new AppointmentItem { Start = new DateTime(2026, 3, 2, 9, 0, 0), End = new DateTime(2026, 3, 2, 10, 0, 0) };
			Assert.Null(item.RecurrenceInfo);
			// Turning the item into a pattern creates a daily rule from its 9:00 start and its
			// one-hour length.
			item.Type = AppointmentType.Pattern;
			IRecurrenceInfo rule = item.RecurrenceInfo;
			Assert.Equal(RecurrenceType.Daily, rule.Type);
			Assert.Equal(item.Start, rule.Start);
			Assert.Equal(TimeSpan.FromHours(1), rule.Duration);
			object seriesId = item.RecurrenceInfoId;

			var edited = new RecurrenceInfo(item.Start) { Type = RecurrenceType.Weekly, WeekDays = WeekDays.Monday | WeekDays.Friday, Range = RecurrenceRange.OccurrenceCount, OccurrenceCount = 6 };
			// The edited rule is copied into the existing rule object, so the same instance and
			// the same series id stay in place.
			item.AssignRecurrenceInfo(edited);
			Assert.Same(rule, item.RecurrenceInfo);
			Assert.Equal(seriesId, item.RecurrenceInfoId);
			Assert.Equal(RecurrenceType.Weekly, rule.Type);
			Assert.Equal(WeekDays.Monday | WeekDays.Friday, rule.WeekDays);
			Assert.Equal(6, rule.OccurrenceCount);
		}

		[Fact]
		public void TheEditedIntervalKeepsItsLengthCoversWholeDaysAndTellsAnEndBeforeItsStart() {
			var interval = new AppointmentEditTimeInterval(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 30, 0), false, new TimeZoneEngine(TimeZoneInfo.Utc));
			// Moving the start keeps the 90-minute length, so the end moves to 15:30; setting
			// AllDay then widens the interval to the whole of 3 March.
			interval.Start = new DateTime(2026, 3, 3, 14, 0, 0);
			Assert.Equal(new DateTime(2026, 3, 3, 15, 30, 0), interval.End);
			Assert.Equal(string.Empty, interval.Error);

			interval.AllDay = true;
			Assert.Equal(new DateTime(2026, 3, 3), interval.Start);
			Assert.Equal(new DateTime(2026, 3, 4), interval.End);

			interval.End = new DateTime(2026, 3, 1);
			Assert.False(string.IsNullOrEmpty(interval.Error));
			Assert.False(interval.IsDefaultTimeZone());
			interval.SetDefaultTimeZone();
			Assert.True(interval.IsDefaultTimeZone());
		}
	}
}
