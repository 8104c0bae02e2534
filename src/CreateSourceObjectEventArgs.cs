using System;

namespace DevExpress.Xpf.Scheduling {
	public delegate void CreateSourceObjectEventHandler(object sender, CreateSourceObjectEventArgs e);
	/// <summary>
	/// Asks for the source object of a new item of ItemType; a handler puts it in Instance.
	/// </summary>
	public class CreateSourceObjectEventArgs : EventArgs {
		public CreateSourceObjectEventArgs(ItemType itemType) {
			ItemType = itemType;
		}
		public ItemType ItemType { get; private set; }
		public object Instance { get; set; }
	}
}
