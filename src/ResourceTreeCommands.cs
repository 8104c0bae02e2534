using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The commands of a resource tree, for its menus.
	/// </summary>
	public class ResourceTreeCommands : SchedulerFreezableComponent {
	}
}
