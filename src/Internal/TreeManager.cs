
/*
 * TreeManager records the field names that tell it where ids, parent ids, check states and
 * captions sit on bound group and item objects, then hands the two sources and the root value to
 * the base class. Bind stores all seven names before BindCore runs, so the factory overrides can
 * read them. UnBind passes nulls to BindCore and keeps the names.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	public class TreeManager : TreeManagerBase {
		public string GroupIdFieldName { get; private set; }
		public string GroupParentIdFieldName { get; private set; }
		public string GroupCheckBoxFieldName { get; private set; }
		public string GroupCaptionFieldName { get; private set; }
		public string ItemGroupIdFieldName { get; private set; }
		public string ItemCheckBoxFieldName { get; private set; }
		public string ItemCaptionFieldName { get; private set; }
		public TreeManager() {
		}
		public void Bind(object itemsSource, object groupsSource, object rootValue,
			string itemGroupIdFieldName, string itemCheckBoxFieldName, string itemCaptionFieldName,
			string groupIdFieldName, string groupParentIdFieldName, string groupCheckBoxFieldName, string groupCaptionFieldName) {
			this.GroupIdFieldName = groupIdFieldName;
			this.GroupParentIdFieldName = groupParentIdFieldName;
			this.GroupCheckBoxFieldName = groupCheckBoxFieldName;
			this.GroupCaptionFieldName = groupCaptionFieldName;
			this.ItemGroupIdFieldName = itemGroupIdFieldName;
			this.ItemCheckBoxFieldName = itemCheckBoxFieldName;
			this.ItemCaptionFieldName = itemCaptionFieldName;
			BindCore(itemsSource, groupsSource, rootValue);
		}
		public void UnBind() {
			BindCore(null, null, null);
		}
		/// <summary>
		/// A group with a data object is read through the group field names; without one, only a
		/// bare group for the given id is made.
		/// </summary>
		public override ITreeGroup CreateTreeGroup(object group, object id) {
			if(group != null) {
				return TreeGroup.CreateBound(group, GroupIdFieldName, GroupParentIdFieldName, GroupCheckBoxFieldName, GroupCaptionFieldName);
			}
			return TreeGroup.CreateStandalone(id);
		}
		/// <summary>
		/// Every item is read through the item field names stored by the last Bind.
		/// </summary>
		public override ITreeItem CreateTreeItem(object item) {
			return TreeItem.CreateBound(item, ItemGroupIdFieldName, ItemCheckBoxFieldName, ItemCaptionFieldName);
		}
	}
}
