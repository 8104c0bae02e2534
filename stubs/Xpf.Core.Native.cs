// Stand-in for an outside library (the Xpf.Core.Native namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native {
	/// <summary>
	/// Enumerates several enumerators one after another.
	/// </summary>
	public class MergedEnumerator : IEnumerator {
		readonly IEnumerator[] enumerators;
		int current;
		public MergedEnumerator(IEnumerator[] enumerators) {
			this.enumerators = enumerators;
		}
		public object Current { get { return enumerators[current].Current; } }
		public bool MoveNext() {
			for(; current < enumerators.Length; current++) {
				if(enumerators[current] != null && enumerators[current].MoveNext())
					return true;
			}
			return false;
		}
		public void Reset() {
			foreach(IEnumerator enumerator in enumerators)
				enumerator?.Reset();
			current = 0;
		}
	}
	public class ColorCollection : ObservableCollection<Color> {
	}
	/// <summary>
	/// Comparisons of doubles that count values a rounding error apart as equal.
	/// </summary>
	public static class DoubleExtensions {
		const double Epsilon = 2.2204460492503131e-016;
		public static bool AreClose(this double value1, double value2) {
			if(value1 == value2)
				return true;
			double tolerance = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * Epsilon;
			double delta = value1 - value2;
			return -tolerance < delta && tolerance > delta;
		}
		public static bool LessThan(this double value1, double value2) {
			return value1 < value2 && !AreClose(value1, value2);
		}
		public static bool GreaterThan(this double value1, double value2) {
			return value1 > value2 && !AreClose(value1, value2);
		}
		public static bool GreaterThanOrClose(this double value1, double value2) {
			return value1 > value2 || AreClose(value1, value2);
		}
	}
	/// <summary>
	/// Finds elements in the visual tree below an element.
	/// </summary>
	public static class LayoutHelper {
		/// <summary>
		/// The first element, the root itself or below it, that the predicate accepts.
		/// </summary>
		public static FrameworkElement FindElement(FrameworkElement root, Func<FrameworkElement, bool> predicate) {
			if(root == null)
				return null;
			if(predicate(root))
				return root;
			int count = VisualTreeHelper.GetChildrenCount(root);
			for(int i = 0; i < count; i++) {
				FrameworkElement result = FindElement(VisualTreeHelper.GetChild(root, i) as FrameworkElement, predicate);
				if(result != null)
					return result;
			}
			return null;
		}
		public static T FindElementByType<T>(FrameworkElement root) where T : FrameworkElement {
			return (T)FindElement(root, x => x is T);
		}
	}
	/// <summary>
	/// What the screen's pixels are.
	/// </summary>
	public static class ScreenHelper {
		/// <summary>
		/// The thickness, in units, of one device pixel of the main window's screen.
		/// </summary>
		public static double DpiThicknessCorrection {
			get {
				Window window = Application.Current == null ? null : Application.Current.MainWindow;
				return window == null ? 1.0 : 1.0 / VisualTreeHelper.GetDpi(window).DpiScaleX;
			}
		}
	}
	/// <summary>
	/// Fills an owner's collection with an item made for each item of an items source: from the
	/// template, or by default; the generator lives in an attached property of the owner.
	/// </summary>
	public class ItemsAttachedBehaviorCore<TOwner, TItem> where TOwner : FrameworkContentElement where TItem : FrameworkContentElement {
		readonly TOwner owner;
		readonly Func<TOwner, IList<TItem>> getTarget;
		readonly Func<TOwner, TItem> createDefault;
		readonly DependencyProperty templateProperty, templateSelectorProperty, styleProperty;
		IEnumerable source;
		ItemsAttachedBehaviorCore(TOwner owner, DependencyProperty templateProperty, DependencyProperty templateSelectorProperty, DependencyProperty styleProperty, Func<TOwner, IList<TItem>> getTarget, Func<TOwner, TItem> createDefault) {
			this.owner = owner;
			this.templateProperty = templateProperty;
			this.templateSelectorProperty = templateSelectorProperty;
			this.styleProperty = styleProperty;
			this.getTarget = getTarget;
			this.createDefault = createDefault;
		}
		public static void OnItemsSourcePropertyChanged(DependencyObject owner, DependencyPropertyChangedEventArgs e, DependencyProperty behaviorProperty, DependencyProperty templateProperty, DependencyProperty templateSelectorProperty, DependencyProperty styleProperty, Func<TOwner, IList<TItem>> getTarget, Func<TOwner, TItem> createDefault) {
			var behavior = (ItemsAttachedBehaviorCore<TOwner, TItem>)owner.GetValue(behaviorProperty);
			if(behavior == null) {
				behavior = new ItemsAttachedBehaviorCore<TOwner, TItem>((TOwner)owner, templateProperty, templateSelectorProperty, styleProperty, getTarget, createDefault);
				owner.SetValue(behaviorProperty, behavior);
			}
			behavior.SetSource((IEnumerable)e.NewValue);
		}
		public static void OnItemsGeneratorTemplatePropertyChanged(DependencyObject owner, DependencyPropertyChangedEventArgs e, DependencyProperty behaviorProperty) {
			var behavior = (ItemsAttachedBehaviorCore<TOwner, TItem>)owner.GetValue(behaviorProperty);
			if(behavior != null)
				behavior.Refill();
		}
		void SetSource(IEnumerable value) {
			if(source is INotifyCollectionChanged)
				((INotifyCollectionChanged)source).CollectionChanged -= OnSourceChanged;
			source = value;
			if(source is INotifyCollectionChanged)
				((INotifyCollectionChanged)source).CollectionChanged += OnSourceChanged;
			Refill();
		}
		void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) {
			Refill();
		}
		void Refill() {
			IList<TItem> target = getTarget(owner);
			if(target == null)
				return;
			target.Clear();
			if(source == null)
				return;
			foreach(object item in source)
				target.Add(CreateItem(item));
		}
		TItem CreateItem(object item) {
			DataTemplate template = templateProperty == null ? null : (DataTemplate)owner.GetValue(templateProperty);
			DataTemplateSelector selector = templateSelectorProperty == null ? null : (DataTemplateSelector)owner.GetValue(templateSelectorProperty);
			if(template == null && selector != null)
				template = selector.SelectTemplate(item, null);
			TItem result = (template == null ? null : template.LoadContent() as TItem) ?? createDefault(owner);
			result.DataContext = item;
			Style style = styleProperty == null ? null : (Style)owner.GetValue(styleProperty);
			if(style != null)
				result.Style = style;
			return result;
		}
	}
	/// <summary>
	/// An element that draws itself in OnRender and tells each change of its properties.
	/// </summary>
	public class ChromePresenterBase : FrameworkElement, DevExpress.Mvvm.Native.INotifyDependencyPropertyChanged {
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			DependencyPropertyChanged?.Invoke(this, e);
		}
	}
	/// <summary>
	/// Marks a property that a check of the dependency properties' declarations leaves out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class IgnoreDependencyPropertiesConsistencyCheckerAttribute : Attribute {
	}
	/// <summary>
	/// What a render-tree element is made in: here only the element that hosts it.
	/// </summary>
	public class FrameworkRenderElementContext {
		public FrameworkRenderElementContext(FrameworkElement owner) {
			Owner = owner;
		}
		public FrameworkElement Owner { get; private set; }
	}
	/// <summary>
	/// A chrome of a render tree: here a decorator that makes its one child when it loads.
	/// </summary>
	public abstract class RenderChromePresenterBase : Decorator {
		protected RenderChromePresenterBase() {
			Loaded += (s, e) => {
				if(Child == null)
					Child = CreateFrameworkElement(new FrameworkRenderElementContext(this));
			};
		}
		public bool RecognizesAccessKey { get; set; }
		protected abstract FrameworkElement CreateFrameworkElement(FrameworkRenderElementContext context);
	}
	/// <summary>
	/// Joins a part of a template to the content presenter of type T above it, and tells each
	/// change of the presenter's properties (null for a new presenter).
	/// </summary>
	public class ContentPartBinder<T> where T : FrameworkElement {
		readonly FrameworkElement owner;
		readonly Action<DependencyPropertyChangedEventArgs?> updated;
		public ContentPartBinder(FrameworkElement owner, Action<DependencyPropertyChangedEventArgs?> updated) {
			this.owner = owner;
			this.updated = updated;
			owner.Loaded += (s, e) => Find();
		}
		public T ContentPresenter { get; private set; }
		void Find() {
			DependencyObject current = VisualTreeHelper.GetParent(owner);
			while(current != null && !(current is T))
				current = VisualTreeHelper.GetParent(current);
			T presenter = (T)current;
			if(presenter == ContentPresenter)
				return;
			ContentPresenter = presenter;
			if(presenter == null)
				return;
			foreach(var field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Where(x => x.FieldType == typeof(DependencyProperty))) {
				var property = (DependencyProperty)field.GetValue(null);
				System.ComponentModel.DependencyPropertyDescriptor.FromProperty(property, typeof(T)).AddValueChanged(presenter, (s, e) => updated(new DependencyPropertyChangedEventArgs(property, null, presenter.GetValue(property))));
			}
			updated(null);
		}
	}
}
