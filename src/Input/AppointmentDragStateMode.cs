/*
 * States of an appointment drag; None is the default zero value.
 */
namespace DevExpress.Xpf.Scheduling.Input {
	internal enum AppointmentDragStateMode {
		None,
		Initialize,
		Do,
		Cancel
	}
}
