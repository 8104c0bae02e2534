/*
 * Checks DaysHelper.IsWorkTime against a Saturday: a zero work-hours range gives no work time,
 * while 8:00–17:00 makes the whole day work time.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using Xunit;

namespace Scheduling.Tests {
	/// <summary>
	/// What the views' cells show: work time.
	/// </summary>
	public class ViewsOnScreenTests {
		[Fact]
		public void ADayOffHasNoWorkTimeWhileAWorkDayHasItsHours() {
			DateTime saturday = new DateTime(2026, 12, 19);
			TimeInterval day = new TimeInterval(saturday, saturday.AddDays(1));
			Assert.False(DaysHelper.IsWorkTime(new[] { TimeSpanRange.Zero }, day));
			Assert.False(DaysHelper.IsWorkTime(new[] { TimeSpanRange.Zero }, new TimeInterval(saturday, saturday.AddMinutes(30))));
			TimeSpanRange hours = new TimeSpanRange(TimeSpan.FromHours(8), TimeSpan.FromHours(17));
			Assert.True(DaysHelper.IsWorkTime(new[] { hours }, day));
			// The slot 17:00–17:30 starts where the work range ends, so it counts as outside work
			// time.
			Assert.False(DaysHelper.IsWorkTime(new[] { hours }, new TimeInterval(saturday.AddHours(17), saturday.AddHours(17.5))));
		}
	}
}
