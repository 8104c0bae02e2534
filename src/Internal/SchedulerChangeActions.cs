using System;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Bit flags; composite members below are unions of the single bits.
	/// </summary>
	[Flags]
	internal enum SchedulerChangeActions {
		None = 0,
		RecreateVisualData = 1,
		RaiseVisibleIntervalsChanged = 2,
		UpdateLayoutAppointments = 4,
		ClearLayoutAppointments = 8,
		UpdateVisibleResources = 16,
		UpdateNavigationButtons = 32,
		UpdateMoreButtons = 64,
		UpdateCellSelection = 128,
		RaiseAppointmentDatesChanged = 256,
		RaiseAppointmentsUpdated = 512,

		/// <summary>
		/// LayoutAppointmentsChanged = 4 | 8 = 12.
		/// </summary>
		LayoutAppointmentsChanged = UpdateLayoutAppointments | ClearLayoutAppointments,
		/// <summary>
		/// AppointmentsChanged = 12 | 32 | 512 = 556.
		/// </summary>
		AppointmentsChanged = LayoutAppointmentsChanged | UpdateNavigationButtons | RaiseAppointmentsUpdated, 
		/// <summary>
		/// ActiveViewChanged = 556 | 1 | 2 = 559.
		/// </summary>
		ActiveViewChanged = AppointmentsChanged | RecreateVisualData | RaiseVisibleIntervalsChanged,
		/// <summary>
		/// VisibleIntervalsChanged = 556 | 2 | 128 = 686.
		/// </summary>
		VisibleIntervalsChanged = AppointmentsChanged | RaiseVisibleIntervalsChanged | UpdateCellSelection,
		/// <summary>
		/// StorageAppointmentsChanged = 556 | 2 | 256 = 814; StorageResourcesChanged adds 16 to
		/// give 830.
		/// </summary>
		StorageAppointmentsChanged = AppointmentsChanged | RaiseVisibleIntervalsChanged | RaiseAppointmentDatesChanged,
		StorageResourcesChanged = StorageAppointmentsChanged | UpdateVisibleResources
	}
}
