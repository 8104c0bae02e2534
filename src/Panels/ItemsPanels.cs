/*
 * Stacks one generated element per item of a source along an axis and keeps each element tied to
 * its item. ItemsPanelBase rebuilds its children whenever the source is set or raises a collection
 * change, asking a subclass for each element and for a binder. The binder stores a PanelItemData
 * on the element, sets its DataContext and, for container panels, passes on the list the item
 * holds. PanelItemData watches its item, so a property change of the configured name rereads that
 * list and raises ItemsSourceChanged to the binder. Measure picks and stores each element's
 * length, and arrange places the elements by that stored length, shifted by the scroll offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Panels {
	/// <summary>
	/// The data of one item of a panel: the item, its index in the source, and, for a panel of
	/// containers, the list that the item holds, read anew when the item's property of that name
	/// changes.
	/// </summary>
	class PanelItemData : IItemsContainerData {
		/// <summary>
		/// Reads the list out of an item; null in a plain items panel, which leaves ItemsSource
		/// null.
		/// </summary>
		readonly Func<object, IList> getItemsSource;
		/// <summary>
		/// Name of the item's property whose change makes the list be read again; compared with
		/// PropertyChangedEventArgs.PropertyName.
		/// </summary>
		readonly string itemsSourcePropertyName;
		object data;
		int sourceIndex;
		/// <summary>
		/// Item count of the source, set here and by Invalidate; only IsLastIndex reads it.
		/// </summary>
		int sourceCount;
		IList itemsSource;
		public PanelItemData(object data, int sourceIndex, int sourceCount, Func<object, IList> getItemsSource, string itemsSourcePropertyName) {
			this.getItemsSource = getItemsSource;
			this.itemsSourcePropertyName = itemsSourcePropertyName;
			this.sourceCount = sourceCount;
			this.sourceIndex = sourceIndex;
			// Runs last so the list reader and property name are already in place when SetData
			// reads the list.
			SetData(data);
		}
		public object Data { get { return data; } }
		public int SourceIndex {
			get { return sourceIndex; }
			set {
				int oldValue = sourceIndex;
				// Setting the same index raises nothing.
				if(oldValue == value)
					return;
				sourceIndex = value;
				SourceIndexChanged?.Invoke(this, new ValueChangedEventArgs<int>(oldValue, value));
				RaisePropertyChanged("SourceIndex");
			}
		}
		public bool IsFirstIndex { get { return sourceIndex == 0; } }
		/// <summary>
		/// With three items, index 2 is the last.
		/// </summary>
		public bool IsLastIndex { get { return sourceIndex == sourceCount - 1; } }
		public IList ItemsSource { get { return itemsSource; } }
		public event ValueChangedEventHandler<object> DataChanged;
		public event ValueChangedEventHandler<int> SourceIndexChanged;
		public event ValueChangedEventHandler<IList> ItemsSourceChanged;
		public event PropertyChangedEventHandler PropertyChanged;
		void SetData(object value) {
			object oldValue = data;
			// Unhooks the old item before hooking the new one, so setting the same item again
			// leaves exactly one handler.
			if(oldValue is INotifyPropertyChanged)
				((INotifyPropertyChanged)oldValue).PropertyChanged -= OnDataPropertyChanged;
			data = value;
			if(value is INotifyPropertyChanged)
				((INotifyPropertyChanged)value).PropertyChanged += OnDataPropertyChanged;
			// The events fire only when the reference changes, but the list is reread on every
			// call.
			if(oldValue != value) {
				DataChanged?.Invoke(this, new ValueChangedEventArgs<object>(oldValue, value));
				RaisePropertyChanged("Data");
			}
			SourceChanged();
		}
		void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == itemsSourcePropertyName)
				SourceChanged();
		}
		/// <summary>
		/// Reads the item's list again.
		/// </summary>
		public void SourceChanged() {
			IList oldValue = itemsSource;
			// No reader or no item gives a null list.
			itemsSource = getItemsSource == null || data == null ? null : getItemsSource(data);
			// Compared by reference: a reader that returns the same list object raises nothing,
			// even if its content changed.
			if(oldValue != itemsSource)
				ItemsSourceChanged?.Invoke(this, new ValueChangedEventArgs<IList>(oldValue, itemsSource));
		}
		/// <summary>
		/// Takes the item at SourceIndex of source, or none where the source has no such item.
		/// </summary>
		public void Invalidate(IEnumerable source) {
			// Copies the source so the count and the indexed lookup see the same items; with two
			// items and SourceIndex 5 the data becomes null and sourceCount 2.
			List<object> items = source == null ? new List<object>() : source.Cast<object>().ToList();
			sourceCount = items.Count;
			SetData(sourceIndex >= 0 && sourceIndex < items.Count ? items[sourceIndex] : null);
		}
		public void Clear() {
			SetData(null);
		}
		void RaisePropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
	/// <summary>
	/// Joins an element that a panel made to its item's data: the element knows its item data
	/// and, when asked, has the item as its DataContext.
	/// </summary>
	public class ItemDataBinder {
		protected readonly FrameworkElement child;
		protected readonly IItemData data;
		readonly bool bindDataContext;
		public ItemDataBinder(FrameworkElement child, IItemData data, bool bindDataContext) {
			this.child = child;
			this.data = data;
			this.bindDataContext = bindDataContext;
			ItemData.SetItemData(child, data);
			if(bindDataContext)
				child.DataContext = data.Data;
			// Stays subscribed until Unbind, so a binder whose element is dropped must be unbound.
			data.DataChanged += OnDataChanged;
		}
		protected virtual void OnDataChanged(object sender, ValueChangedEventArgs<object> e) {
			if(bindDataContext)
				child.DataContext = e.NewValue;
		}
		public virtual void Unbind() {
			data.DataChanged -= OnDataChanged;
		}
	}
	/// <summary>
	/// Also hands the list that the item holds to the element, now and on each change.
	/// </summary>
	public class ItemContainerDataBinder : ItemDataBinder {
		readonly Action<FrameworkElement, object> setItemsSource;
		public ItemContainerDataBinder(FrameworkElement child, IItemsContainerData data, Action<FrameworkElement, object> setItemsSource, bool bindDataContext)
			: base(child, data, bindDataContext) {
			this.setItemsSource = setItemsSource;
			// Hands over the current list at once, so the element does not wait for the first
			// change.
			setItemsSource(child, data.ItemsSource);
			data.ItemsSourceChanged += OnItemsSourceChanged;
		}
		void OnItemsSourceChanged(object sender, ValueChangedEventArgs<IList> e) {
			setItemsSource(child, e.NewValue);
		}
		public override void Unbind() {
			base.Unbind();
			((IItemsContainerData)data).ItemsSourceChanged -= OnItemsSourceChanged;
		}
	}
	/// <summary>
	/// Follows a view model: runs setup when it is given one, and tells each change of its
	/// properties.
	/// </summary>
	public class BindingController<TViewModel> where TViewModel : class, INotifyPropertyChanged {
		readonly Action setup;
		readonly Action<PropertyChangedEventArgs> propertyChanged;
		TViewModel viewModel;
		public BindingController(Action setup, Action<PropertyChangedEventArgs> propertyChanged) {
			this.setup = setup;
			this.propertyChanged = propertyChanged;
		}
		public TViewModel ViewModel {
			get { return viewModel; }
			// Moves the handler from the old view model to the new one, then runs setup on every
			// set, even when the value is null or unchanged.
			set {
				if(viewModel != null)
					viewModel.PropertyChanged -= OnPropertyChanged;
				viewModel = value;
				if(viewModel != null)
					viewModel.PropertyChanged += OnPropertyChanged;
				setup();
			}
		}
		void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			propertyChanged(e);
		}
	}
	/// <summary>
	/// A panel that makes one element for each item of ItemsSource and stacks them along
	/// Orientation: each gets an equal share of the room, and at least its desired size. VScrollInfo
	/// and HScrollInfo scroll the stack; Measured tells each measure.
	/// </summary>
	public abstract class ItemsPanelBase<TChild> : Panel, IScrollPanel where TChild : FrameworkElement {
		public static readonly DependencyProperty ItemsSourceProperty;
		public static readonly DependencyProperty OrientationProperty;
		public static readonly DependencyProperty ItemMinSizeProperty;
		static ItemsPanelBase() {
			DependencyPropertyRegistrator<ItemsPanelBase<TChild>>.New()
				.Register(x => x.ItemsSource, out ItemsSourceProperty, default(IEnumerable), (x, oldValue, newValue) => x.OnItemsSourceChanged(oldValue, newValue))
				.Register(x => x.Orientation, out OrientationProperty, Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure)
				.Register(x => x.ItemMinSize, out ItemMinSizeProperty, 0.0, FrameworkPropertyMetadataOptions.AffectsMeasure);
		}
		/// <summary>
		/// One binder per child, in child order; kept so the next rebuild can unbind them.
		/// </summary>
		readonly List<ItemDataBinder> binders = new List<ItemDataBinder>();
		/// <summary>
		/// Length along Orientation that the last measure chose for each child; arrange reads it.
		/// </summary>
		readonly Dictionary<TChild, double> lengths = new Dictionary<TChild, double>();
		public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
		public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
		public double ItemMinSize { get { return (double)GetValue(ItemMinSizeProperty); } set { SetValue(ItemMinSizeProperty, value); } }
		public IEnumerable<TChild> ChildrenCore { get { return Children.OfType<TChild>(); } }
		public ScrollInfo PrivateHScrollInfo { get; } = new ScrollInfo();
		public ScrollInfo PrivateVScrollInfo { get; } = new ScrollInfo();
		public ScrollInfo HScrollInfo { get; } = new ScrollInfo();
		public ScrollInfo VScrollInfo { get; } = new ScrollInfo();
		public event EventHandler RequireInvalidateScrollViewer;
		public event EventHandler Measured;
		protected ItemsPanelBase() {
			// Scrolling only shifts the children, so it asks for a new arrange and no new measure.
			HScrollInfo.OffsetChanged += (s, e) => InvalidateArrange();
			VScrollInfo.OffsetChanged += (s, e) => InvalidateArrange();
		}
		public void InvalidateScrollViewer() {
			RequireInvalidateScrollViewer?.Invoke(this, EventArgs.Empty);
		}
		protected abstract TChild CreateChildCore();
		protected virtual void InitChildProperties(TChild child) {
		}
		protected abstract ItemDataBinder CreateBinder(TChild child, object item, int index, int count);
		protected void UpdateChildProperties(Action<TChild> update) {
			foreach(TChild child in ChildrenCore)
				update(child);
		}
		/// <summary>
		/// Moves the collection change handler to the new source, then rebuilds; a source that does
		/// not raise CollectionChanged is read only when it is set.
		/// </summary>
		void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
			if(oldValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)oldValue).CollectionChanged -= OnItemsChanged;
			if(newValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)newValue).CollectionChanged += OnItemsChanged;
			CreateChildren();
		}
		/// <summary>
		/// Any change, whatever its action, rebuilds every child.
		/// </summary>
		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			CreateChildren();
		}
		/// <summary>
		/// Makes the elements anew, one an item.
		/// </summary>
		void CreateChildren() {
			// Unbinds first so the old item data no longer reaches elements that are about to be
			// removed.
			binders.ForEach(x => x.Unbind());
			binders.Clear();
			Children.Clear();
			// A null source gives no children.
			List<object> items = ItemsSource == null ? new List<object>() : ItemsSource.Cast<object>().ToList();
			for(int i = 0; i < items.Count; i++) {
				TChild child = CreateChildCore();
				InitChildProperties(child);
				// Each binder gets the item's index and the total count, from which the item data
				// tells first and last.
				binders.Add(CreateBinder(child, items[i], i, items.Count));
				Children.Add(child);
			}
		}
		/// <summary>
		/// The least length of the element along Orientation: its desired one, at least ItemMinSize.
		/// </summary>
		protected internal virtual double GetDesiredItemMinSize(TChild child) {
			// Reads DesiredSize, so it gives the natural length only after a measure that left the
			// axis unbounded.
			return Math.Max(ItemMinSize, Orientation == Orientation.Vertical ? child.DesiredSize.Height : child.DesiredSize.Width);
		}
		bool IsVertical { get { return Orientation == Orientation.Vertical; } }
		protected override Size MeasureOverride(Size availableSize) {
			double room = IsVertical ? availableSize.Height : availableSize.Width;
			double cross = IsVertical ? availableSize.Width : availableSize.Height;
			List<TChild> children = ChildrenCore.ToList();
			// The first pass leaves the axis unbounded, so each child reports its natural length.
			foreach(TChild child in children)
				child.Measure(IsVertical ? new Size(cross, double.PositiveInfinity) : new Size(double.PositiveInfinity, cross));
			// An equal share of the room; zero when the room is unbounded or there are no
			// children, so each child then gets just its least length.
			double share = double.IsInfinity(room) || children.Count == 0 ? 0 : room / children.Count;
			double total = 0, crossDesired = 0;
			lengths.Clear();
			foreach(TChild child in children) {
				// Vertical, 300 high, three children wanting 50, 120 and 80, ItemMinSize 0: share
				// 100, lengths 100, 120 and 100, total 320.
				double length = Math.Max(share, GetDesiredItemMinSize(child));
				lengths[child] = length;
				// The second pass uses the chosen length, so the child lays itself out to it.
				child.Measure(IsVertical ? new Size(cross, length) : new Size(length, cross));
				total += length;
				crossDesired = Math.Max(crossDesired, IsVertical ? child.DesiredSize.Width : child.DesiredSize.Height);
			}
			ScrollInfo scrollInfo = IsVertical ? VScrollInfo : HScrollInfo;
			// Only the scroll info of the stacking axis gets a viewport; with unbounded room it is
			// the total length.
			scrollInfo.Viewport = double.IsInfinity(room) ? total : room;
			Measured?.Invoke(this, EventArgs.Empty);
			// In the example above the panel wants 300, the room, while the stack is 320 long; the
			// other 20 are reached by scrolling.
			double desired = double.IsInfinity(room) ? total : Math.Min(total, room);
			return IsVertical ? new Size(crossDesired, desired) : new Size(desired, crossDesired);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			// Starts before the panel's origin by the offset; with offset 20 in the example the
			// children start at -20, 80 and 200.
			double position = -(IsVertical ? VScrollInfo.Offset : HScrollInfo.Offset);
			foreach(TChild child in ChildrenCore) {
				double length;
				// A child added since the last measure has no stored length and is arranged with
				// zero length.
				if(!lengths.TryGetValue(child, out length))
					length = 0;
				child.Arrange(IsVertical ? new Rect(0, position, finalSize.Width, length) : new Rect(position, 0, length, finalSize.Height));
				position += length;
			}
			return finalSize;
		}
	}
	/// <summary>
	/// An items panel whose elements have the item as their DataContext.
	/// </summary>
	public abstract class ItemsContainerPanel<TChild> : ItemsPanelBase<TChild> where TChild : FrameworkElement {
		protected virtual ItemDataBinder CreateItemDataBinder(TChild child, IItemData data) {
			// The true argument makes each element's DataContext its item.
			return new ItemDataBinder(child, data, true);
		}
		protected sealed override ItemDataBinder CreateBinder(TChild child, object item, int index, int count) {
			// No list reader or property name is given, so the item data's list stays null.
			return CreateItemDataBinder(child, new PanelItemData(item, index, count, null, null));
		}
	}
	/// <summary>
	/// An items panel of containers: each element gets the list that its item holds. Its scroll
	/// state is that of its first element's, through the aggregator.
	/// </summary>
	public abstract class BaseItemsContainersPanelBase<TChild> : ItemsPanelBase<TChild> where TChild : FrameworkElement, IScrollPanel {
		readonly Func<object, IList> getItemsSource;
		readonly string itemsSourcePropertyName;
		protected readonly IScrollPanelAggregator aggregator;
		protected BaseItemsContainersPanelBase(Func<object, IList> getItemsSource, Expression<Func<object, IList>> itemsSourcePropertyName) {
			this.getItemsSource = getItemsSource;
			// A member access converted to IList arrives wrapped in a conversion, which is
			// stripped here; a body that is still no member access throws InvalidCastException on
			// the next line.
			System.Linq.Expressions.Expression body = itemsSourcePropertyName.Body is UnaryExpression ? ((UnaryExpression)itemsSourcePropertyName.Body).Operand : itemsSourcePropertyName.Body;
			this.itemsSourcePropertyName = ((MemberExpression)body).Member.Name;
			// Created once; it reads the children afresh on each access.
			aggregator = new ScrollPanelAggregator(this);
		}
		protected virtual ItemContainerDataBinder CreateItemDataBinderCore(TChild child, IItemsContainerData data) {
			// The default binder passes the list to nothing; a subclass overrides this to hand it
			// to the element.
			return new ItemContainerDataBinder(child, data, (x, v) => { }, true);
		}
		protected sealed override ItemDataBinder CreateBinder(TChild child, object item, int index, int count) {
			return CreateItemDataBinderCore(child, new PanelItemData(item, index, count, getItemsSource, itemsSourcePropertyName));
		}
		class ScrollPanelAggregator : IScrollPanelAggregator {
			readonly BaseItemsContainersPanelBase<TChild> owner;
			public ScrollPanelAggregator(BaseItemsContainersPanelBase<TChild> owner) {
				this.owner = owner;
			}
			public IEnumerable<IScrollPanel> ScrollPanels { get { return owner.ChildrenCore; } }
			/// <summary>
			/// The first child stands for all; with no children the aggregator falls back to the
			/// owner's own scroll infos.
			/// </summary>
			public IScrollPanel ScrollPanel { get { return ScrollPanels.FirstOrDefault(); } }
			public ScrollInfo PrivateHScrollInfo { get { return ScrollPanel == null ? owner.PrivateHScrollInfo : ScrollPanel.PrivateHScrollInfo; } }
			public ScrollInfo PrivateVScrollInfo { get { return ScrollPanel == null ? owner.PrivateVScrollInfo : ScrollPanel.PrivateVScrollInfo; } }
			public ScrollInfo HScrollInfo { get { return ScrollPanel == null ? owner.HScrollInfo : ScrollPanel.HScrollInfo; } }
			public ScrollInfo VScrollInfo { get { return ScrollPanel == null ? owner.VScrollInfo : ScrollPanel.VScrollInfo; } }
			/// <summary>
			/// Forwards to the owner, so subscribing through the aggregator subscribes to the
			/// owner's event.
			/// </summary>
			public event EventHandler RequireInvalidateScrollViewer {
				add { owner.RequireInvalidateScrollViewer += value; }
				remove { owner.RequireInvalidateScrollViewer -= value; }
			}
			public void InvalidateScrollViewer() {
				owner.InvalidateScrollViewer();
			}
		}
	}
}
