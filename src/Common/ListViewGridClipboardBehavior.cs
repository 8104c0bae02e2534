/*
 * Stops Ctrl+V from activating a cell editor in a DevExpress grid view, so the keystroke does not
 * begin an edit.
 */
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Windows.Input;

namespace DevExpress.Xpf.Scheduling.Common
{
    public class ListViewGridClipboardBehavior : Behavior<DataViewBase>
    {
        private void OnGridViewGetIsEditorActivationAction(object sender, GetIsEditorActivationActionEventArgs e) {
            if (e.ActivationAction == ActivationAction.KeyDown &&
                e.KeyDownEventArgs.Key == Key.V &&
                (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Only this key combination is vetoed; other activation actions keep the view's
                // decision.
                e.IsActivationAction = false;
            }
        }

        protected override void OnAttached() {
            base.OnAttached();
            AssociatedObject.GetIsEditorActivationAction += OnGridViewGetIsEditorActivationAction;
        }

        /// <summary>
        /// Unsubscribes the handler added in OnAttached, so a detached view no longer references
        /// the behavior.
        /// </summary>
        protected override void OnDetaching() {
            base.OnDetaching();
            AssociatedObject.GetIsEditorActivationAction -= OnGridViewGetIsEditorActivationAction;
        }
    }
}
