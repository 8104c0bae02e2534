/*
 * Gives scheduler sub-objects a shared lifecycle for joining and leaving one
 * ISchedulerComponentOwner, for both Freezable-based and content-element-based components and
 * their collections. A component's Owner is set by its explicit ISchedulerComponent.Attach and
 * cleared by Detach. Collections pass Attach and Detach on to their items and also attach or
 * detach items as they are added or removed. SchedulerComponentHelper decides which value a
 * component-typed property may hold, so that a component joins only one owner, and moves ownership
 * when the property changes. ItemCollectionColorHelper gives labels and resources a color or brush
 * schema by cycling through the user's palette or, when that is empty, the default palette.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.XtraScheduler;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;
namespace DevExpress.Xpf.Scheduling.Internal {
	#region FreezableComponents
	/// <summary>
	/// Base for components stored as Freezable values. A clone is always detached, so a copy can
	/// join a different owner.
	/// </summary>
	public abstract class SchedulerFreezableComponent : Freezable, ISchedulerComponent, INotifyDependencyPropertyChanged {
		protected SchedulerFreezableComponent() { }
		protected bool IsAttached { get { return Owner != null; } }
		protected ISchedulerComponentOwner Owner { get; private set; }
		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
		/// <summary>
		/// Returning false means the object can never be frozen, so WPF's Freeze throws instead of
		/// making a component with a live Owner reference immutable.
		/// </summary>
		protected sealed override bool FreezeCore(bool isChecking) {
			return false;
		}
		/// <summary>
		/// The copied state must not carry the source's owner. Otherwise CoerceProperty would see
		/// the clone as attached elsewhere.
		/// </summary>
		protected sealed override void CloneCore(Freezable sourceFreezable) {
			base.CloneCore(sourceFreezable);
			Owner = null;
		}
		/// <summary>
		/// Creates the runtime type, so Clone yields the derived class. Activator needs a public
		/// parameterless constructor on that class.
		/// </summary>
		protected sealed override Freezable CreateInstanceCore() {
			return (Freezable)Activator.CreateInstance(GetType());
		}
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if(DependencyPropertyChanged != null)
				DependencyPropertyChanged(this, e);
		}
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		#region ISchedulerComponent Members
		bool ISchedulerComponent.IsAttached { get { return IsAttached; } }
		ISchedulerComponentOwner ISchedulerComponent.Owner { get { return Owner; } }
		/// <summary>
		/// Owner is set before OnAttached runs, so overrides already see IsAttached as true. A null
		/// owner is rejected.
		/// </summary>
		void ISchedulerComponent.Attach(ISchedulerComponentOwner owner) {
			if(owner == null)
				throw new InvalidOperationException();
			Owner = owner;
			OnAttached();
		}
		/// <summary>
		/// OnDetaching runs while Owner is still set, so overrides can still reach the owner they
		/// are leaving.
		/// </summary>
		void ISchedulerComponent.Detach() {
			OnDetaching();
			Owner = null;
		}
		#endregion
	}
	public abstract class SchedulerFreezableComponentCollection<T> : FreezableCollection<T>, ISchedulerComponent
		where T : SchedulerFreezableComponent {
		/// <summary>
		/// Snapshot of the contents after the last change. Reset events carry no OldItems, so this
		/// snapshot is the only way to find which items left.
		/// </summary>
		List<T> knownItems = new List<T>();
		protected SchedulerFreezableComponentCollection() {
			((INotifyCollectionChanged)this).CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
		}
		protected bool IsAttached { get { return Owner != null; } }
		protected ISchedulerComponentOwner Owner { get; private set; }
		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
		/// <summary>
		/// Example: Clear on [a, b] raises Reset while the collection is already empty.
		/// knownItems.Except(this) yields a and b, and both are detached. On a Replace, OldItems
		/// are detached, and NewItems are attached only while the collection itself has an owner.
		/// </summary>
		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(e.Action == NotifyCollectionChangedAction.Reset)
				foreach(ISchedulerComponent component in knownItems.Except(this).ToList())
					component.Detach();
			if(e.OldItems != null)
				foreach(ISchedulerComponent component in e.OldItems)
					component.Detach();
			if(Owner != null && e.NewItems != null)
				foreach(ISchedulerComponent component in e.NewItems)
					component.Attach(Owner);
			knownItems = this.ToList();
		}
		protected sealed override bool FreezeCore(bool isChecking) {
			return false;
		}
		protected sealed override void CloneCore(Freezable sourceFreezable) {
			base.CloneCore(sourceFreezable);
			Owner = null;
		}
		protected sealed override Freezable CreateInstanceCore() {
			return (Freezable)Activator.CreateInstance(GetType());
		}
		#region ISchedulerComponent Members
		bool ISchedulerComponent.IsAttached { get { return Owner != null; } }
		ISchedulerComponentOwner ISchedulerComponent.Owner { get { return Owner; } }
		/// <summary>
		/// The collection takes the owner first, then every current item joins the same owner. The
		/// snapshot is refreshed so a later Reset knows these items.
		/// </summary>
		void ISchedulerComponent.Attach(ISchedulerComponentOwner owner) {
			if(owner == null)
				throw new InvalidOperationException();
			Owner = owner;
			OnAttached();
			foreach(ISchedulerComponent component in this)
				component.Attach(Owner);
			knownItems = this.ToList();
		}
		/// <summary>
		/// Items leave before OnDetaching runs, which mirrors the Attach order.
		/// </summary>
		void ISchedulerComponent.Detach() {
			foreach(ISchedulerComponent component in this)
				component.Detach();
			OnDetaching();
			Owner = null;
		}
		#endregion
	}
	#endregion
	#region Framework
	/// <summary>
	/// Acts both as a component and as an owner, so nested components attach to it and become its
	/// logical children.
	/// </summary>
	public abstract class SchedulerFrameworkComponent : DXFrameworkContentElement, ISchedulerComponent, ISchedulerComponentOwner, INotifyDependencyPropertyChanged {
		/// <summary>
		/// Extra logical children added through AddLogicalChildCore. WPF does not expose the
		/// logical tree's contents, so they are kept here to be enumerated.
		/// </summary>
		List<DependencyObject> logicalChildren = new List<DependencyObject>();
		protected SchedulerFrameworkComponent() { }
		protected bool IsAttached { get { return Owner != null; } }
		protected ISchedulerComponentOwner Owner { get; private set; }
		protected override IEnumerator LogicalChildren {
			get {
				// Enumerates the base children first, then the ones added through
				// AddLogicalChildCore.
				return new MergedEnumerator(new IEnumerator[] { base.LogicalChildren, logicalChildren.GetEnumerator() });
			}
		}
		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
		protected void AddLogicalChildCore(DependencyObject child) {
			logicalChildren.Add(child);
			base.AddLogicalChild(child);
		}
		protected void RemoveLogicalChildCore(DependencyObject child) {
			logicalChildren.Remove(child);
			base.RemoveLogicalChild(child);
		}
		/// <summary>
		/// Hides the inherited method and throws. Children added that way would miss the
		/// logicalChildren list and never be enumerated.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new void AddLogicalChild(object child) {
			throw new InvalidOperationException("Use the AddLogicalChildCore method instead.");
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected new void RemoveLogicalChild(object child) {
			throw new InvalidOperationException("Use the RemoveLogicalChildCore method instead.");
		}
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if(DependencyPropertyChanged != null)
				DependencyPropertyChanged(this, e);
		}
		/// <summary>
		/// Moves a component property's value from the old component to the new one, which
		/// joins this element.
		/// </summary>
		internal void OnPropertyChanged<T>(T oldValue, T newValue) where T : class, ISchedulerComponent, new() {
			SchedulerComponentHelper.OnPropertyChanged(this, oldValue, newValue);
		}
		/// <summary>
		/// A component property's value fit to join this element: a new one for null.
		/// </summary>
		internal T CoerceProperty<T>(T value) where T : class, ISchedulerComponent, new() {
			return SchedulerComponentHelper.CoerceProperty(this, value, false);
		}
		/// <summary>
		/// One-shot handler. It unsubscribes itself, then joins the owner's logical tree once the
		/// owner has finished initializing.
		/// </summary>
		void OnOwnerInitializer(object sender, EventArgs e) {
			Owner.Initialized -= new EventHandler(OnOwnerInitializer);
			Owner.AddLogicalChild(this);
		}
		#region INotifyDependencyPropertyChanged  Members
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		#endregion
		#region ISchedulerComponent Members
		bool ISchedulerComponent.IsAttached { get { return Owner != null; } }
		ISchedulerComponentOwner ISchedulerComponent.Owner { get { return Owner; } }
		/// <summary>
		/// If the owner is already initialized, the element becomes its logical child at once;
		/// otherwise that step waits for the owner's Initialized event.
		/// </summary>
		void ISchedulerComponent.Attach(ISchedulerComponentOwner owner) {
			if(owner == null)
				throw new InvalidOperationException();
			Owner = owner;
			OnAttached();
			if(Owner.IsInitialized)
				Owner.AddLogicalChild(this);
			else Owner.Initialized += new EventHandler(OnOwnerInitializer);
		}
		/// <summary>
		/// Does nothing when not attached. Removing the Initialized handler covers an attach whose
		/// owner never finished initializing; removing a handler that is not subscribed has no
		/// effect.
		/// </summary>
		void ISchedulerComponent.Detach() {
			if(Owner == null)
				return;
			OnDetaching();
			Owner.Initialized -= new EventHandler(OnOwnerInitializer);
			Owner.RemoveLogicalChild(this);
			Owner = null;
		}
		#endregion
		#region ISchedulerComponentOwner Members
		void ISchedulerComponentOwner.AddLogicalChild(DependencyObject child) {
			AddLogicalChildCore(child);
		}
		void ISchedulerComponentOwner.RemoveLogicalChild(DependencyObject child) {
			RemoveLogicalChildCore(child);
		}
		bool ISchedulerComponentOwner.IsInitialized {
			get { return IsInitialized; }
		}
		event EventHandler ISchedulerComponentOwner.Initialized {
			add { Initialized += value; }
			remove { Initialized -= value; }
		}
		#endregion
	}
	/// <summary>
	/// Same attach and detach forwarding as the Freezable collection, for framework components kept
	/// in an observable collection that is neither frozen nor cloned.
	/// </summary>
	public abstract class SchedulerFrameworkComponentCollection<T> : DXObservableCollection<T>, ISchedulerComponent
		where T : SchedulerFrameworkComponent {
		List<T> knownItems = new List<T>();
		protected SchedulerFrameworkComponentCollection() {
			((INotifyCollectionChanged)this).CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
		}
		protected bool IsAttached { get { return Owner != null; } }
		protected ISchedulerComponentOwner Owner { get; private set; }
		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
		/// <summary>
		/// Same rule as the Freezable collection: on Reset, items in the snapshot but no longer in
		/// the list are detached. Removed items are detached, and added items are attached only
		/// while the collection has an owner.
		/// </summary>
		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(e.Action == NotifyCollectionChangedAction.Reset)
				foreach(ISchedulerComponent component in knownItems.Except(this).ToList())
					component.Detach();
			if(e.OldItems != null)
				foreach(ISchedulerComponent component in e.OldItems)
					component.Detach();
			if(Owner != null && e.NewItems != null)
				foreach(ISchedulerComponent component in e.NewItems)
					component.Attach(Owner);
			knownItems = this.ToList();
		}
		#region ISchedulerComponent Members
		bool ISchedulerComponent.IsAttached { get { return Owner != null; } }
		ISchedulerComponentOwner ISchedulerComponent.Owner { get { return Owner; } }
		void ISchedulerComponent.Attach(ISchedulerComponentOwner owner) {
			if(owner == null)
				throw new InvalidOperationException();
			Owner = owner;
			OnAttached();
			foreach(ISchedulerComponent component in this)
				component.Attach(Owner);
		}
		void ISchedulerComponent.Detach() {
			foreach(ISchedulerComponent component in this)
				component.Detach();
			OnDetaching();
			Owner = null;
		}
		#endregion
	}
	#endregion
	#region FreezableHelper
	public static class SchedulerComponentHelper {
		public static void InitProperty<T>(ISchedulerComponentOwner owner, DependencyProperty property, T value, bool acceptNull)
			where T : class, ISchedulerComponent, new() {
			InitProperty(owner, value, acceptNull, x => ((DependencyObject)owner).SetCurrentValue(property, x));
		}
		/// <summary>
		/// Cases: a null value with acceptNull leaves the property alone. A null value without
		/// acceptNull sets a new T. A value already owned by this owner, or by no owner, is left in
		/// place. A Freezable owned elsewhere is replaced by its detached clone. Any other value
		/// owned elsewhere throws. VerifyAccess throws when called from a thread other than the
		/// object's own.
		/// </summary>
		public static void InitProperty<T>(ISchedulerComponentOwner owner, T value, bool acceptNull, Action<T> setValue)
			where T : class, ISchedulerComponent, new() {
			if(value == null && acceptNull)
				return;
			else if(value == null)
				setValue(new T());
			else {
				DependencyObject d = value as DependencyObject;
				if(d != null)
					d.VerifyAccess();
				if(value.IsAttached) {
					if(value.Owner == owner)
						return;
					Freezable freezable = value as Freezable;
					if(freezable != null) {
						setValue(freezable.Clone() as T);
						return;
					}
					throw new InvalidOperationException();
				}
			}
		}
		/// <summary>
		/// Returns the value the property should hold, following the same cases as InitProperty.
		/// Here only a SchedulerFreezableComponent is cloned; any other component owned by a
		/// different owner throws.
		/// </summary>
		public static T CoerceProperty<T>(ISchedulerComponentOwner owner, T value, bool acceptNull)
			where T : class, ISchedulerComponent, new() {
			if(value == null)
				return acceptNull ? null : new T();
			DependencyObject d = value as DependencyObject;
			if(d != null)
				d.VerifyAccess();
			if(value.IsAttached) {
				if(value.Owner == owner)
					return value;
				SchedulerFreezableComponent freezable = value as SchedulerFreezableComponent;
				if(freezable != null)
					return freezable.Clone() as T;
				throw new InvalidOperationException();
			}
			return value;
		}
		/// <summary>
		/// The same reference is ignored, so a component is not detached and reattached to the same
		/// owner. Otherwise the old value leaves before the new one joins.
		/// </summary>
		public static void OnPropertyChanged<T>(ISchedulerComponentOwner owner, T oldValue, T newValue)
			where T : class, ISchedulerComponent, new() {
			if(oldValue == newValue)
				return;
			if(oldValue != null)
				oldValue.Detach();
			if(newValue != null)
				newValue.Attach(owner);
		}
	}
	internal static class ItemCollectionColorHelper {
		/// <summary>
		/// An explicitly set color always wins. A color set internally earlier is kept while it is
		/// still in the palette. Otherwise the item index, with negatives raised to 0, selects a
		/// color cyclically: index 7 with 5 colors gives the color at position 2.
		/// </summary>
		public static void UpdateLabelColor(SchedulerControl scheduler, AppointmentLabelItem item) {
			if(item.IsColorSet)
				return;
			IEnumerable<Color> labelColors = GetLabelColors(scheduler);
			if(item.IsColorSetInternally && ContainsColor(labelColors, item.Color))
				return;
			int labelIndex = Math.Max(0, item.index);
			Color color = GetColor(labelColors, labelIndex);
			item.SetColorInternally(color);
		}
		public static void UpdateResourceColor(SchedulerControl scheduler, ResourceItem item) {
			if(item.IsColorSet)
				return;
			IEnumerable<Color> resourceColors = GetResourceColors(scheduler);
			if(item.IsColorSetInternally && ContainsColor(resourceColors, item.Color))
				return;
			int resourceIndex = Math.Max(0, item.index);
			Color color = GetColor(resourceColors, resourceIndex);
			item.SetColorInternally(color);
		}
		/// <summary>
		/// Uses the same index cycling as the color methods, but for brush schemas. The early
		/// return tests IsColorSet, not a brush-schema flag.
		/// </summary>
		public static void UpdateResourceBrushSchema(SchedulerControl scheduler, ResourceItem item) {
			if(item.IsColorSet)
				return;
			ResourceBrushSchemaCollection resourceBrushSchemas = GetBrushSchemas(scheduler);
			if(item.IsBrushSchemaSetInternally && ContainsBrushSchema(resourceBrushSchemas, item.BrushSchema))
				return;
			int resourceIndex = Math.Max(0, item.index);
			ResourceBrushSchema brushSchema = GetBrushSchema(resourceBrushSchemas, resourceIndex);
			item.SetBrushSchemaInternally(brushSchema);
		}
		/// <summary>
		/// An empty or null palette gives White, so callers always get a color. The modulo keeps
		/// any non-negative index inside the palette.
		/// </summary>
		static Color GetColor(IEnumerable<Color> colors, int itemIndex) {
			if(colors == null || colors.Count() == 0)
				return Colors.White;
			return colors.ElementAt(itemIndex % colors.Count());
		}
		/// <summary>
		/// Unlike GetColor, this gives null when there are no schemas, so the item's schema is set
		/// to null.
		/// </summary>
		static ResourceBrushSchema GetBrushSchema(ResourceBrushSchemaCollection schemas, int itemIndex) {
			if(schemas == null || schemas.Count() == 0)
				return null;
			return schemas.ElementAt(itemIndex % schemas.Count());
		}
		static bool ContainsColor(IEnumerable<Color> colors, Color color) {
			if(colors == null)
				return false;
			return colors.Contains(color);
		}
		static bool ContainsBrushSchema(ResourceBrushSchemaCollection schemas, ResourceBrushSchema schema) {
			if(schemas == null)
				return false;
			return schemas.Contains(schema);
		}
		public static ColorCollection GetLabelColors(SchedulerControl scheduler) {
			return GetActualCollection(scheduler.LabelColors, scheduler.DefaultLabelColors);
		}
		public static ColorCollection GetResourceColors(SchedulerControl scheduler) {
			return GetActualCollection(scheduler.ResourceColors, scheduler.DefaultResourceColors);
		}
		public static ResourceBrushSchemaCollection GetBrushSchemas(SchedulerControl scheduler) {
			return GetActualCollection(scheduler.ResourceBrushSchemas, scheduler.DefaultResourceBrushSchemas);
		}
		/// <summary>
		/// A user collection that is null or has no items falls back to the default collection.
		/// Emptying the user palette therefore restores the defaults rather than leaving nothing to
		/// choose from.
		/// </summary>
		static TCollection GetActualCollection<TCollection>(TCollection userCollection, TCollection defaultCollection) where TCollection : IEnumerable {
			return (userCollection == null || !userCollection.OfType<object>().Any()) ? defaultCollection : userCollection;
		}
	}
	#endregion
}
