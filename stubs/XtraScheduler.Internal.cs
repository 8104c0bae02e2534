// Stand-in for an outside library (the XtraScheduler.Internal namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DevExpress.XtraScheduler.Internal {
	/// <summary>
	/// The Windows calls that register a window for clipboard change messages.
	/// </summary>
	public static class NativeUtils {
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AddClipboardFormatListener(IntPtr hwnd);
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RemoveClipboardFormatListener(IntPtr hwnd);
	}
	public static class CollectionExtensions {
		/// <summary>
		/// The sequence itself when it is a list, else a list of its items; null for null.
		/// </summary>
		public static IList<T> AsListOrDefault<T>(this IEnumerable<T> source) {
			return source as IList<T> ?? (source == null ? null : new List<T>(source));
		}
	}
}
