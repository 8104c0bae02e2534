/*
 * Checks which context menus a locker blocks. With no allow list it blocks none, and once an allow
 * list is set it blocks all the others. After Lock it blocks every menu, and after Unlock it
 * blocks none, which also drops the allow list.
 */
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using Xunit;

namespace Scheduling.Tests {
	public class ContextMenuLockerTests {
		[Fact]
		public void LockBlocksEveryMenuAndUnlockClearsTheAllowList() {
			var locker = new ContextMenuLocker();
			Assert.False(locker.CheckLockMenu(ContextMenuType.CellContextMenu));
			locker.AllowedContextMenuTypes = new[] { ContextMenuType.AppointmentContextMenu };
			Assert.True(locker.CheckLockMenu(ContextMenuType.CellContextMenu));
			Assert.False(locker.CheckLockMenu(ContextMenuType.AppointmentContextMenu));
			locker.Lock();
			Assert.True(locker.CheckLockMenu(ContextMenuType.AppointmentContextMenu));
			locker.Unlock();
			Assert.False(locker.CheckLockMenu(ContextMenuType.CellContextMenu));
		}
	}
}
