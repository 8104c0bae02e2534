using System;
using System.Collections.Generic;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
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
			item.SetResourceIds(new object[] { 2, ResourceItemEmpty.Id, "B" });
			Assert.Equal(new object[] { 2, "B" }, item.ResourceIds);
			Assert.Equal(2, item.ResourceId);
			item.ResourceId = ResourceItemEmpty.Id;
			Assert.Empty(item.ResourceIds);
			Assert.True(item.HasEmptyResource());
		}

		[Fact]
		public void APatternReferenceMakesTheItemAnOccurrenceOfItsSeries() {
			var item = new AppointmentItem();
			var id = Guid.NewGuid();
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
			string xml = ReminderXmlHelper.ToXml(reminders, engine, null);
			Assert.Contains("2026-02-02T10:30:00", xml);

			IList<ReminderItem> copy = ReminderXmlHelper.LoadFromXml(xml, engine, null);
			Assert.Equal(2, copy.Count);
			Assert.Equal(TimeSpan.FromMinutes(30), copy[0].TimeBeforeStart);
			Assert.Equal(new DateTime(2026, 2, 2, 8, 30, 0), copy[0].AlertTime);
			Assert.Equal(TimeSpan.FromMinutes(15), copy[1].TimeBeforeStart);
			Assert.Equal(DateTime.MinValue, copy[1].AlertTime);
		}
	}
}
