/*
 * Contracts for an item wrapper with a settable source index, first and last position flags, data,
 * and change notifications, plus a container variant that exposes an items list.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	using System.Collections;
	using System.ComponentModel;
	using System.Windows;
	using DevExpress.Xpf.Core;

	public interface IItemData : INotifyPropertyChanged {
		int SourceIndex { get; set; }
		bool IsFirstIndex { get; }
		bool IsLastIndex { get; }
		object Data { get; }
		event ValueChangedEventHandler<object> DataChanged;
		event ValueChangedEventHandler<int> SourceIndexChanged;

		void SourceChanged();
		void Invalidate(IEnumerable source);
		void Clear();
	}

	/// <summary>
	/// Adds the items list and its change event to the item contract.
	/// </summary>
	public interface IItemsContainerData : IItemData, INotifyPropertyChanged {
		IList ItemsSource { get; }
		event ValueChangedEventHandler<IList> ItemsSourceChanged;
	}
}
