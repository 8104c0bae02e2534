namespace DevExpress.Xpf.Scheduling.Internal {
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Gates context menus: Lock blocks every type, and Unlock re-enables menus and clears the
	/// allowed-types filter. While unlocked, a non-null AllowedContextMenuTypes admits only the
	/// listed types.
	/// </summary>
	internal class ContextMenuLocker {
		bool showContextMenu = true;
		internal IEnumerable<ContextMenuType> AllowedContextMenuTypes { get; set; }
		public void Unlock() {
			showContextMenu = true;
			AllowedContextMenuTypes = null;
		}
		public void Lock() {
			showContextMenu = false;
		}
		/// <summary>
		/// Returns true when the menu of the given type must be suppressed.
		/// </summary>
		public bool CheckLockMenu(ContextMenuType value) {
			return !showContextMenu || (AllowedContextMenuTypes != null && !AllowedContextMenuTypes.Contains(value));
		}
	}
}
