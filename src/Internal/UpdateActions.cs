/*
 * Two independent update flags, 1 and 2, which combine as 3 to request both.
 */
using System;

namespace DevExpress.Xpf.Scheduling.Internal {
	[Flags]
	internal enum UpdateActions {
		UpdateIntervals = 0x0001,
		UpdateResources = 0x0002,
	}
}
