/*
 * Keys for the edit-occurrence dialog's theme resources, ordered like the delete-occurrence keys:
 * the obsolete window and buttons first, then their themed replacements.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling.Themes {
	public enum EditOccurrenceWindowThemeKeys {
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use the ThemedWindow key instead.", false)]
		Window,
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use the ThemedWindowButton_Ok key instead.", false)]
		Button_Ok,
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use the ThemedWindowButton_Cancel key instead.", false)]
		Button_Cancel,
		/// <summary>
		/// Implicit numbering puts ThemedWindow at 3, behind the three obsolete keys.
		/// </summary>
		ThemedWindow,
		ThemedWindowButton_Ok,
		ThemedWindowButton_Cancel,
		Header_Image,
		Header_Message,
		RadioButton_EditOccurrence,
		RadioButton_EditSeries
	}
}
