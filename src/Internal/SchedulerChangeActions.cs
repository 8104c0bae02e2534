/*
 * Bit flags naming scheduler update steps; the single bits up to 512 combine into named composite
 * sets, so a caller can test each step with a bitwise AND.
 */
using System;

namespace DevExpress.Xpf.Scheduling.Internal {
	[Flags]
	internal enum SchedulerChangeActions {
		/// <summary>
		/// Zero carries no bits, so a bitwise test against None succeeds for any value.
		/// </summary>
		None = 0,
		RecreateVisualData = 1,
		RaiseVisibleIntervalsChanged = 2,
		UpdateLayoutAppointments = 4,
		ClearLayoutAppointments = 8,
		/// <summary>
		/// No composite sets this bit (16) except StorageResourcesChanged.
		/// </summary>
		UpdateVisibleResources = 16,
		UpdateNavigationButtons = 32,
		UpdateMoreButtons = 64,
		UpdateCellSelection = 128,
		RaiseAppointmentDatesChanged = 256,
		RaiseAppointmentsUpdated = 512,

		/// <summary>
		/// Composite masks overlap, so OR-ing them keeps each bit once: ActiveViewChanged |
		/// VisibleIntervalsChanged = 623 | 750 = 751.
		/// </summary>
		LayoutAppointmentsChanged = UpdateLayoutAppointments | ClearLayoutAppointments,
		/// <summary>
		/// AppointmentsChanged = 12 | 32 | 64 | 512 = 620: the more-buttons follow the appointments.
		/// </summary>
		AppointmentsChanged = LayoutAppointmentsChanged | UpdateNavigationButtons | UpdateMoreButtons | RaiseAppointmentsUpdated, 
		/// <summary>
		/// ActiveViewChanged = 620 | 1 | 2 = 623.
		/// </summary>
		ActiveViewChanged = AppointmentsChanged | RecreateVisualData | RaiseVisibleIntervalsChanged,
		/// <summary>
		/// VisibleIntervalsChanged = 620 | 2 | 128 = 750.
		/// </summary>
		VisibleIntervalsChanged = AppointmentsChanged | RaiseVisibleIntervalsChanged | UpdateCellSelection,
		/// <summary>
		/// StorageAppointmentsChanged = 620 | 2 | 256 = 878; StorageResourcesChanged adds 16 to
		/// give 894.
		/// </summary>
		StorageAppointmentsChanged = AppointmentsChanged | RaiseVisibleIntervalsChanged | RaiseAppointmentDatesChanged,
		StorageResourcesChanged = StorageAppointmentsChanged | UpdateVisibleResources
	}
}
