using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Writes the data of an item or its recurrence to a serialization stream, one entry a
	/// property, and reads them back by name.
	/// </summary>
	static class SerializableItemDataHelper {
		/// <summary>
		/// The data of an appointment, which a drag carries to its drop target.
		/// </summary>
		public static AppointmentItemData CreateAppointmentData(AppointmentItem appointment) {
			AppointmentItemData result = new AppointmentItemData {
				Id = appointment.Id,
				Type = appointment.Type,
				Start = appointment.Start,
				End = appointment.End,
				AllDay = appointment.AllDay,
				Subject = appointment.Subject,
				Location = appointment.Location,
				Description = appointment.Description,
				LabelId = appointment.LabelId,
				StatusId = appointment.StatusId,
				TimeZoneId = appointment.TimeZoneId
			};
			result.ResourceIds.AddRange(appointment.ResourceIds);
			foreach(string name in appointment.CustomFields.Properties)
				result.CustomFields[name] = appointment.CustomFields[name];
			foreach(ReminderItem reminder in appointment.Reminders)
				result.Reminders.Add(reminder.TimeBeforeStart);
			return result;
		}
		/// <summary>
		/// Gives an appointment the values of the data, all but its type and id.
		/// </summary>
		public static void CopyPropertiesWithoutType(AppointmentItemData data, AppointmentItem target) {
			target.Start = data.Start;
			target.End = data.End;
			target.AllDay = data.AllDay;
			target.Subject = data.Subject;
			target.Location = data.Location;
			target.Description = data.Description;
			target.LabelId = data.LabelId;
			target.StatusId = data.StatusId;
			target.TimeZoneId = data.TimeZoneId;
			target.SetResourceIds(data.ResourceIds);
			foreach(KeyValuePair<string, object> field in data.CustomFields)
				target.CustomFields[field.Key] = field.Value;
			target.SetReminders(data.Reminders.Select(x => new ReminderItem(x)).ToList());
		}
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
