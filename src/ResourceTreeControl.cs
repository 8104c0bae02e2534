/*
 * Shows scheduler resource items as a tree grouped under group nodes, hosted in a tree list taken
 * from the control template. OnApplyTemplate finds PART_TreeList and PART_Root, hooks right-click
 * handling on the root and builds a GroupedTreeBehavior from the data field properties and
 * Scheduler.ResourceItems. Changing Scheduler, GroupsSource, RootValue or any of the seven
 * field-name properties tears that behavior down and builds a new one. The caption unbound column
 * is filled and written back through OnCustomUnboundColumnData. The row context menu becomes a
 * logical child, raises RowContextMenuShowing when it opens and runs RowContextMenuActions through
 * a controller behavior bound back to this control.
 */
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Mvvm.Native;
using DevExpress.XtraScheduler;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.LayoutControl;
namespace DevExpress.Xpf.Scheduling {
	[DevExpress.Utils.ToolboxTabName("DX.19.1: Scheduling"), DXToolboxBrowsable]
	public class ResourceTreeControl : SchedulerControlBase {
		/// <summary>
		/// Attached, inherited property that lets elements inside the control reach the owning
		/// ResourceTreeControl; the constructor sets it on the control itself so the value flows
		/// down from here.
		/// </summary>
		public static readonly DependencyProperty ResourceTreeProperty;
		/// <summary>
		/// The TreeList and TreeView keys stay private, so only OnApplyTemplate can set these
		/// read-only properties.
		/// </summary>
		static readonly DependencyPropertyKey TreeListPropertyKey;
		static readonly DependencyPropertyKey TreeViewPropertyKey;
		public static readonly DependencyProperty TreeListProperty;
		public static readonly DependencyProperty TreeViewProperty;
		public TreeListControl TreeList { get { return (TreeListControl)this.GetValue(TreeListProperty); } private set { this.SetValue(TreeListPropertyKey, value); } }
		public TreeListView TreeView { get { return (TreeListView)this.GetValue(TreeViewProperty); } private set { this.SetValue(TreeViewPropertyKey, value); } }
		public static readonly DependencyProperty SchedulerProperty;
		public static readonly DependencyProperty CommandsProperty;
		public static readonly DependencyProperty GroupsSourceProperty;
		public static readonly DependencyProperty GroupKeyFieldNameProperty;
		public static readonly DependencyProperty GroupParentFieldNameProperty;
		public static readonly DependencyProperty GroupCaptionFieldNameProperty;
		public static readonly DependencyProperty GroupCheckBoxFieldNameProperty;
		public static readonly DependencyProperty ItemGroupFieldNameProperty;
		public static readonly DependencyProperty ItemCheckBoxFieldNameProperty;
		public static readonly DependencyProperty ItemCaptionFieldNameProperty;
		public static readonly DependencyProperty RootValueProperty;
		public static readonly DependencyProperty AllowEditingProperty;
		public static readonly DependencyProperty AllowDragDropProperty;
		public static readonly DependencyProperty AllowResourceCreateProperty;
		public static readonly DependencyProperty AllowResourceDeleteProperty;
		public static readonly DependencyProperty AllowGroupCreateProperty;
		public static readonly DependencyProperty AllowGroupDeleteProperty;
		public static readonly DependencyProperty ShowBorderProperty;
		public static readonly DependencyProperty AutoExpandAllNodesProperty;
		public static readonly DependencyProperty ShowSearchPanelModeProperty;
		public static readonly DependencyProperty RowContextMenuProperty;
		public static readonly DependencyProperty GroupCellTemplateProperty;
		public static readonly DependencyProperty ResourceCellTemplateProperty;
		/// <summary>
		/// Read-only value recomputed by UpdateActualCellTemplateSelector whenever
		/// GroupCellTemplate or ResourceCellTemplate changes.
		/// </summary>
		static readonly DependencyPropertyKey ActualCellTemplateSelectorPropertyKey;
		public static readonly DependencyProperty ActualCellTemplateSelectorProperty;
		public static readonly DependencyProperty NewResourceTextProperty;
		public static readonly DependencyProperty NewGroupTextProperty;
		public static readonly DependencyProperty TreeListControlStyleProperty;
		public static readonly DependencyProperty TreeListViewStyleProperty;
		public static ResourceTreeControl GetResourceTree(DependencyObject obj) {
			return (ResourceTreeControl)obj.GetValue(ResourceTreeProperty);
		}
		public static void SetResourceTree(DependencyObject obj, ResourceTreeControl value) {
			obj.SetValue(ResourceTreeProperty, value);
		}
		/// <summary>
		/// Properties that shape the tree's data get a change callback that calls
		/// InvalidateTreeList. The Allow*, ShowBorder, AutoExpandAllNodes, text and style
		/// properties get none, so changing them never rebuilds the tree. Commands is kept in step
		/// through SchedulerComponentHelper, both on change and on coercion. The item field names
		/// default to "Group", "Visible" and "Caption", and each Allow* option defaults to true.
		/// </summary>
		static ResourceTreeControl() {
			DependencyPropertyRegistrator<ResourceTreeControl>.New()
				.OverrideDefaultStyleKey()
				.OverrideMetadata(BarNameScope.IsScopeOwnerProperty, true)
				.RegisterAttached<DependencyObject, ResourceTreeControl>(x => GetResourceTree(x), out ResourceTreeProperty, null, null, FrameworkPropertyMetadataOptions.Inherits)
				.RegisterReadOnly(x => x.TreeList, out TreeListPropertyKey, out TreeListProperty, null)
				.RegisterReadOnly(x => x.TreeView, out TreeViewPropertyKey, out TreeViewProperty, null)
				.Register(x => x.Scheduler, out SchedulerProperty, null,
					x => { x.InvalidateTreeList(); })
				.Register(x => x.Commands, out CommandsProperty, null,
					(x, oldValue, newValue) => { SchedulerComponentHelper.OnPropertyChanged(x, oldValue, newValue); },
					(x, value) => { return SchedulerComponentHelper.CoerceProperty(x, value, false); })
				.Register(x => x.GroupsSource, out GroupsSourceProperty, null,
					(x, oldValue, newValue) => { x.InvalidateTreeList(); })
				.Register(x => x.GroupKeyFieldName, out GroupKeyFieldNameProperty, null,
					x => { x.InvalidateTreeList(); })
				.Register(x => x.GroupParentFieldName, out GroupParentFieldNameProperty, null,
					x => { x.InvalidateTreeList(); })
				.Register(x => x.GroupCaptionFieldName, out GroupCaptionFieldNameProperty, null,
					x => { x.InvalidateTreeList(); })
				.Register(x => x.GroupCheckBoxFieldName, out GroupCheckBoxFieldNameProperty, null,
					x => { x.InvalidateTreeList(); })
				.Register(x => x.ItemGroupFieldName, out ItemGroupFieldNameProperty, "Group",
					x => { x.InvalidateTreeList(); })
				.Register(x => x.ItemCheckBoxFieldName, out ItemCheckBoxFieldNameProperty, "Visible",
					x => { x.InvalidateTreeList(); })
				.Register(x => x.ItemCaptionFieldName, out ItemCaptionFieldNameProperty, "Caption",
					x => { x.InvalidateTreeList(); })
				.Register(x => x.RootValue, out RootValueProperty, null,
					x => { x.InvalidateTreeList(); })
				.Register(x => x.AllowEditing, out AllowEditingProperty, true)
				.Register(x => x.AllowDragDrop, out AllowDragDropProperty, true)
				.Register(x => x.AllowResourceCreate, out AllowResourceCreateProperty, true)
				.Register(x => x.AllowResourceDelete, out AllowResourceDeleteProperty, true)
				.Register(x => x.AllowGroupCreate, out AllowGroupCreateProperty, true)
				.Register(x => x.AllowGroupDelete, out AllowGroupDeleteProperty, true)
				.Register(x => x.ShowBorder, out ShowBorderProperty, true)
				.Register(x => x.AutoExpandAllNodes, out AutoExpandAllNodesProperty, true)
				.Register(x => x.ShowSearchPanelMode, out ShowSearchPanelModeProperty, ShowSearchPanelMode.Default)
				.Register(x => x.RowContextMenu, out RowContextMenuProperty, null,
					(x, oldValue, newValue) => { x.OnRowContextMenuChanged(oldValue, newValue); })
				.Register(x => x.GroupCellTemplate, out GroupCellTemplateProperty, null,
					x => { x.UpdateActualCellTemplateSelector(); })
				.Register(x => x.ResourceCellTemplate, out ResourceCellTemplateProperty, null,
					x => { x.UpdateActualCellTemplateSelector(); })
				.RegisterReadOnly(x => x.ActualCellTemplateSelector, out ActualCellTemplateSelectorPropertyKey, out ActualCellTemplateSelectorProperty, null)
				.Register(x => x.NewResourceText, out NewResourceTextProperty, null)
				.Register(x => x.NewGroupText, out NewGroupTextProperty, null)
				.Register(x => x.TreeListControlStyle, out TreeListControlStyleProperty, null)
				.Register(x => x.TreeListViewStyle, out TreeListViewStyleProperty, null);
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlScheduler"), Category("Scheduler")]
		public SchedulerControl Scheduler {
			get { return (SchedulerControl)this.GetValue(SchedulerProperty); }
			set { this.SetValue(SchedulerProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlCommands")]
		public ResourceTreeCommands Commands {
			get { return (ResourceTreeCommands)this.GetValue(CommandsProperty); }
			set { this.SetValue(CommandsProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlGroupsSource"), Category("Data")]
		public IEnumerable GroupsSource {
			get { return (IEnumerable)this.GetValue(GroupsSourceProperty); }
			set { this.SetValue(GroupsSourceProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlGroupKeyFieldName"), Category("Data")]
		public string GroupKeyFieldName {
			get { return (string)this.GetValue(GroupKeyFieldNameProperty); }
			set { this.SetValue(GroupKeyFieldNameProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlGroupParentFieldName"), Category("Data")]
		public string GroupParentFieldName {
			get { return (string)this.GetValue(GroupParentFieldNameProperty); }
			set { this.SetValue(GroupParentFieldNameProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlGroupCaptionFieldName"), Category("Data")]
		public string GroupCaptionFieldName {
			get { return (string)this.GetValue(GroupCaptionFieldNameProperty); }
			set { this.SetValue(GroupCaptionFieldNameProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlGroupCheckBoxFieldName"), Category("Data")]
		public string GroupCheckBoxFieldName {
			get { return (string)this.GetValue(GroupCheckBoxFieldNameProperty); }
			set { this.SetValue(GroupCheckBoxFieldNameProperty, value); }
		}
		[Category("Data")]
		public string ItemGroupFieldName {
			get { return (string)this.GetValue(ItemGroupFieldNameProperty); }
			set { this.SetValue(ItemGroupFieldNameProperty, value); }
		}
		[Category("Data")]
		public string ItemCheckBoxFieldName {
			get { return (string)this.GetValue(ItemCheckBoxFieldNameProperty); }
			set { this.SetValue(ItemCheckBoxFieldNameProperty, value); }
		}
		[Category("Data")]
		public string ItemCaptionFieldName {
			get { return (string)this.GetValue(ItemCaptionFieldNameProperty); }
			set { this.SetValue(ItemCaptionFieldNameProperty, value); }
		}
		[Browsable(false)]
		public object RootValue {
			get { return (object)this.GetValue(RootValueProperty); }
			set { this.SetValue(RootValueProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAllowEditing"), Category("Options")]
		public bool AllowEditing {
			get { return (bool)this.GetValue(AllowEditingProperty); }
			set { this.SetValue(AllowEditingProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAllowDragDrop"), Category("Options")]
		public bool AllowDragDrop {
			get { return (bool)this.GetValue(AllowDragDropProperty); }
			set { this.SetValue(AllowDragDropProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAllowResourceCreate"), Category("Options")]
		public bool AllowResourceCreate {
			get { return (bool)this.GetValue(AllowResourceCreateProperty); }
			set { this.SetValue(AllowResourceCreateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAllowResourceDelete"), Category("Options")]
		public bool AllowResourceDelete {
			get { return (bool)this.GetValue(AllowResourceDeleteProperty); }
			set { this.SetValue(AllowResourceDeleteProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAllowGroupCreate"), Category("Options")]
		public bool AllowGroupCreate {
			get { return (bool)this.GetValue(AllowGroupCreateProperty); }
			set { this.SetValue(AllowGroupCreateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAllowGroupDelete"), Category("Options")]
		public bool AllowGroupDelete {
			get { return (bool)this.GetValue(AllowGroupDeleteProperty); }
			set { this.SetValue(AllowGroupDeleteProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlShowBorder"), Category("Options")]
		public bool ShowBorder {
			get { return (bool)this.GetValue(ShowBorderProperty); }
			set { this.SetValue(ShowBorderProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlAutoExpandAllNodes"), Category("Options")]
		public bool AutoExpandAllNodes {
			get { return (bool)this.GetValue(AutoExpandAllNodesProperty); }
			set { this.SetValue(AutoExpandAllNodesProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlShowSearchPanelMode")]
		public ShowSearchPanelMode ShowSearchPanelMode {
			get { return (ShowSearchPanelMode)this.GetValue(ShowSearchPanelModeProperty); }
			set { this.SetValue(ShowSearchPanelModeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlRowContextMenu")]
		public BarPopupBase RowContextMenu {
			get { return (BarPopupBase)this.GetValue(RowContextMenuProperty); }
			set { this.SetValue(RowContextMenuProperty, value); }
		}
		/// <summary>
		/// Actions of the behavior attached to this control in the constructor. The menu's own
		/// controller behavior binds to this property by name, so both share one collection.
		/// </summary>
		public ObservableCollection<IControllerAction> RowContextMenuActions { get { return rowContextMenuControllerBehavior.Actions; } }
		readonly ControllerBehavior rowContextMenuControllerBehavior;
		[Browsable(false)]
		public DataTemplate GroupCellTemplate {
			get { return (DataTemplate)this.GetValue(GroupCellTemplateProperty); }
			set { this.SetValue(GroupCellTemplateProperty, value); }
		}
		[Browsable(false)]
		public DataTemplate ResourceCellTemplate {
			get { return (DataTemplate)this.GetValue(ResourceCellTemplateProperty); }
			set { this.SetValue(ResourceCellTemplateProperty, value); }
		}
		/// <summary>
		/// Null when neither cell template is set. Otherwise it is a CellContentTemplateSelector
		/// that holds the two templates current at the time it was built.
		/// </summary>
		public DataTemplateSelector ActualCellTemplateSelector {
			get { return (DataTemplateSelector)this.GetValue(ActualCellTemplateSelectorProperty); }
			private set { this.SetValue(ActualCellTemplateSelectorPropertyKey, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlNewResourceText")]
		public string NewResourceText {
			get { return (string)this.GetValue(NewResourceTextProperty); }
			set { this.SetValue(NewResourceTextProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlNewGroupText")]
		public string NewGroupText {
			get { return (string)this.GetValue(NewGroupTextProperty); }
			set { this.SetValue(NewGroupTextProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlTreeListControlStyle")]
		public Style TreeListControlStyle {
			get { return (Style)this.GetValue(TreeListControlStyleProperty); }
			set { this.SetValue(TreeListControlStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("ResourceTreeControlTreeListViewStyle")]
		public Style TreeListViewStyle {
			get { return (Style)this.GetValue(TreeListViewStyleProperty); }
			set { this.SetValue(TreeListViewStyleProperty, value); }
		}
		/// <summary>
		/// Each of the four events bubbles, so handlers on ancestor elements also receive them.
		/// </summary>
		public static readonly RoutedEvent CreateResourceSourceObjectEvent =
			EventManager.RegisterRoutedEvent("CreateResourceSourceObject", RoutingStrategy.Bubble, typeof(CreateResourceSourceObjectEventHandler), typeof(ResourceTreeControl));
		public static readonly RoutedEvent CreateGroupSourceObjectEvent =
			EventManager.RegisterRoutedEvent("CreateGroupSourceObject", RoutingStrategy.Bubble, typeof(CreateGroupSourceObjectEventHandler), typeof(ResourceTreeControl));
		public static readonly RoutedEvent InitNewResourceEvent =
			EventManager.RegisterRoutedEvent("InitNewResource", RoutingStrategy.Bubble, typeof(ResourceItemEventHandler), typeof(ResourceTreeControl));
		public static readonly RoutedEvent RowContextMenuShowingEvent =
			EventManager.RegisterRoutedEvent("RowContextMenuShowing", RoutingStrategy.Bubble, typeof(ResourceTreeRowContextMenuShowingEventHandler), typeof(ResourceTreeControl));
		[Category("Events")]
		public event CreateResourceSourceObjectEventHandler CreateResourceSourceObject {
			add { AddHandler(CreateResourceSourceObjectEvent, value); }
			remove { RemoveHandler(CreateResourceSourceObjectEvent, value); }
		}
		[Category("Events")]
		public event CreateGroupSourceObjectEventHandler CreateGroupSourceObject {
			add { AddHandler(CreateGroupSourceObjectEvent, value); }
			remove { RemoveHandler(CreateGroupSourceObjectEvent, value); }
		}
		[Category("Events")]
		public event ResourceItemEventHandler InitNewResource {
			add { AddHandler(InitNewResourceEvent, value); }
			remove { RemoveHandler(InitNewResourceEvent, value); }
		}
		[Category("Events")]
		public event ResourceTreeRowContextMenuShowingEventHandler RowContextMenuShowing {
			add { AddHandler(RowContextMenuShowingEvent, value); }
			remove { RemoveHandler(RowContextMenuShowingEvent, value); }
		}
		/// <summary>
		/// Names the template parts and the unbound column looks for. Renaming one here without
		/// changing the template breaks the lookup or the caption column.
		/// </summary>
		internal const string PART_TreeList = "PART_TreeList";
		internal const string PART_CaptionUnboundColumn = "PART_CaptionUnboundColumn";
		internal const string PART_Root = "PART_Root";
		/// <summary>
		/// Setting the attached ResourceTree property to itself lets inheritance hand this control
		/// to its template children. The row-menu behavior created here runs its actions by name.
		/// </summary>
		public ResourceTreeControl() {
			ResourceTreeControl.SetResourceTree(this, this);
			SchedulerComponentHelper.InitProperty(this, CommandsProperty, Commands, false);
			rowContextMenuControllerBehavior = new ControllerBehavior() { ExecutionMode = ActionExecutionMode.ByName };
			((IAttachableObject)rowContextMenuControllerBehavior).Attach(this);
		}
		/// <summary>
		/// Public entry point that rebuilds the grouped tree from the current property values.
		/// </summary>
		public void RefreshData() {
			InvalidateTreeList();
		}
		/// <summary>
		/// Hooks on the previous root and tree view are removed first, while Root and TreeView
		/// still point at the old parts. The new parts are then taken from the template, and the
		/// root and tree are initialised again. TreeView is null whenever PART_TreeList is missing.
		/// </summary>
		public override void OnApplyTemplate() {
			ClearRoot();
			ClearTreeList();
			base.OnApplyTemplate();
			TreeList = (TreeListControl)GetTemplateChild(PART_TreeList);
			TreeView = TreeList == null ? null : TreeList.View;
			Root = (FrameworkElement)GetTemplateChild(PART_Root);
			InitRoot();
			InitTreeList();
		}
		/// <summary>
		/// Clearing before initialising ensures the view never holds two GroupedTreeBehavior
		/// instances or a doubled CustomUnboundColumnData subscription.
		/// </summary>
		void InvalidateTreeList() {
			ClearTreeList();
			InitTreeList();
		}
		/// <summary>
		/// The behavior currently attached to TreeView. It is null before the first build and after
		/// ClearTreeList.
		/// </summary>
		internal GroupedTreeBehavior GroupedTreeBehavior { get; private set; }
		/// <summary>
		/// Property changes made before the template is applied, or while Scheduler is null, land
		/// here and return at once. OnApplyTemplate or a later change then performs the build. Each
		/// call creates a fresh behavior from the present property values instead of updating the
		/// old one.
		/// </summary>
		void InitTreeList() {
			if(TreeView == null || Scheduler == null) return;
			TreeView.RootValue = RootValue;
			GroupedTreeBehavior = new GroupedTreeBehavior();
			GroupedTreeBehavior.AutoExpandAllNodes = AutoExpandAllNodes;
			GroupedTreeBehavior.GroupsSource = GroupsSource;
			GroupedTreeBehavior.GroupKeyFieldName = GroupKeyFieldName;
			GroupedTreeBehavior.GroupParentFieldName = GroupParentFieldName;
			GroupedTreeBehavior.GroupCheckBoxFieldName = GroupCheckBoxFieldName;
			GroupedTreeBehavior.GroupCaptionFieldName = GroupCaptionFieldName;
			GroupedTreeBehavior.ItemsSource = Scheduler.ResourceItems;
			GroupedTreeBehavior.ItemGroupFieldName = ItemGroupFieldName;
			GroupedTreeBehavior.ItemCheckBoxFieldName = ItemCheckBoxFieldName;
			GroupedTreeBehavior.ItemCaptionFieldName = ItemCaptionFieldName;
			// The behavior is configured fully before it is attached, so it sees the final sources
			// and field names as soon as it attaches.
			Interaction.GetBehaviors(TreeView).Add(GroupedTreeBehavior);
			// The caption column is unbound, so its values come only from this handler.
			TreeView.CustomUnboundColumnData += OnCustomUnboundColumnData;
		}
		/// <summary>
		/// The event handler is removed even when no behavior exists. Removing a delegate that was
		/// never added has no effect in C#.
		/// </summary>
		void ClearTreeList() {
			if(TreeView == null) return;
			TreeView.CustomUnboundColumnData -= OnCustomUnboundColumnData;
			if(GroupedTreeBehavior == null) return;
			Interaction.GetBehaviors(TreeView).Remove(GroupedTreeBehavior);
			GroupedTreeBehavior = null;
		}
		/// <summary>
		/// Only the PART_CaptionUnboundColumn column is served. For a group node, the value read or
		/// written is Caption when GroupsSource is set and Id when it is null; for a resource item
		/// it is always Caption. Writes use "as string", so a non-string value stores null in
		/// Caption, while Id takes the raw value.
		/// </summary>
		void OnCustomUnboundColumnData(object sender, TreeListUnboundColumnDataEventArgs e) {
			if(e.Column.FieldName != PART_CaptionUnboundColumn) return;
			TreeGroup group = e.Node as TreeGroup;
			TreeItem item = e.Node as TreeItem;
			if(e.IsSetData) {
				if(group != null) {
					if(GroupsSource != null)
						group.Caption = e.Value as string;
					else
						group.Id = e.Value;
				}
				else if(item != null)
					item.Caption = e.Value as string;
			}
			else if(e.IsGetData) {
				// Reading mirrors writing. With GroupsSource null, a group whose Id is 3 shows 3
				// in the caption column, and typing "A" there sets its Id to "A".
				if(group != null) {
					if(GroupsSource != null)
						e.Value = group.Caption;
					else
						e.Value = group.Id;
				}
				else if(item != null)
					e.Value = item.Caption;
			}
		}
		/// <summary>
		/// Leaving the selector null when both templates are missing lets the tree list use its own
		/// cell content. Once either template is set, the other falls back to the default editor
		/// template.
		/// </summary>
		void UpdateActualCellTemplateSelector() {
			if(GroupCellTemplate == null && ResourceCellTemplate == null) {
				ActualCellTemplateSelector = null;
			}
			else {
				ActualCellTemplateSelector = new CellContentTemplateSelector(GroupCellTemplate, ResourceCellTemplate);
			}
		}
		/// <summary>
		/// Picks a cell template by row type: ResourceItem rows get the resource template and every
		/// other row, such as a group, gets the group template.
		/// </summary>
		class CellContentTemplateSelector : DataTemplateSelector {
			static DataTemplate defaultCellTemplate;
			/// <summary>
			/// Built on first use and cached in a static field, so every selector instance shares
			/// one template. It shows a TextEdit named PART_Editor.
			/// </summary>
			static DataTemplate GetDefaultCellTemplate() {
				if(defaultCellTemplate != null) 
					return defaultCellTemplate;
				var field = new FrameworkElementFactory(typeof(TextEdit));
				field.Name = "PART_Editor";
				defaultCellTemplate = new DataTemplate() { VisualTree = field };
				return defaultCellTemplate;
			}
			DataTemplate groupCellTemplate;
			DataTemplate resourceCellTemplate;
			public CellContentTemplateSelector(DataTemplate groupCellTemplate, DataTemplate resourceCellTemplate) {
				this.groupCellTemplate = groupCellTemplate;
				this.resourceCellTemplate = resourceCellTemplate;
			}
			public override DataTemplate SelectTemplate(object item, DependencyObject container) {
				// The cast assumes the tree list passes GridCellData as the item; any other item
				// type throws InvalidCastException.
				GridCellData d = (GridCellData)item;
				if(d.RowData.Row is ResourceItem)
					return resourceCellTemplate ?? GetDefaultCellTemplate();
				return groupCellTemplate ?? GetDefaultCellTemplate();
			}
		}
		/// <summary>
		/// Adding the menu to the logical tree lets inherited values, ResourceTree among them,
		/// reach it. The old menu is fully unhooked, including its controller behavior and Opening
		/// handler, before the new one is hooked.
		/// </summary>
		void OnRowContextMenuChanged(BarPopupBase oldValue, BarPopupBase newValue) {
			if(oldValue != null) {
				RemoveLogicalChildCore(oldValue);
				ClearMenuControllerBehavior(oldValue);
				oldValue.Opening -= OnRowContextMenuOpening;
			}
			if(newValue != null) {
				AddLogicalChildCore(newValue);
				SetMenuControllerBehavior(newValue);
				newValue.Opening += OnRowContextMenuOpening;
			}
		}
		/// <summary>
		/// Marker subclass that lets ClearMenuControllerBehavior find the behavior this control
		/// added, among any others attached to the menu.
		/// </summary>
		class ContextMenuControllerBehavior : ControllerBehavior { }
		/// <summary>
		/// The behavior's Actions are bound to RowContextMenuActions on this control, so actions
		/// added to that collection later still reach the menu. With ExecuteOnce, the actions run
		/// on the first Opening of the menu only, and in Forced mode.
		/// </summary>
		void SetMenuControllerBehavior(BarPopupBase menu) {
			var behavior = new ContextMenuControllerBehavior();
			string targetName = ExpressionHelper.GetPropertyName<ObservableCollection<IControllerAction>>(() => RowContextMenuActions);
			BindingOperations.SetBinding(behavior, ControllerBehavior.ActionsProperty, new Binding(targetName) { Source = this });
			behavior.Triggers.Add(new ActionTrigger() { EventName = "Opening", ExecuteOnce = true });
			behavior.ExecutionMode = ActionExecutionMode.Forced;
			Interaction.GetBehaviors(menu).Add(behavior);
		}
		void ClearMenuControllerBehavior(BarPopupBase menu) {
			// First() throws if the menu has no such behavior. That cannot happen here, because
			// OnRowContextMenuChanged calls this only for a menu that went through
			// SetMenuControllerBehavior.
			ContextMenuControllerBehavior behavior = Interaction.GetBehaviors(menu).OfType<ContextMenuControllerBehavior>().First();
			Interaction.GetBehaviors(menu).Remove(behavior);
			// Clearing the binding after removal detaches the behavior from this control's action
			// collection.
			BindingOperations.ClearBinding(behavior, ControllerBehavior.ActionsProperty);
		}
		/// <summary>
		/// Handlers of RowContextMenuShowing can stop the menu from opening by setting Cancel,
		/// which is copied back to the Opening arguments.
		/// </summary>
		void OnRowContextMenuOpening(object sender, CancelEventArgs e) {
			ResourceTreeRowContextMenuShowingEventArgs args = new ResourceTreeRowContextMenuShowingEventArgs((BarPopupBase)sender);
			RaiseRowContextMenuShowing(args);
			e.Cancel = args.Cancel;
		}
		/// <summary>
		/// Element from PART_Root that carries the right-click hook and the DX context menu. It may
		/// be null when the template has no such part.
		/// </summary>
		internal FrameworkElement Root { get; private set; }
		void InitRoot() {
			if(Root != null)
				Root.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
		}
		/// <summary>
		/// Also removes any context menu assigned during a previous right-click, so the old root
		/// keeps no menu.
		/// </summary>
		void ClearRoot() {
			if(Root != null) {
				BarManager.SetDXContextMenu(Root, null);
				Root.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
			}
		}
		/// <summary>
		/// Runs in the preview phase, before the menu is shown, and decides whether the
		/// right-clicked spot gets RowContextMenu. Over a row the menu is assigned. Over a row
		/// indent the focused node is cleared first, so the menu opens with no row focused.
		/// Anywhere else the menu is removed and nothing appears.
		/// </summary>
		void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
			TreeListViewHitInfo hitInfo = TreeView.CalcHitInfo(e.OriginalSource as DependencyObject);
			if(hitInfo.HitTest == TreeListViewHitTest.Row) {
				BarManager.SetDXContextMenu(Root, RowContextMenu);
			} else if(hitInfo.HitTest == TreeListViewHitTest.RowIndent) {
				TreeView.FocusedNode = null;
				BarManager.SetDXContextMenu(Root, RowContextMenu);
			} else {
				BarManager.SetDXContextMenu(Root, null);
			}
		}
		/// <summary>
		/// Raising points for the routed events. Subclasses may override them to add work around
		/// RaiseEvent; in this class only RaiseRowContextMenuShowing is called, from the menu's
		/// Opening handler.
		/// </summary>
		protected internal virtual void RaiseCreateResourceSourceObject(CreateResourceSourceObjectEventArgs e) {
			RaiseEvent(e);
		}
		protected internal virtual void RaiseCreateGroupSourceObject(CreateGroupSourceObjectEventArgs e) {
			RaiseEvent(e);
		}
		protected internal virtual void RaiseInitNewResource(ResourceItemEventArgs e) {
			RaiseEvent(e);
		}
		protected internal virtual void RaiseRowContextMenuShowing(ResourceTreeRowContextMenuShowingEventArgs e) {
			RaiseEvent(e);
		}
	}
}
