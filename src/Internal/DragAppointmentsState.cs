/*
 * Stages of dragging appointments; None is the default zero value.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	internal enum DragAppointmentsState {
		None,
		MouseMove,
		ShowDrag,
		HideDrag,
		Cancel,
		Drop,
		Complete,
		ContextMenu
	}
}
