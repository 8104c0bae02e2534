/*
 * Static counterparts of NotifyPropertyChangedBase.SetProperty for types that do not derive from
 * it. They use the same equality check and callback order but raise no events.
 */
using System;
namespace DevExpress.Xpf.Scheduling.Internal {
	public static class NotifyPropertyChangedHelper {
		public static bool SetProperty<T>(ref T storage, T value, Action onChanged = null) {
			if (object.Equals(storage, value))
				return false;
			storage = value;
			if (onChanged != null)
				onChanged();
			return true;
		}
		public static bool SetProperty<T>(ref T storage, T value, Action<T> onChanging, Action<T> onChanged) {
			if (object.Equals(storage, value))
				return false;
			T item = storage;
			if (onChanging != null)
				onChanging(value);
			storage = value;
			if (onChanged != null)
				onChanged(item);
			return true;
		}
	}
}
