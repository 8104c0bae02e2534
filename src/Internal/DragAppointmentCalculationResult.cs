/*
 * Flags for a drag calculation outcome; each member is a distinct bit and none is zero, so results
 * can combine.
 */
using System;

namespace DevExpress.Xpf.Scheduling.Internal {
	[Flags]
	internal enum DragAppointmentCalculationResult {
		InvalidChangeResources = 1,
		InvalidChangeTime = 2,
		Normal = 4,
		HasCoreDifferences = 8,
		HasTimeDifferences = 16,
		HasResourcesDifferences = 32
	}
}
