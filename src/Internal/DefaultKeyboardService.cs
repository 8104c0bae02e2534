/*
 * Answers key-down queries by reading the WPF Keyboard state directly.
 */
using System.Windows.Input;

namespace DevExpress.Xpf.Scheduling.Internal {
	class DefaultKeyboardService : IKeyboardService {
		#region IKeyboardService Members
		public bool IsKeyDown(Key key) {
			return Keyboard.IsKeyDown(key);
		}
		#endregion
	}
}
