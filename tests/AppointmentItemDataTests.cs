/*
 * Checks that an appointment's data object keeps its fields, its resource, custom-field and
 * reminder lists and its recurrence data through the ISerializable path. A helper writes the
 * object into a SerializationInfo and rebuilds it by reflection, with no formatter or stream
 * involved.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using DevExpress.Xpf.Scheduling;
using DevExpress.XtraScheduler;
using Xunit;

namespace Scheduling.Tests {
	public class AppointmentItemDataTests {
		/// <summary>
		/// Runs both halves of ISerializable directly: GetObjectData fills the info, then the
		/// non-public (SerializationInfo, StreamingContext) constructor builds the copy from it. T
		/// must declare that constructor, because GetConstructor returns null when it is absent.
		/// </summary>
		static T RoundTrip<T>(T data) where T : ISerializable {
			var info = new SerializationInfo(typeof(T), new FormatterConverter());
			var context = new StreamingContext(StreamingContextStates.All);
			data.GetObjectData(info, context);
			ConstructorInfo constructor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
			return (T)constructor.Invoke(new object[] { info, context });
		}

		[Fact]
		public void AppointmentDataSurvivesSerializationWithItsRecurrence() {
			var data = new AppointmentItemData {
				Id = 5, Type = AppointmentType.Pattern, Start = new DateTime(2026, 4, 1, 8, 0, 0), End = new DateTime(2026, 4, 1, 9, 0, 0),
				Subject = "Sync", LabelId = 2, RecurrenceData = new RecurrenceInfoData { Type = RecurrenceType.Monthly, DayNumber = 1, Periodicity = 1, Range = RecurrenceRange.NoEndDate }
			};
			data.ResourceIds.Add(3);
			data.CustomFields["Room"] = "B12";
			data.Reminders.Add(TimeSpan.FromMinutes(10));

			AppointmentItemData copy = RoundTrip(data);
			Assert.Equal(5, copy.Id);
			Assert.Equal(AppointmentType.Pattern, copy.Type);
			Assert.Equal(data.Start, copy.Start);
			Assert.Equal("Sync", copy.Subject);
			Assert.Equal(new object[] { 3 }, copy.ResourceIds);
			Assert.Equal("B12", copy.CustomFields["Room"]);
			Assert.Equal(new[] { TimeSpan.FromMinutes(10) }, copy.Reminders);
			Assert.Equal(RecurrenceType.Monthly, copy.RecurrenceData.Type);
			Assert.Equal(1, copy.RecurrenceData.DayNumber);
		}
	}
}
