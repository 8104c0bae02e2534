// Stand-in for an outside library (the Xpf.Bars namespace: menus and bars) that can't be had
// here: only the members that the scheduler's files call, written from those calls, on WPF's own
// context menu.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Xpf.Bars {
	/// <summary>
	/// A popup menu: here a plain WPF context menu.
	/// </summary>
	public class BarPopupBase : ContextMenu {
		/// <summary>
		/// The menu opens: a handler may cancel it, and it closes at once.
		/// </summary>
		public event CancelEventHandler Opening;
		protected override void OnOpened(RoutedEventArgs e) {
			var args = new CancelEventArgs();
			Opening?.Invoke(this, args);
			if(args.Cancel) {
				IsOpen = false;
				return;
			}
			base.OnOpened(e);
		}
	}
	/// <summary>
	/// Makes an element the scope in which bars and menus find each other by name.
	/// </summary>
	public static class BarNameScope {
		public static readonly DependencyProperty IsScopeOwnerProperty = DependencyProperty.RegisterAttached("IsScopeOwner", typeof(bool), typeof(BarNameScope), new PropertyMetadata(false));
	}
	/// <summary>
	/// Attaches a popup menu to an element, with where and against what it opens.
	/// </summary>
	public static class BarManager {
		public static readonly DependencyProperty DXContextMenuProperty = DependencyProperty.RegisterAttached("DXContextMenu", typeof(BarPopupBase), typeof(BarManager), new PropertyMetadata(null, OnDXContextMenuChanged));
		public static readonly DependencyProperty DXContextMenuPlacementProperty = DependencyProperty.RegisterAttached("DXContextMenuPlacement", typeof(PlacementMode), typeof(BarManager), new PropertyMetadata(PlacementMode.MousePoint, OnPlacementChanged));
		public static readonly DependencyProperty DXContextMenuPlacementTargetProperty = DependencyProperty.RegisterAttached("DXContextMenuPlacementTarget", typeof(UIElement), typeof(BarManager), new PropertyMetadata(null, OnPlacementChanged));
		public static void SetDXContextMenu(DependencyObject element, BarPopupBase value) {
			element.SetValue(DXContextMenuProperty, value);
		}
		public static BarPopupBase GetDXContextMenu(DependencyObject element) {
			return (BarPopupBase)element.GetValue(DXContextMenuProperty);
		}
		public static void SetDXContextMenuPlacement(DependencyObject element, PlacementMode value) {
			element.SetValue(DXContextMenuPlacementProperty, value);
		}
		public static void SetDXContextMenuPlacementTarget(DependencyObject element, UIElement value) {
			element.SetValue(DXContextMenuPlacementTargetProperty, value);
		}
		static void OnDXContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			FrameworkElement element = d as FrameworkElement;
			if(element == null)
				return;
			element.ContextMenu = (ContextMenu)e.NewValue;
			element.ContextMenuOpening -= OnContextMenuOpening;
			element.ContextMenuOpening += OnContextMenuOpening;
		}
		/// <summary>
		/// WPF places an element's menu by the element's ContextMenuService values, not by the
		/// menu's own: the placement set here goes there. A menu opened from the keyboard opens
		/// against its placement target (centred on it unless a placement is set); one opened by
		/// the mouse opens at the mouse.
		/// </summary>
		static void OnPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			DependencyProperty property = e.Property == DXContextMenuPlacementProperty ? ContextMenuService.PlacementProperty : ContextMenuService.PlacementTargetProperty;
			if(d.ReadLocalValue(e.Property) == DependencyProperty.UnsetValue)
				d.ClearValue(property);
			else
				d.SetValue(property, e.NewValue);
		}
		static void OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
			if(e.CursorLeft < 0)
				return;
			DependencyObject d = (DependencyObject)sender;
			d.ClearValue(ContextMenuService.PlacementProperty);
			d.ClearValue(ContextMenuService.PlacementTargetProperty);
		}
	}
	/// <summary>
	/// Something done to the element that a controller behavior acts on, such as a menu that
	/// gets items.
	/// </summary>
	public interface IControllerAction {
		void Execute(DependencyObject context);
	}
	public enum ActionExecutionMode {
		ByName,
		Forced
	}
	/// <summary>
	/// Runs the controller's actions when the event it names comes; once only, when asked.
	/// </summary>
	public class ActionTrigger {
		public string EventName { get; set; }
		public bool ExecuteOnce { get; set; }
	}
	/// <summary>
	/// Runs its actions on the element that it is attached to: at once when attached, or on the
	/// events of its triggers. ByName runs them on the element itself, Forced as well on a menu
	/// opened later.
	/// </summary>
	public class ControllerBehavior : Behavior<DependencyObject> {
		public static readonly DependencyProperty ActionsProperty = DependencyProperty.Register("Actions", typeof(ObservableCollection<IControllerAction>), typeof(ControllerBehavior), new PropertyMetadata(null));
		public ControllerBehavior() {
			SetValue(ActionsProperty, new ObservableCollection<IControllerAction>());
		}
		public ObservableCollection<IControllerAction> Actions {
			get { return (ObservableCollection<IControllerAction>)GetValue(ActionsProperty); }
			set { SetValue(ActionsProperty, value); }
		}
		public ActionExecutionMode ExecutionMode { get; set; }
		public Collection<ActionTrigger> Triggers { get; } = new Collection<ActionTrigger>();
		protected override void OnAttached() {
			base.OnAttached();
			if(Triggers.Count == 0) {
				Execute();
				return;
			}
			foreach(ActionTrigger trigger in Triggers) {
				var eventInfo = AssociatedObject.GetType().GetEvent(trigger.EventName);
				if(eventInfo == null || eventInfo.EventHandlerType != typeof(CancelEventHandler))
					continue;
				ActionTrigger current = trigger;
				bool done = false;
				CancelEventHandler handler = (s, e) => {
					if(current.ExecuteOnce && done)
						return;
					done = true;
					Execute();
				};
				eventInfo.AddEventHandler(AssociatedObject, handler);
			}
		}
		void Execute() {
			if(Actions == null)
				return;
			foreach(IControllerAction action in Actions)
				action.Execute(AssociatedObject);
		}
	}
	/// <summary>
	/// Tints the image of an element in a colour, while enabled: here it keeps the colour and
	/// the switch for the renderer.
	/// </summary>
	public static class ImageColorizer {
		public static readonly DependencyProperty ColorProperty = DependencyProperty.RegisterAttached("Color", typeof(System.Windows.Media.Color), typeof(ImageColorizer), new PropertyMetadata(System.Windows.Media.Colors.Transparent));
		public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ImageColorizer), new PropertyMetadata(false));
		public static void SetColor(DependencyObject element, System.Windows.Media.Color value) {
			element.SetValue(ColorProperty, value);
		}
		public static void SetIsEnabled(DependencyObject element, bool value) {
			element.SetValue(IsEnabledProperty, value);
		}
	}
}
