using System.Windows;

namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// The item data that a panel gave the element it made for it.
	/// </summary>
	public static class ItemData {
		public static readonly DependencyProperty ItemDataProperty = DependencyProperty.RegisterAttached("ItemData", typeof(IItemData), typeof(ItemData), new PropertyMetadata(null));
		public static IItemData GetItemData(DependencyObject element) {
			return (IItemData)element.GetValue(ItemDataProperty);
		}
		public static void SetItemData(DependencyObject element, IItemData value) {
			element.SetValue(ItemDataProperty, value);
		}
	}
}
