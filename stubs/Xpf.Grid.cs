// Stand-in for an outside library (the Xpf.Grid namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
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
	/// The view of a grid: a key pressed on it asks whether it opens the focused cell's editor;
	/// this plain view has no editor to open, so the answer is only asked.
	/// </summary>
	public class DataViewBase : Control {
		public event EventHandler<GetIsEditorActivationActionEventArgs> GetIsEditorActivationAction;
		protected override void OnKeyDown(KeyEventArgs e) {
			GetIsEditorActivationAction?.Invoke(this, new GetIsEditorActivationActionEventArgs(ActivationAction.KeyDown, e));
			base.OnKeyDown(e);
		}
	}
	/// <summary>
	/// A grid of rows: here WPF's own data grid, with the view that finds its row elements.
	/// </summary>
	public class GridControl : DataGrid {
		public GridControl() {
			View = new TableView(this);
		}
		public TableView View { get; private set; }
		public int VisibleRowCount { get { return Items.Count; } }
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
}
