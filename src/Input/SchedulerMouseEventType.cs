/*
 * Kinds of mouse and drag-and-drop events that scheduler input distinguishes.
 */
namespace DevExpress.Xpf.Scheduling.Input
{
	internal enum SchedulerMouseEventType
	{
		MouseMove,
		MouseDown,
		MouseUp,
		DragEnter,
		DragDrop,
		DragOver,
		DragLeave
	}
}
