using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A part of a view that covers an interval of a resource: a cell, an appointment.
	/// </summary>
	public interface ISelectableInterval {
		DateTimeRange Interval { get; }
		ResourceItem Resource { get; }
		bool IsSelected { get; }
	}
}
