/*
 * Turns a SchedulerStringId into display text with a two-step lookup. The static table is checked
 * first. For any id not in it, the caption is built from the id's enum name, so a new id gets
 * readable text without a new entry.
 */
using System.Collections.Generic;
using System.Text;

namespace DevExpress.Xpf.Scheduling.Common {
	/// <summary>
	/// Gives the caption of a string id. The captions are plain English: an id's caption is the
	/// words of its name after the group prefix ("AppointmentLabel_MustAttend" reads "Must
	/// Attend"), except for the ids below, whose captions are formats or differ from the name.
	/// </summary>
	public static class SchedulerLocalizer {
		/// <summary>
		/// Entries here take precedence over the derived caption. Entries containing {0} or {1} are
		/// format strings that the caller must fill with string.Format.
		/// </summary>
		static readonly Dictionary<SchedulerStringId, string> captions = new Dictionary<SchedulerStringId, string> {
			{ SchedulerStringId.Caption_TimeScaleMinutes, "{0} Minutes" },
			{ SchedulerStringId.Caption_EmptyResource, "(Any)" },
			{ SchedulerStringId.DeleteOccurrenceWindow_DeleteRecurrentAppointmentMessage, "\"{0}\" is a recurring appointment. Do you want to delete only this occurrence or the series?" },
			{ SchedulerStringId.RemindersWindow_OverdueTimeBeforeAppointmentStart, "{0} overdue" },
			{ SchedulerStringId.Format_TimeBeforeStart, "{0} before start" },
			{ SchedulerStringId.Msg_InvalidDayNumber, "The day number must be between 1 and {0}." },
			{ SchedulerStringId.Msg_WarningDayNumber, "Some months have fewer than {0} days. For these months, the occurrences fall on the last day of the month." },
			{ SchedulerStringId.DisplayFormat_TimeScaleQuarter, "Q{0} {1:yyyy}" },
			{ SchedulerStringId.AppointmentLabel_None, "None" },
			{ SchedulerStringId.Caption_NoneReminder, "None" },
			{ SchedulerStringId.EditOccurrenceWindow_EditRecurrentAppointmentMessage, "This is a recurring appointment. Do you want to open only this occurrence or the series?" },
			{ SchedulerStringId.Msg_Conflict, "The appointment conflicts with another one." },
			{ SchedulerStringId.Msg_SaveBeforeClose, "Do you want to save the changes?" },
			{ SchedulerStringId.Msg_InvalidEndDate, "The end is before the start." },
			{ SchedulerStringId.Msg_InvalidDayOfWeek, "Choose at least one day of the week." },
			{ SchedulerStringId.Msg_RecurrenceExceptionsWillBeLost, "The changed and deleted occurrences of the series will be lost. Go on?" },
			{ SchedulerStringId.MenuCmd_GotoToday, "Go to Today" },
			{ SchedulerStringId.MenuCmd_GotoDate, "Go to Date" },
			{ SchedulerStringId.MenuCmd_SwitchViewMenu, "Switch View" },
			{ SchedulerStringId.MenuCmd_OpenAppointment, "Open" },
			{ SchedulerStringId.MenuCmd_CutAppointment, "Cut" },
			{ SchedulerStringId.MenuCmd_CopyAppointment, "Copy" },
			{ SchedulerStringId.MenuCmd_PasteAppointment, "Paste" },
			{ SchedulerStringId.MenuCmd_DeleteAppointment, "Delete" }
		};
		public static string GetString(SchedulerStringId id) {
			string caption;
			if(captions.TryGetValue(id, out caption))
				return caption;
			string name = id.ToString();
			// IndexOf returns -1 when the name has no underscore, so adding one keeps the whole
			// name. For "AppointmentLabel_MustAttend" the underscore is at index 16, leaving
			// "MustAttend".
			name = name.Substring(name.IndexOf('_') + 1);
			StringBuilder result = new StringBuilder();
			for(int i = 0; i < name.Length; i++) {
				// A space is added only where an upper-case letter follows a non-upper-case one,
				// so a run of capitals stays one word. "MustAttend" gets a space before the 'A' at
				// index 4, and "OpenURL" reads "Open URL".
				if(i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
					result.Append(' ');
				// Underscores after the first one become spaces rather than being dropped.
				result.Append(name[i] == '_' ? ' ' : name[i]);
			}
			return result.ToString();
		}
	}
}
