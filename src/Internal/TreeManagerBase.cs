using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// A tree of groups and items made from two lists: a group sits under the group that its
	/// ParentId names, an item under the group that its GroupId names, and the nodes whose parent
	/// is the root value sit under Root. A parent that no group of the list stands for is made
	/// from its id. The tree follows the lists and the ids as they change.
	/// </summary>
	public abstract class TreeManagerBase {
		readonly List<ITreeGroup> groups = new List<ITreeGroup>();
		readonly List<ITreeItem> items = new List<ITreeItem>();
		IEnumerable itemsSource, groupsSource;
		object rootValue;
		protected TreeManagerBase() {
			Root = TreeGroup.CreateStandalone(null);
		}
		public ITreeGroup Root { get; private set; }
		public abstract ITreeGroup CreateTreeGroup(object group, object id);
		public abstract ITreeItem CreateTreeItem(object item);
		protected void BindCore(object itemsSource, object groupsSource, object rootValue) {
			Subscribe(this.itemsSource, false, OnItemsSourceChanged);
			Subscribe(this.groupsSource, false, OnGroupsSourceChanged);
			this.itemsSource = itemsSource as IEnumerable;
			this.groupsSource = groupsSource as IEnumerable;
			this.rootValue = rootValue;
			Subscribe(this.itemsSource, true, OnItemsSourceChanged);
			Subscribe(this.groupsSource, true, OnGroupsSourceChanged);
			Rebuild();
		}
		static void Subscribe(IEnumerable source, bool subscribe, NotifyCollectionChangedEventHandler handler) {
			INotifyCollectionChanged notify = source as INotifyCollectionChanged;
			if(notify == null)
				return;
			if(subscribe)
				notify.CollectionChanged += handler;
			else
				notify.CollectionChanged -= handler;
		}
		void OnItemsSourceChanged(object sender, NotifyCollectionChangedEventArgs e) {
			Rebuild();
		}
		void OnGroupsSourceChanged(object sender, NotifyCollectionChangedEventArgs e) {
			Rebuild();
		}
		void OnNodeIdChanged(object sender, ValueChangedEventArgs<object> e) {
			Rebuild();
		}
		/// <summary>
		/// Makes the tree anew from the lists.
		/// </summary>
		void Rebuild() {
			foreach(ITreeGroup group in groups) {
				group.IdChanged -= OnNodeIdChanged;
				group.ParentIdChanged -= OnNodeIdChanged;
			}
			foreach(ITreeItem item in items)
				item.GroupIdChanged -= OnNodeIdChanged;
			groups.Clear();
			items.Clear();
			Root.Nodes.Clear();
			var groupsById = new Dictionary<object, ITreeGroup>();
			if(groupsSource != null) {
				foreach(object source in groupsSource) {
					ITreeGroup group = CreateTreeGroup(source, null);
					if(group.Id != null && !groupsById.ContainsKey(group.Id))
						groupsById.Add(group.Id, group);
					groups.Add(group);
				}
			}
			foreach(ITreeGroup group in groups.ToList())
				Parent(group.ParentId, groupsById).Nodes.Add(group);
			if(itemsSource != null) {
				foreach(object source in itemsSource) {
					ITreeItem item = CreateTreeItem(source);
					items.Add(item);
					Parent(item.GroupId, groupsById).Nodes.Add(item);
				}
			}
			foreach(ITreeGroup group in groups) {
				group.IdChanged += OnNodeIdChanged;
				group.ParentIdChanged += OnNodeIdChanged;
			}
			foreach(ITreeItem item in items)
				item.GroupIdChanged += OnNodeIdChanged;
			Index(Root);
		}
		/// <summary>
		/// The group that a parent id names: the root for the root value, a standalone group made
		/// under the root for an id that no group has.
		/// </summary>
		ITreeGroup Parent(object id, Dictionary<object, ITreeGroup> groupsById) {
			if(id == null || Equals(id, rootValue))
				return Root;
			ITreeGroup result;
			if(!groupsById.TryGetValue(id, out result)) {
				result = CreateTreeGroup(null, id);
				groupsById.Add(id, result);
				groups.Add(result);
				Root.Nodes.Add(result);
			}
			return result;
		}
		static void Index(ITreeGroup group) {
			for(int i = 0; i < group.Nodes.Count; i++) {
				group.Nodes[i].Index = i;
				ITreeGroup child = group.Nodes[i] as ITreeGroup;
				if(child != null)
					Index(child);
			}
		}
	}
	/// <summary>
	/// A node of the tree that reads its fields from a source object, and tells the change of
	/// one of them, to the tree and to what shows the node.
	/// </summary>
	public abstract class TreeNode : ITreeNode, INotifyPropertyChanged {
		readonly PropertyDescriptorCollection properties;
		protected TreeNode(object sourceObject) {
			SourceObject = sourceObject;
			properties = sourceObject == null ? null : TypeDescriptor.GetProperties(sourceObject);
			INotifyPropertyChanged notify = sourceObject as INotifyPropertyChanged;
			if(notify != null)
				notify.PropertyChanged += (s, e) => OnSourcePropertyChanged(e.PropertyName);
		}
		public object SourceObject { get; private set; }
		public int Index { get; set; }
		/// <summary>
		/// The value of the source's field; null for no field.
		/// </summary>
		protected object GetField(string fieldName) {
			PropertyDescriptor property = properties == null || string.IsNullOrEmpty(fieldName) ? null : properties.Find(fieldName, false);
			return property == null ? null : property.GetValue(SourceObject);
		}
		/// <summary>
		/// Writes the value to the source's field, when it has one that is not read-only.
		/// </summary>
		protected void SetField(string fieldName, object value) {
			PropertyDescriptor property = properties == null || string.IsNullOrEmpty(fieldName) ? null : properties.Find(fieldName, false);
			if(property != null && !property.IsReadOnly)
				property.SetValue(SourceObject, value);
		}
		protected abstract void OnSourcePropertyChanged(string propertyName);
		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		protected static void SetValue(ref object field, object value, ValueChangedEventHandler<object> changed, object sender) {
			if(Equals(field, value))
				return;
			object oldValue = field;
			field = value;
			changed?.Invoke(sender, new ValueChangedEventArgs<object>(oldValue, value));
		}
	}
	/// <summary>
	/// A group of the tree: of a source object's fields, or made from an id alone.
	/// </summary>
	public class TreeGroup : TreeNode, ITreeGroup {
		readonly string idFieldName, parentIdFieldName, checkBoxFieldName, captionFieldName;
		readonly ObservableCollection<ITreeNode> nodes = new ObservableCollection<ITreeNode>();
		object id, parentId;
		TreeGroup(object group, object id, string idFieldName, string parentIdFieldName, string checkBoxFieldName, string captionFieldName)
			: base(group) {
			this.idFieldName = idFieldName;
			this.parentIdFieldName = parentIdFieldName;
			this.checkBoxFieldName = checkBoxFieldName;
			this.captionFieldName = captionFieldName;
			this.id = group == null ? id : GetField(idFieldName);
			this.parentId = GetField(parentIdFieldName);
			nodes.CollectionChanged += (s, e) => NodesCollectionChanged?.Invoke(this, e);
		}
		public static TreeGroup CreateBound(object group, string idFieldName, string parentIdFieldName, string checkBoxFieldName, string captionFieldName) {
			return new TreeGroup(group, null, idFieldName, parentIdFieldName, checkBoxFieldName, captionFieldName);
		}
		public static TreeGroup CreateStandalone(object id) {
			return new TreeGroup(null, id, null, null, null, null);
		}
		public object Id { get { return id; } set { SetValue(ref id, value, IdChanged, this); } }
		public object ParentId { get { return parentId; } set { SetValue(ref parentId, value, ParentIdChanged, this); } }
		public object IsChecked { get { return GetField(checkBoxFieldName); } }
		/// <summary>
		/// The caption of the group: its field, or the id of a group made from an id.
		/// </summary>
		public object Caption {
			get { return SourceObject == null ? id : GetField(captionFieldName); }
			set { SetField(captionFieldName, value); }
		}
		public IList<ITreeNode> Nodes { get { return nodes; } }
		public event ValueChangedEventHandler<object> IdChanged;
		public event ValueChangedEventHandler<object> ParentIdChanged;
		public event NotifyCollectionChangedEventHandler NodesCollectionChanged;
		protected override void OnSourcePropertyChanged(string propertyName) {
			if(propertyName == idFieldName)
				Id = GetField(idFieldName);
			else if(propertyName == parentIdFieldName)
				ParentId = GetField(parentIdFieldName);
		}
	}
	/// <summary>
	/// An item of the tree, of a source object's fields.
	/// </summary>
	public class TreeItem : TreeNode, ITreeItem {
		readonly string groupIdFieldName, checkBoxFieldName, captionFieldName;
		object groupId;
		TreeItem(object item, string groupIdFieldName, string checkBoxFieldName, string captionFieldName)
			: base(item) {
			this.groupIdFieldName = groupIdFieldName;
			this.checkBoxFieldName = checkBoxFieldName;
			this.captionFieldName = captionFieldName;
			groupId = GetField(groupIdFieldName);
		}
		public static TreeItem CreateBound(object item, string groupIdFieldName, string checkBoxFieldName, string captionFieldName) {
			return new TreeItem(item, groupIdFieldName, checkBoxFieldName, captionFieldName);
		}
		public object GroupId { get { return groupId; } set { SetValue(ref groupId, value, GroupIdChanged, this); } }
		/// <summary>
		/// The item's check box: its field, written back when the box is checked or cleared.
		/// </summary>
		public object IsChecked {
			get { return GetField(checkBoxFieldName); }
			set { SetField(checkBoxFieldName, value); }
		}
		public object Caption {
			get { return GetField(captionFieldName); }
			set { SetField(captionFieldName, value); }
		}
		public event ValueChangedEventHandler<object> GroupIdChanged;
		protected override void OnSourcePropertyChanged(string propertyName) {
			if(propertyName == groupIdFieldName)
				GroupId = GetField(groupIdFieldName);
			else if(propertyName == checkBoxFieldName)
				RaisePropertyChanged("IsChecked");
		}
	}
}
