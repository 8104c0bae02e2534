/*
 * Checks the two-way link between a resource's visible field and the check box of its tree item.
 * Checking or unchecking writes the field, and a change of the field raises IsChecked on the item.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Xpf.Scheduling.Internal;
using Xunit;

namespace Scheduling.Tests {
	public class ResourceTreeCheckBoxTests {
		/// <summary>
		/// A resource whose visible flag starts true and raises PropertyChanged on every set, so
		/// the tree can follow changes made outside it.
		/// </summary>
		public class Room : INotifyPropertyChanged {
			bool visible = true;
			public string Caption { get; set; }
			public string Group { get; set; }
			public bool Visible {
				get { return visible; }
				set { visible = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Visible")); }
			}
			public event PropertyChangedEventHandler PropertyChanged;
		}
		// The resource tree binds the resources by their group, visible and caption fields.
		static TreeItem BindRoom(Room room) {
			var manager = new TreeManager();
			manager.Bind(new ObservableCollection<Room> { room }, null, null, "Group", "Visible", "Caption", null, null, null, null);
			// The room's group is the root's first node, and the room is that group's first item.
			return (TreeItem)((ITreeGroup)manager.Root.Nodes[0]).Nodes[0];
		}
		[Fact]
		public void CheckBoxWritesTheVisibleField() {
			var room = new Room { Caption = "Blue room", Group = "First floor" };
			TreeItem item = BindRoom(room);
			Assert.Equal(true, item.IsChecked);
			item.IsChecked = false;
			Assert.False(room.Visible);
			item.IsChecked = true;
			Assert.True(room.Visible);
		}
		[Fact]
		public void ChangeOfTheVisibleFieldReachesTheCheckBox() {
			var room = new Room { Caption = "Red room", Group = "Second floor" };
			TreeItem item = BindRoom(room);
			string changed = null;
			item.PropertyChanged += (s, e) => changed = e.PropertyName;
			room.Visible = false;
			Assert.Equal("IsChecked", changed);
			Assert.Equal(false, item.IsChecked);
		}
	}
}
