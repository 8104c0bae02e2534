using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using Xunit;

namespace Scheduling.Tests {
	public class MoreButtonsTests {
		/// <summary>
		/// A view that becomes active, moves to other dates or gets other appointments works out
		/// its more-buttons anew.
		/// </summary>
		[Fact]
		public void ChangesOfViewDatesAndAppointmentsUpdateTheMoreButtons() {
			Assert.True(SchedulerChangeActions.ActiveViewChanged.Contains(SchedulerChangeActions.UpdateMoreButtons));
			Assert.True(SchedulerChangeActions.VisibleIntervalsChanged.Contains(SchedulerChangeActions.UpdateMoreButtons));
			Assert.True(SchedulerChangeActions.StorageAppointmentsChanged.Contains(SchedulerChangeActions.UpdateMoreButtons));
		}
	}
}
