// Stand-in for an outside library (the appointment model of the XtraScheduler core namespace)
// that can't be had here: only the members that the scheduler's files call, written from those
// calls. The iCalendar stand-in reads and writes these appointments.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.XtraScheduler {
	/// <summary>
	/// Models appointments for the scheduler code: each Appointment holds times, texts, label and
	/// status keys, resource ids, custom fields and reminders, starts with RecurrenceIndex -1, and
	/// gets a RecurrenceInfo only when made as a Pattern. AppointmentInstance.CreateException
	/// builds an exception of the given type at the start that an OccurrenceCalculator for the
	/// pattern's RecurrenceInfo gives the index, with the pattern's duration, subject and resource
	/// ids, and registers it in the pattern's RecurrenceChain. An exception without its own
	/// RecurrenceInfo reports, through IInternalAppointment, the pattern's recurrence id that
	/// CreateException stored.
	/// </summary>
	public interface IAppointmentLabel : IDisposable {
		object Id { get; }
		string DisplayName { get; }
		string MenuCaption { get; }
	}
	public interface IAppointmentStatus : IDisposable {
		object Id { get; }
		AppointmentStatusType Type { get; }
		string DisplayName { get; }
		string MenuCaption { get; }
	}
	public interface Resource {
		object Id { get; }
		string Caption { get; }
		string ColorValue { get; set; }
		bool Visible { get; set; }
	}
	public class ResourceBase : Resource {
		public static readonly Resource Empty = new ResourceBase(EmptyResourceId.Id, string.Empty);
		public static bool IsEmptyResourceId(object id) {
			return id == null || Equals(id, EmptyResourceId.Id);
		}
		public ResourceBase(object id, string caption) {
			Id = id;
			Caption = caption;
			Visible = true;
		}
		public object Id { get; private set; }
		public string Caption { get; private set; }
		public string ColorValue { get; set; }
		public bool Visible { get; set; }
	}
	public class ResourceBaseCollection : List<Resource> {
	}
	public static class ResourceEmpty {
		public static object Id { get { return EmptyResourceId.Id; } }
	}
	public class AppointmentResourceIdCollection : Collection<object> {
		public void AddRange(IEnumerable<object> ids) {
			foreach(object id in ids)
				Add(id);
		}
	}
	public class CustomField {
		public CustomField() {
		}
		public CustomField(string name, object value) {
			Name = name;
			Value = value;
		}
		public string Name { get; set; }
		public object Value { get; set; }
	}
	public class CustomFieldCollection : Collection<CustomField> {
	}
	public class Reminder {
		public DateTime AlertTime { get; set; }
		public TimeSpan TimeBeforeStart { get; set; }
	}
	/// <summary>
	/// The changed and deleted occurrences of a pattern.
	/// </summary>
	public class RecurrenceChain {
		readonly List<Appointment> exceptions = new List<Appointment>();
		public IList<Appointment> Exceptions { get { return exceptions; } }
		public void RegisterException(Appointment exception) {
			exceptions.Add(exception);
		}
	}
	public interface IInternalAppointment {
		TimeZoneEngine TimeZoneEngine { get; set; }
		object RecurrenceInfoId { get; set; }
		RecurrenceChain RecurrenceChain { get; }
		void SetRecurrenceIndex(int index);
	}
	/// <summary>
	/// An appointment: normal, the pattern of a series, or an occurrence of one.
	/// </summary>
	public abstract class Appointment {
		protected Appointment(AppointmentType type) {
			Type = type;
			RecurrenceIndex = -1;
			ResourceIds = new AppointmentResourceIdCollection();
			CustomFields = new CustomFieldCollection();
			Reminders = new List<Reminder>();
			if(type == AppointmentType.Pattern)
				RecurrenceInfo = new RecurrenceInfo();
		}
		public AppointmentType Type { get; protected set; }
		public bool IsBase { get { return Type == AppointmentType.Normal || Type == AppointmentType.Pattern; } }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public TimeSpan Duration { get { return End - Start; } }
		public bool AllDay { get; set; }
		public string Subject { get; set; }
		public string Location { get; set; }
		public string Description { get; set; }
		public object LabelKey { get; set; }
		public object StatusKey { get; set; }
		public string TimeZoneId { get; set; }
		public AppointmentResourceIdCollection ResourceIds { get; private set; }
		public CustomFieldCollection CustomFields { get; private set; }
		public IList<Reminder> Reminders { get; private set; }
		public RecurrenceInfo RecurrenceInfo { get; private set; }
		public int RecurrenceIndex { get; protected set; }
		public Reminder CreateNewReminder() {
			return new Reminder();
		}
		/// <summary>
		/// A changed or deleted occurrence of this pattern at recurrenceIndex, at that occurrence's
		/// start, registered in its recurrence chain.
		/// </summary>
		public abstract Appointment CreateException(AppointmentType type, int recurrenceIndex);
	}
	public class AppointmentInstance : Appointment, IInternalAppointment {
		readonly RecurrenceChain recurrenceChain = new RecurrenceChain();
		object recurrenceInfoId;
		public AppointmentInstance(AppointmentType type) : base(type) {
		}
		public AppointmentInstance(AppointmentType type, DateTime start, TimeSpan duration, string subject) : base(type) {
			Start = start;
			End = start + duration;
			Subject = subject;
		}
		public override Appointment CreateException(AppointmentType type, int recurrenceIndex) {
			AppointmentInstance result = new AppointmentInstance(type, OccurrenceCalculator.CreateInstance(RecurrenceInfo).CalcOccurrenceStartTime(recurrenceIndex), Duration, Subject);
			result.recurrenceInfoId = RecurrenceInfo.Id;
			result.RecurrenceIndex = recurrenceIndex;
			result.ResourceIds.AddRange(ResourceIds);
			recurrenceChain.RegisterException(result);
			return result;
		}
		TimeZoneEngine IInternalAppointment.TimeZoneEngine { get; set; }
		object IInternalAppointment.RecurrenceInfoId {
			get { return RecurrenceInfo != null ? RecurrenceInfo.Id : recurrenceInfoId; }
			set { recurrenceInfoId = value; }
		}
		RecurrenceChain IInternalAppointment.RecurrenceChain { get { return recurrenceChain; } }
		void IInternalAppointment.SetRecurrenceIndex(int index) {
			RecurrenceIndex = index;
		}
	}
	public class AppointmentCollection : DXCollectionBase<Appointment> {
	}
}
