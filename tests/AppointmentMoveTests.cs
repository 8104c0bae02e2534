/*
 * Checks that moving an appointment's start drags its end along, and that copying data which sets
 * both start and end still leaves both values as given.
 */
using System;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using Xunit;

namespace Scheduling.Tests {
	public class AppointmentMoveTests {
		[Fact]
		public void ANewStartKeepsTheLengthAndTheEndHasMovedWhenTheStartIsTold() {
			var item = new AppointmentItem { Start = new DateTime(2026, 3, 2, 9, 0, 0), End = new DateTime(2026, 3, 2, 10, 30, 0) };
			TimeSpan durationWhenTold = TimeSpan.Zero;
			// The handler reads Duration while Start is being announced; getting 90 minutes shows
			// that End has already moved by then.
			item.PropertyChanged += (s, e) => {
				if(e.PropertyName == "Start")
					durationWhenTold = item.Duration;
			};
			item.Start = new DateTime(2026, 3, 5, 14, 0, 0);
			Assert.Equal(new DateTime(2026, 3, 5, 15, 30, 0), item.End);
			Assert.Equal(TimeSpan.FromMinutes(90), durationWhenTold);
		}

		[Fact]
		public void ACallerThatSetsStartAndEndGetsBoth() {
			var target = new AppointmentItem { Start = new DateTime(2026, 3, 2, 9, 0, 0), End = new DateTime(2026, 3, 2, 10, 0, 0) };
			var data = new AppointmentItemData { Start = new DateTime(2026, 3, 1, 8, 0, 0), End = new DateTime(2026, 3, 1, 12, 0, 0) };
			// Setting Start alone shifts End, yet after the copy End must still be the data's
			// 12:00 and not a shifted value.
			SerializableItemDataHelper.CopyPropertiesWithoutType(data, target);
			Assert.Equal(data.Start, target.Start);
			Assert.Equal(data.End, target.End);
		}
	}
}
