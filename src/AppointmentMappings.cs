/*
 * Names, one Mapping each, the fields of an appointment's source object: its id, kind, times,
 * texts, label, status, resource, recurrence rule, reminder and time zone. Every field except the
 * two times may stay unmapped, the id included.
 */
using System.Collections.Generic;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The fields of an appointment's source object. Start and End are required; recurrence needs
	/// Type and RecurrenceInfo.
	/// </summary>
	public class AppointmentMappings : MappingsBase {
		Mapping id, type, start, end, allDay, subject, location, description, labelId, statusId, resourceId, recurrenceInfo, reminder, timeZoneId;
		public Mapping Id { get { return id; } set { SetProperty(ref id, value, "Id"); } }
		public Mapping Type { get { return type; } set { SetProperty(ref type, value, "Type"); } }
		public Mapping Start { get { return start; } set { SetProperty(ref start, value, "Start"); } }
		public Mapping End { get { return end; } set { SetProperty(ref end, value, "End"); } }
		public Mapping AllDay { get { return allDay; } set { SetProperty(ref allDay, value, "AllDay"); } }
		public Mapping Subject { get { return subject; } set { SetProperty(ref subject, value, "Subject"); } }
		public Mapping Location { get { return location; } set { SetProperty(ref location, value, "Location"); } }
		public Mapping Description { get { return description; } set { SetProperty(ref description, value, "Description"); } }
		public Mapping LabelId { get { return labelId; } set { SetProperty(ref labelId, value, "LabelId"); } }
		public Mapping StatusId { get { return statusId; } set { SetProperty(ref statusId, value, "StatusId"); } }
		public Mapping ResourceId { get { return resourceId; } set { SetProperty(ref resourceId, value, "ResourceId"); } }
		public Mapping RecurrenceInfo { get { return recurrenceInfo; } set { SetProperty(ref recurrenceInfo, value, "RecurrenceInfo"); } }
		public Mapping Reminder { get { return reminder; } set { SetProperty(ref reminder, value, "Reminder"); } }
		public Mapping TimeZoneId { get { return timeZoneId; } set { SetProperty(ref timeZoneId, value, "TimeZoneId"); } }
		/// <summary>
		/// With only one of the two mapped this is still false, so a source that maps
		/// RecurrenceInfo but not Type cannot hold series.
		/// </summary>
		public bool SupportsRecurrence { get { return Type != null && RecurrenceInfo != null; } }
		protected override IEnumerable<Mapping> Mappings {
			// Lists all fourteen mappings in declaration order; any that is unset appears as a
			// null entry in the array.
			get { return new[] { Id, Type, Start, End, AllDay, Subject, Location, Description, LabelId, StatusId, ResourceId, RecurrenceInfo, Reminder, TimeZoneId }; }
		}
		/// <summary>
		/// The id is not required here, so a source with no id mapping still passes this check,
		/// unlike labels and statuses.
		/// </summary>
		internal override bool CheckRequiredMappings() {
			return Start != null && End != null;
		}
	}
}
