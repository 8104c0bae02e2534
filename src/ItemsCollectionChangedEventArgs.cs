using System;
using System.Collections;
using System.Collections.Specialized;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A change of one of the scheduler's item collections.
	/// </summary>
	public class ItemsCollectionChangedEventArgs : EventArgs {
		public ItemsCollectionChangedEventArgs(ItemType itemType, NotifyCollectionChangedEventArgs args, IList items) {
			ItemType = itemType;
			Args = args;
			Items = items;
		}
		public ItemType ItemType { get; private set; }
		public NotifyCollectionChangedEventArgs Args { get; private set; }
		public IList Items { get; private set; }
	}
}
