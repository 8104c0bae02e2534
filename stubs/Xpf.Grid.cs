// Stand-in for an outside library (the Xpf.Grid namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid {
	/// <summary>
	/// Asks whether an action of the user opens a cell's editor.
	/// </summary>
	public class GetIsEditorActivationActionEventArgs : EventArgs {
		public GetIsEditorActivationActionEventArgs(ActivationAction activationAction, KeyEventArgs keyDownEventArgs) {
			ActivationAction = activationAction;
			KeyDownEventArgs = keyDownEventArgs;
			IsActivationAction = true;
		}
		public ActivationAction ActivationAction { get; private set; }
		public KeyEventArgs KeyDownEventArgs { get; private set; }
		public bool IsActivationAction { get; set; }
	}
	/// <summary>
	/// The view of a grid: a key pressed on its grid asks it whether the key opens the focused
	/// cell's editor.
	/// </summary>
	public class DataViewBase : Control {
		public event EventHandler<GetIsEditorActivationActionEventArgs> GetIsEditorActivationAction;
		/// <summary>
		/// Whether the key opens an editor, as the handlers answer; a key opens one unless they say no.
		/// </summary>
		internal bool IsEditorActivationKey(KeyEventArgs e) {
			var args = new GetIsEditorActivationActionEventArgs(ActivationAction.KeyDown, e);
			GetIsEditorActivationAction?.Invoke(this, args);
			return args.IsActivationAction;
		}
	}
	/// <summary>
	/// A grid of rows: here WPF's own data grid, with the view that finds its row elements and
	/// is asked about the keys pressed on it. Each row holds its cells in a CellsControl.
	/// </summary>
	public class GridControl : DataGrid {
		public GridControl() {
			View = new TableView(this);
			var border = new FrameworkElementFactory(typeof(Border));
			border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
			border.AppendChild(new FrameworkElementFactory(typeof(CellsControl)));
			RowStyle = new Style(typeof(DataGridRow));
			RowStyle.Setters.Add(new Setter(TemplateProperty, new ControlTemplate(typeof(DataGridRow)) { VisualTree = border }));
		}
		public TableView View { get; private set; }
		public int VisibleRowCount { get { return Items.Count; } }
		/// <summary>
		/// A key that the view says opens no editor is left to the elements around the grid.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if(View.IsEditorActivationKey(e))
				base.OnKeyDown(e);
		}
		/// <summary>
		/// A copy or a delete that the grid does not do itself (it copies no cells, or is read
		/// only) leaves its key to the elements around the grid.
		/// </summary>
		protected override void OnCanExecuteCopy(CanExecuteRoutedEventArgs args) {
			base.OnCanExecuteCopy(args);
			args.ContinueRouting = !args.CanExecute;
		}
		protected override void OnCanExecuteDelete(CanExecuteRoutedEventArgs e) {
			base.OnCanExecuteDelete(e);
			e.ContinueRouting = !e.CanExecute;
		}
	}
	/// <summary>
	/// The rows of a grid as elements.
	/// </summary>
	public class TableView : DataViewBase {
		readonly GridControl grid;
		public TableView(GridControl grid) {
			this.grid = grid;
		}
		/// <summary>
		/// The element of the row at the handle, or null while the row has none.
		/// </summary>
		public FrameworkElement GetRowElementByRowHandle(int rowHandle) {
			return grid.ItemContainerGenerator.ContainerFromIndex(rowHandle) as FrameworkElement;
		}
	}
	/// <summary>
	/// What a grid row element shows: the item of its row.
	/// </summary>
	public class RowData {
		public RowData(object row) {
			Row = row;
		}
		public object Row { get; private set; }
	}
	/// <summary>
	/// The cells of a grid row: here those of WPF's own data grid.
	/// </summary>
	public class CellsControl : System.Windows.Controls.Primitives.DataGridCellsPresenter {
	}
	public enum ShowSearchPanelMode {
		Default,
		Always,
		Never
	}
	/// <summary>
	/// What a cell of a grid shows: the data of its row.
	/// </summary>
	public class GridCellData {
		public GridCellData(RowData rowData) {
			RowData = rowData;
		}
		public RowData RowData { get; private set; }
		public object Value { get; set; }
	}
	/// <summary>
	/// A tree of rows: here WPF's own tree view, which shows the nodes of its view, each in a
	/// TreeListRow with the node's value of the unbound column that UnboundColumnFieldName names.
	/// </summary>
	public class TreeListControl : TreeView {
		public TreeListControl() {
			View = new TreeListView(this);
		}
		public TreeListView View { get; private set; }
		public string UnboundColumnFieldName { get; set; }
		protected override DependencyObject GetContainerForItemOverride() {
			return new TreeListRow(this);
		}
	}
	/// <summary>
	/// A row of a tree list: its cell holds the node's value of the tree's unbound column, asked
	/// of the view; the rows under it are rows of the same tree. It is expanded when the view
	/// expands all its nodes.
	/// </summary>
	public class TreeListRow : TreeViewItem {
		public static readonly DependencyProperty CellDataProperty = DependencyProperty.Register("CellData", typeof(GridCellData), typeof(TreeListRow), new PropertyMetadata(null));
		readonly TreeListControl tree;
		internal TreeListRow(TreeListControl tree) {
			this.tree = tree;
		}
		public GridCellData CellData { get { return (GridCellData)GetValue(CellDataProperty); } }
		/// <summary>
		/// The node that the row shows is its header.
		/// </summary>
		protected override void OnHeaderChanged(object oldHeader, object newHeader) {
			base.OnHeaderChanged(oldHeader, newHeader);
			SetValue(CellDataProperty, new GridCellData(new RowData(newHeader)) { Value = tree.View.GetUnboundColumnValue(tree.UnboundColumnFieldName, newHeader, null, false) });
			if(tree.View.AutoExpandAllNodes)
				IsExpanded = true;
		}
		protected override DependencyObject GetContainerForItemOverride() {
			return new TreeListRow(tree);
		}
	}
	public enum TreeListViewHitTest {
		None,
		Row,
		RowIndent
	}
	/// <summary>
	/// What a point of a tree list is on.
	/// </summary>
	public class TreeListViewHitInfo {
		public TreeListViewHitInfo(TreeListViewHitTest hitTest) {
			HitTest = hitTest;
		}
		public TreeListViewHitTest HitTest { get; private set; }
	}
	/// <summary>
	/// The view of a tree list: its nodes, the node focused, the parent value that marks the top
	/// nodes, whether all nodes are expanded, and the values of its unbound column, asked of a
	/// handler.
	/// </summary>
	public class TreeListView : DataViewBase {
		readonly TreeListControl tree;
		public TreeListView(TreeListControl tree) {
			this.tree = tree;
		}
		public object RootValue { get; set; }
		public bool AutoExpandAllNodes { get; set; }
		public IEnumerable ItemsSource {
			get { return tree.ItemsSource; }
			set { tree.ItemsSource = value; }
		}
		public object FocusedNode { get; set; }
		public event EventHandler<TreeList.TreeListUnboundColumnDataEventArgs> CustomUnboundColumnData;
		/// <summary>
		/// The value of the unbound column of a node: asked (value null) or given.
		/// </summary>
		public object GetUnboundColumnValue(string fieldName, object node, object value, bool isSetData) {
			var args = new TreeList.TreeListUnboundColumnDataEventArgs(new TreeList.TreeListColumn(fieldName), node, value, isSetData);
			CustomUnboundColumnData?.Invoke(this, args);
			return args.Value;
		}
		/// <summary>
		/// A row when the element is in one of the tree's items, none otherwise.
		/// </summary>
		public TreeListViewHitInfo CalcHitInfo(DependencyObject element) {
			for(DependencyObject current = element; current != null; current = current is Visual ? VisualTreeHelper.GetParent(current) : null) {
				if(current is TreeViewItem)
					return new TreeListViewHitInfo(TreeListViewHitTest.Row);
				if(current == tree)
					break;
			}
			return new TreeListViewHitInfo(TreeListViewHitTest.None);
		}
	}
}
namespace DevExpress.Xpf.Grid.TreeList {
	/// <summary>
	/// A column of a tree list, known by its field.
	/// </summary>
	public class TreeListColumn {
		public TreeListColumn(string fieldName) {
			FieldName = fieldName;
		}
		public string FieldName { get; private set; }
	}
	/// <summary>
	/// The value of an unbound column of a node: asked for, or given to be kept.
	/// </summary>
	public class TreeListUnboundColumnDataEventArgs : EventArgs {
		public TreeListUnboundColumnDataEventArgs(TreeListColumn column, object node, object value, bool isSetData) {
			Column = column;
			Node = node;
			Value = value;
			IsSetData = isSetData;
		}
		public TreeListColumn Column { get; private set; }
		public object Node { get; private set; }
		public object Value { get; set; }
		public bool IsSetData { get; private set; }
		public bool IsGetData { get { return !IsSetData; } }
	}
}
