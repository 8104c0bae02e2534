/*
 * Exposes a date-time interval together with a resource item.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
	using DevExpress.Mvvm;

	public interface IIntervalResource {
		DateTimeRange Interval { get; }
		ResourceItem Resource { get; }
	}
}
