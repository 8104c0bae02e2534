/*
 * Checks how a tree manager builds a resource tree from a resource list and a group list. Groups
 * nest by parent id and resources sit in their group. The tree follows changes of both lists and
 * of a resource's group.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Scheduling.Internal;
using Xunit;

namespace Scheduling.Tests {
	public class TreeManagerTests {
		public class Group {
			public string Id { get; set; }
			public string ParentId { get; set; }
			public string Name { get; set; }
		}
		public class Resource : INotifyPropertyChanged {
			string groupId;
			public string Name { get; set; }
			public string GroupId {
				get { return groupId; }
				set { groupId = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GroupId")); }
			}
			public event PropertyChangedEventHandler PropertyChanged;
		}
		static TreeManager Bind(ObservableCollection<Resource> resources, ObservableCollection<Group> groups) {
			var manager = new TreeManager();
			manager.Bind(resources, groups, null, "GroupId", null, "Name", "Id", "ParentId", null, "Name");
			return manager;
		}
		/// <summary>
		/// Lists a group's nodes in order, showing items by caption and groups in brackets.
		/// </summary>
		static string[] Names(ITreeGroup group) {
			return group.Nodes.Select(x => x is TreeItem ? (string)((TreeItem)x).Caption : "[" + ((TreeGroup)x).Caption + "]").ToArray();
		}
		[Fact]
		public void GroupsNestByParentAndItemsSitInTheirGroup() {
			var groups = new ObservableCollection<Group> {
				new Group { Id = "staff", Name = "Staff" },
				new Group { Id = "rooms", ParentId = "staff", Name = "Rooms" }
			};
			var resources = new ObservableCollection<Resource> {
				new Resource { Name = "Anna", GroupId = "staff" },
				new Resource { Name = "Blue", GroupId = "rooms" },
				new Resource { Name = "Car", GroupId = "fleet" },
				new Resource { Name = "Desk" }
			};
			TreeManager manager = Bind(resources, groups);
			// Car's group id, fleet, matches no group, so a group captioned with that id is made.
			// Desk has no group and sits at the root, and Rooms nests inside Staff by its parent
			// id.
			Assert.Equal(new[] { "[Staff]", "[fleet]", "Desk" }, Names(manager.Root));
			ITreeGroup staff = (ITreeGroup)manager.Root.Nodes[0];
			Assert.Equal(new[] { "[Rooms]", "Anna" }, Names(staff));
			Assert.Equal(new[] { "Blue" }, Names((ITreeGroup)staff.Nodes[0]));
			Assert.Equal(new[] { "Car" }, Names((ITreeGroup)manager.Root.Nodes[1]));
		}
		[Fact]
		public void TreeFollowsTheListsAndTheGroupOfAnItem() {
			var groups = new ObservableCollection<Group> { new Group { Id = "staff", Name = "Staff" } };
			var anna = new Resource { Name = "Anna", GroupId = "staff" };
			var resources = new ObservableCollection<Resource> { anna };
			TreeManager manager = Bind(resources, groups);
			// Anna moves to the root while the now-empty Staff group stays. Once the group list is
			// cleared, Bob's staff id still gets a group captioned with the id, and UnBind empties
			// the root.
			anna.GroupId = null;
			Assert.Equal(new[] { "[Staff]", "Anna" }, Names(manager.Root));
			resources.Add(new Resource { Name = "Bob", GroupId = "staff" });
			groups.Clear();
			Assert.Equal(new[] { "Anna", "[staff]" }, Names(manager.Root));
			manager.UnBind();
			Assert.Empty(manager.Root.Nodes);
		}
	}
}
