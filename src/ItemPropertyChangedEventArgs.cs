using System;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A change of a property of one of the scheduler's items.
	/// </summary>
	public class ItemPropertyChangedEventArgs : EventArgs {
		public ItemPropertyChangedEventArgs(ItemType itemType, object item, string propertyName) {
			ItemType = itemType;
			Item = item;
			PropertyName = propertyName;
		}
		public ItemType ItemType { get; private set; }
		public object Item { get; private set; }
		public string PropertyName { get; private set; }
	}
}
