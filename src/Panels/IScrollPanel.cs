/*
 * Exposes horizontal and vertical ScrollInfo in private and public pairs, with an invalidation
 * method and an event that requests it.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	using System;

	public interface IScrollPanel {
		ScrollInfo PrivateHScrollInfo { get; }
		ScrollInfo PrivateVScrollInfo { get; }
		ScrollInfo HScrollInfo { get; }
		ScrollInfo VScrollInfo { get; }
		event EventHandler RequireInvalidateScrollViewer;
		void InvalidateScrollViewer();
	}
}
