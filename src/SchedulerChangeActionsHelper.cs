namespace DevExpress.Xpf.Scheduling {
	using DevExpress.Xpf.Scheduling.Internal;

	/// <summary>
	/// Tests of the change and update flags.
	/// </summary>
	static class SchedulerChangeActionsHelper {
		/// <summary>
		/// Whether actions hold any of the bits of value.
		/// </summary>
		public static bool Contains(this SchedulerChangeActions actions, SchedulerChangeActions value) {
			return (actions & value) != 0;
		}
		public static bool Contains(this UpdateActions actions, UpdateActions value) {
			return (actions & value) != 0;
		}
	}
}
