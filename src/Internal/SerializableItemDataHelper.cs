using System.Reflection;
using System.Runtime.Serialization;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Writes the data of an item or its recurrence to a serialization stream, one entry a
	/// property, and reads them back by name.
	/// </summary>
	static class SerializableItemDataHelper {
		const BindingFlags PropertyFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public static void GetAppointmentItemData(AppointmentItemData data, SerializationInfo info) {
			GetProperties(data, info);
		}
		public static void GetRecurrenceInfoData(RecurrenceInfoData data, SerializationInfo info) {
			GetProperties(data, info);
		}
		static void GetProperties(object data, SerializationInfo info) {
			foreach(PropertyInfo property in data.GetType().GetProperties(PropertyFlags)) {
				if(property.CanRead && property.CanWrite)
					info.AddValue(property.Name, property.GetValue(data), property.PropertyType);
			}
		}
		/// <summary>
		/// Sets each property that the stream holds an entry for; the others keep their values.
		/// </summary>
		public static void InitProperties(object data, SerializationInfo info) {
			foreach(SerializationEntry entry in info) {
				PropertyInfo property = data.GetType().GetProperty(entry.Name, PropertyFlags);
				if(property != null && property.CanWrite)
					property.SetValue(data, entry.Value);
			}
		}
	}
}
