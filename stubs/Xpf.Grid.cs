// Stand-in for an outside library (the Xpf.Grid namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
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
}
