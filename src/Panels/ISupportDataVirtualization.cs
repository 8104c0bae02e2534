/*
 * Internal contract: a settable visibility flag and an invalidation call.
 */
namespace DevExpress.Xpf.Scheduling.Panels {
	internal interface ISupportDataVirtualization {
		bool IsVisible { get; set; }
		void Invalidate();
	}
}
