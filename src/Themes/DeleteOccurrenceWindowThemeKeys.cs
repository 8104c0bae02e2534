/*
 * Keys for the delete-occurrence dialog's theme resources. Three obsolete keys come first; they
 * are still usable but hidden from editor completion.
 */
using System;
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling.Themes {
	public enum DeleteOccurrenceWindowThemeKeys {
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
		/// Values are implicit, so ThemedWindow is 3, and removing the obsolete keys above it would
		/// make it 0.
		/// </summary>
		ThemedWindow,
		ThemedWindowButton_Ok,
		ThemedWindowButton_Cancel,
		Header_Image,
		Header_Message,
		RadioButton_DeleteOccurrence,
		RadioButton_DeleteSeries
	}
}
