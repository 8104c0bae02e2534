using System.Windows.Interop;
using System.Security;
using DevExpress.XtraScheduler.Internal;
using System;


namespace DevExpress.Xpf.Scheduling.Internal {
    /// Defines a listener that detects changes to the clipboard content.
    public class ClipboardChangeListener {
        /// <summary>
        /// Windows message that is sent after AddClipboardFormatListener registers the window.
        /// </summary>
        const int WM_CLIPBOARDUPDATE = 0x031D;

        HwndSource hwndSource;
        /// Creates an instance of the ClipboardChangeListener class for the specified handle source (window).
        /// Specifies the handle source (window) whose associated clipboard is watched by the listener.
        [SecuritySafeCritical]
        public ClipboardChangeListener(HwndSource hwndSource) {
            this.hwndSource = hwndSource;
            // The hook is installed before registering, so no update message can arrive unhandled.
            this.hwndSource.AddHook(WndProc);
            NativeUtils.AddClipboardFormatListener(hwndSource.Handle);
        }

        /// Occurs after content on the clipboard changes.
        public event EventHandler OnClipboardChanged;
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            if (msg == WM_CLIPBOARDUPDATE)
                OnClipboardChanged?.Invoke(this, EventArgs.Empty);

            // Returns zero without setting handled, so other hooks still receive the message.
            return IntPtr.Zero;
        }

        /// Releases unmanaged resources used by the underlying handler to detect clipboard content changes.
        [SecuritySafeCritical]
        public void FreeResources() {
            // Cleanup reverses the constructor's order. The listener cannot be used after this,
            // because hwndSource becomes null.
            NativeUtils.RemoveClipboardFormatListener(hwndSource.Handle);
            hwndSource.RemoveHook(WndProc);
            hwndSource = null;
        }
    }
}
