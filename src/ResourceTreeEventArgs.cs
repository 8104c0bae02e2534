using System.Windows;

namespace DevExpress.Xpf.Scheduling {
	public delegate void CreateResourceSourceObjectEventHandler(object sender, CreateResourceSourceObjectEventArgs e);
	public delegate void CreateGroupSourceObjectEventHandler(object sender, CreateGroupSourceObjectEventArgs e);
	public delegate void ResourceItemEventHandler(object sender, ResourceItemEventArgs e);
	public delegate void ResourceTreeRowContextMenuShowingEventHandler(object sender, ResourceTreeRowContextMenuShowingEventArgs e);
	/// <summary>
	/// Asks for the source object of a resource that the tree adds; a handler puts it in
	/// Instance.
	/// </summary>
	public class CreateResourceSourceObjectEventArgs : RoutedEventArgs {
		public CreateResourceSourceObjectEventArgs() : base(ResourceTreeControl.CreateResourceSourceObjectEvent) {
		}
		public object Instance { get; set; }
	}
	/// <summary>
	/// Asks for the source object of a group that the tree adds; a handler puts it in Instance.
	/// </summary>
	public class CreateGroupSourceObjectEventArgs : RoutedEventArgs {
		public CreateGroupSourceObjectEventArgs() : base(ResourceTreeControl.CreateGroupSourceObjectEvent) {
		}
		public object Instance { get; set; }
	}
	/// <summary>
	/// A resource that the tree added, for a handler to fill in.
	/// </summary>
	public class ResourceItemEventArgs : RoutedEventArgs {
		public ResourceItemEventArgs(ResourceItem resource) : base(ResourceTreeControl.InitNewResourceEvent) {
			Resource = resource;
		}
		public ResourceItem Resource { get; private set; }
	}
}
