/*
 * Keys for the appointment window's theme resources, pairing layout items with their editors;
 * values are implicit and follow declaration order.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling.Themes {
	public enum AppointmentWindowThemeKeys {
		/// <summary>
		/// This key stays first although obsolete, which keeps ThemedWindow at 1.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use the ThemedWindow key instead.", false)]
		Window,
		ThemedWindow,
		LayoutItem_Subject,
		Editor_Subject,
		LayoutItem_Location,
		Editor_Location,
		LayoutItem_StartTime,
		Editor_StartDate,
		Editor_StartTime,
		Editor_AllDay,
		LayoutItem_EndTime,
		Editor_EndDate,
		Editor_EndTime,
		Editor_TimeZone,
		LayoutItem_Description,
		Editor_Description
	}
}
