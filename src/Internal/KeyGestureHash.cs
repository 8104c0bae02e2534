/*
 * A key plus modifiers with value equality, usable as a dictionary key for key gestures.
 */
using System.Windows.Input;
namespace DevExpress.Xpf.Scheduling.Internal {
	internal class KeyGestureHash {
		readonly Key key;
		readonly ModifierKeys modifierKeys;
		public KeyGestureHash(Key key) : this(key, ModifierKeys.None) { }
		public KeyGestureHash(Key key, ModifierKeys modifierKeys) {
			this.key = key;
			this.modifierKeys = modifierKeys;
		}
		public Key Key { get { return key; } }
		public ModifierKeys ModifierKeys { get { return modifierKeys; } }
		public override bool Equals(object obj) {
			KeyGestureHash value = obj as KeyGestureHash;
			if (value == null)
				return false;
			return value.Key == Key && value.ModifierKeys == ModifierKeys; 
		}
		public override int GetHashCode() {
			// The key goes above bit 20 and the modifier flags are added into the low bits. For
			// example, key value 1 with Control (2) gives 1048578.
			int ShiftValue = (int) Key << 20;
			int keyValue = ShiftValue + (int)ModifierKeys;
			return keyValue;
		}
	}
}
