/*
 * Keys for the appointment window's command bar theme resources. The Categories_, Pages_, Groups_
 * and Items_ prefixes sort keys by bar element, and implicit values run from 0 to 16.
 */
namespace DevExpress.Xpf.Scheduling.Themes {
	public enum AppointmentWindowCommandBarThemeKeys {
		RibbonControl,
		Categories_Default,
		Pages_Appointment,
		Groups_Actions,
		Groups_Options,
		Items_Actions_Save,
		Items_Actions_SaveAndClose,
		Items_Actions_Previous,
		Items_Actions_Next,
		Items_Actions_Delete,
		Items_Options_Label,
		Items_Options_Status,
		Items_Options_Resources,
		Items_Options_Resource,
		Items_Options_Reminder,
		Items_Options_Recurrence,
		Items_Options_TimeZones
	}
}
