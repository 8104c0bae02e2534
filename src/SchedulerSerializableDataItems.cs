/*
 * Serializable data holders for an appointment and its recurrence pattern. Reading and writing of
 * the SerializationInfo is delegated to SerializableItemDataHelper: the private deserialization
 * constructors fill the properties through InitProperties, and GetObjectData writes them back. The
 * appointment holder also makes sure that its three collections are never null after it is built
 * or deserialized, so callers can add to them directly.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Security;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
namespace DevExpress.Xpf.Scheduling {
	[Serializable]
	public sealed class AppointmentItemData : ISerializable {
		/// <summary>
		/// Starts with empty collections, so a new item can be filled without null checks.
		/// </summary>
		public AppointmentItemData() {
			ResourceIds = new List<object>();
			CustomFields = new Dictionary<string, object>();
			Reminders = new List<TimeSpan>();
		}
		/// <summary>
		/// Used by the serializer. Any collection the stream leaves null is replaced with an empty
		/// one, to keep the same non-null rule as the public constructor.
		/// </summary>
		AppointmentItemData(SerializationInfo info, StreamingContext context) {
			SerializableItemDataHelper.InitProperties(this, info);
			if (ResourceIds == null)
				ResourceIds = new List<object>();
			if (CustomFields == null)
				CustomFields = new Dictionary<string, object>();
			if (Reminders == null)
				Reminders = new List<TimeSpan>();
		}
		public object Id { get; set; }
		public AppointmentType Type { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public bool AllDay { get; set; }
		public string Subject { get; set; }
		public string Location { get; set; }
		public string Description { get; set; }
		public object LabelId { get; set; }
		public object StatusId { get; set; }
		public string TimeZoneId { get; set; }
		public List<object> ResourceIds { get; set; }
		public Dictionary<string, object> CustomFields { get; set; }
		public List<TimeSpan> Reminders { get; set; }
		/// <summary>
		/// Not set by either constructor unless the stream supplies it, so a non-recurring item may
		/// leave it null.
		/// </summary>
		public RecurrenceInfoData RecurrenceData { get; set; }
		internal string Text { get; set; }
		[SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			SerializableItemDataHelper.GetAppointmentItemData(this, info);
		}
	}
	[Serializable]
	public sealed class RecurrenceInfoData : ISerializable {
		public RecurrenceInfoData() {
		}
		/// <summary>
		/// Used by the serializer; all properties come from InitProperties with no further
		/// defaults.
		/// </summary>
		RecurrenceInfoData(SerializationInfo info, StreamingContext context) {
			SerializableItemDataHelper.InitProperties(this, info);
		}
		public object Id { get; set; }
		public DayOfWeek FirstDayOfWeek { get; set; }
		public int DayNumber { get; set; }
		public WeekOfMonth WeekOfMonth { get; set; }
		public int Periodicity { get; set; }
		public int Month { get; set; }
		public int OccurrenceCount { get; set; }
		public RecurrenceRange Range { get; set; }
		public RecurrenceType Type { get; set; }
		public WeekDays WeekDays { get; set; }
		public bool AllDay { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public TimeSpan Duration { get; set; }
		[SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			SerializableItemDataHelper.GetRecurrenceInfoData(this, info);
		}
	}
}
