using System.Collections;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Shows the resources in a tree list under their groups: the tree is made from the items and
	/// the groups, by the fields that name a node's group, check box and caption, and follows
	/// them while attached. The top nodes are those whose parent is the view's RootValue; all
	/// nodes are expanded when AutoExpandAllNodes is set.
	/// </summary>
	public class GroupedTreeBehavior : Behavior<TreeListView> {
		readonly TreeManager manager = new TreeManager();
		public bool AutoExpandAllNodes { get; set; }
		public IEnumerable GroupsSource { get; set; }
		public string GroupKeyFieldName { get; set; }
		public string GroupParentFieldName { get; set; }
		public string GroupCheckBoxFieldName { get; set; }
		public string GroupCaptionFieldName { get; set; }
		public IEnumerable ItemsSource { get; set; }
		public string ItemGroupFieldName { get; set; }
		public string ItemCheckBoxFieldName { get; set; }
		public string ItemCaptionFieldName { get; set; }
		internal TreeManager TreeManager { get { return manager; } }
		protected override void OnAttached() {
			base.OnAttached();
			manager.Bind(ItemsSource, GroupsSource, AssociatedObject.RootValue, ItemGroupFieldName, ItemCheckBoxFieldName, ItemCaptionFieldName,
				GroupKeyFieldName, GroupParentFieldName, GroupCheckBoxFieldName, GroupCaptionFieldName);
			AssociatedObject.AutoExpandAllNodes = AutoExpandAllNodes;
			AssociatedObject.ItemsSource = manager.Root.Nodes;
		}
		protected override void OnDetaching() {
			AssociatedObject.ItemsSource = null;
			manager.UnBind();
			base.OnDetaching();
		}
	}
}
