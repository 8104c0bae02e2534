// Stand-in for an outside library (the XtraScheduler.iCalendar namespace) that can't be had
// here: only the members that the scheduler's files call, written from those calls. An export
// writes each appointment as an event: a series with its rule, its deleted occurrences as
// exception dates and its changed occurrences as events of their own; an import reads them
// back. The calendar text is written and read by the Ical.Net package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraScheduler.iCalendar.Components;
using DevExpress.XtraScheduler.iCalendar.Native;
using DevExpress.XtraScheduler.iCalendar.Utils;
using DevExpress.XtraScheduler.Native;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;

namespace DevExpress.XtraScheduler.iCalendar {
	/// <summary>
	/// What an export and an import share: the time zones, and a stop that a long run can be
	/// given.
	/// </summary>
	public abstract class iCalendarConverterBase {
		protected TimeZoneEngine TimeZoneEngine { get; private set; }
		protected bool IsTerminated { get; private set; }
		protected void Initialize(TimeZoneEngine timeZoneEngine) {
			TimeZoneEngine = timeZoneEngine;
		}
		public void Terminate() {
			IsTerminated = true;
		}
		protected void ResetTermination() {
			IsTerminated = false;
		}
		protected internal virtual iCalendarContainer CreateCalendarContainer() {
			return new iCalendarContainer();
		}
		internal const string StatusProperty = "X-STATUS";
	}
	public class iCalendarExporter : iCalendarConverterBase {
		readonly AppointmentCollection appointments = new AppointmentCollection();
		public AppointmentCollection Appointments { get { return appointments; } }
		public virtual void Export(Stream stream) {
			ResetTermination();
			ExportCore(stream);
		}
		protected void ExportCore(Stream stream) {
			iCalendarContainer container = CreateCalendarContainer();
			int count = CalculateSourceObjectCount();
			// Unlike the library's exporter, which raises its AppointmentExporting and
			// AppointmentExported events around each appointment it writes, this stub raises no
			// events: every appointment within the count is written.
			foreach(Appointment appointment in appointments.Take(count)) {
				if(IsTerminated)
					break;
				CalendarEvent ev = CreateEvent(appointment, Guid.NewGuid().ToString());
				container.Add(new VEvent(ev));
				if(appointment.Type == AppointmentType.Pattern)
					ExportExceptions(container, appointment, ev);
			}
			container.AddTimeZone(TimeZoneEngine.OperationTimeZone);
			container.Save(stream);
		}
		CalendarEvent CreateEvent(Appointment appointment, string uid) {
			CalendarEvent ev = new CalendarEvent {
				Uid = uid,
				Summary = appointment.Subject,
				Location = appointment.Location,
				Description = appointment.Description,
				DtStart = iCalendarConvert.ToCalendarTime(appointment.Start, appointment.AllDay, TimeZoneEngine),
				DtEnd = iCalendarConvert.ToCalendarTime(appointment.End, appointment.AllDay, TimeZoneEngine)
			};
			ev.AddProperty(StatusProperty, GetStatusTypeById(appointment.StatusKey).ToString());
			foreach(object id in appointment.ResourceIds.Where(x => !ResourceBase.IsEmptyResourceId(x)))
				ev.Resources.Add(Convert.ToString(id, System.Globalization.CultureInfo.InvariantCulture));
			foreach(Reminder reminder in appointment.Reminders)
				ev.Alarms.Add(new Alarm { Action = "DISPLAY", Trigger = new Trigger(Duration.FromTimeSpanExact(-reminder.TimeBeforeStart)) });
			if(appointment.Type == AppointmentType.Pattern)
				ev.RecurrenceRule = iCalendarConvert.ToRule(appointment.RecurrenceInfo, TimeZoneEngine);
			return ev;
		}
		/// <summary>
		/// A deleted occurrence is an exception date of the series; a changed one an event of the
		/// series' uid that names the start it replaces.
		/// </summary>
		void ExportExceptions(iCalendarContainer container, Appointment pattern, CalendarEvent series) {
			foreach(Appointment exception in ((IInternalAppointment)pattern).RecurrenceChain.Exceptions) {
				CalDateTime start = iCalendarConvert.GetOccurrenceStart(pattern.RecurrenceInfo, exception.RecurrenceIndex, TimeZoneEngine);
				if(start == null)
					continue;
				if(exception.Type == AppointmentType.DeletedOccurrence) {
					series.ExceptionDates.Add(start);
					continue;
				}
				CalendarEvent ev = CreateEvent(exception, series.Uid);
				ev.RecurrenceIdentifier = new RecurrenceIdentifier(start, null);
				container.Add(new VEvent(ev));
			}
		}
		protected internal virtual int CalculateSourceObjectCount() {
			return appointments.Count;
		}
		protected internal virtual AppointmentStatusType GetStatusTypeById(object statusId) {
			return AppointmentStatusType.Busy;
		}
		protected internal virtual IAppointmentLabel GetLabelByIndex(int index) {
			return null;
		}
	}
	public class iCalendarImporter : iCalendarConverterBase {
		PatternExceptionCreator exceptionCreator;
		List<Resource> resources;
		protected internal PatternExceptionBinder Binder { get; private set; }
		public virtual void Import(Stream stream) {
			ResetTermination();
			ImportCore(stream);
		}
		/// <summary>
		/// Reads the series and single events first, then the changed occurrences of the series.
		/// </summary>
		protected void ImportCore(Stream stream) {
			iCalendarContainer container = CreateCalendarContainer();
			container.Load(stream);
			Binder = CreatePatternExceptionBinder();
			exceptionCreator = CreatePatternExceptionCreator();
			resources = GetResources().ToList();
			List<VEvent> events = container.Events.ToList();
			// Unlike the library's importer, which raises its AppointmentImporting and
			// AppointmentImported events for each appointment it reads, this stub raises no
			// events: every event read becomes an appointment.
			foreach(VEvent ev in events.Where(x => !x.IsOccurrence)) {
				if(IsTerminated)
					return;
				Appointment appointment = CreateAppointmentInstance(ev.Event.RecurrenceRule != null ? AppointmentType.Pattern : AppointmentType.Normal);
				Fill(appointment, ev.Event);
				CommitImport(appointment, ev);
				if(appointment.Type == AppointmentType.Pattern)
					ImportDeletedOccurrences(appointment, ev.Event);
			}
			foreach(VEvent ev in events.Where(x => x.IsOccurrence)) {
				if(IsTerminated)
					return;
				ImportChangedOccurrence(ev);
			}
		}
		void ImportDeletedOccurrences(Appointment pattern, CalendarEvent ev) {
			foreach(CalDateTime date in ev.ExceptionDates.GetAllDates()) {
				int index = iCalendarConvert.GetOccurrenceIndex(pattern.RecurrenceInfo, date, TimeZoneEngine);
				if(index >= 0)
					Binder.RegisterException(pattern, pattern.CreateException(AppointmentType.DeletedOccurrence, index));
			}
		}
		/// <summary>
		/// An occurrence whose series is missing keeps a series of its own, of one occurrence.
		/// </summary>
		void ImportChangedOccurrence(VEvent ev) {
			Appointment pattern = Binder.FindPattern(ev.Uid);
			int index = -1;
			if(pattern != null)
				index = iCalendarConvert.GetOccurrenceIndex(pattern.RecurrenceInfo, ev.Event.RecurrenceIdentifier.StartTime, TimeZoneEngine);
			if(index < 0) {
				pattern = exceptionCreator.CreatePattern();
				Fill(pattern, ev.Event);
				pattern.RecurrenceInfo.Start = pattern.Start;
				pattern.RecurrenceInfo.Range = RecurrenceRange.OccurrenceCount;
				pattern.RecurrenceInfo.OccurrenceCount = 1;
				CommitImport(pattern, ev);
				index = 0;
			}
			Appointment exception = CreateAppointmentInstance(AppointmentType.ChangedOccurrence);
			Fill(exception, ev.Event);
			((IInternalAppointment)exception).RecurrenceInfoId = pattern.RecurrenceInfo.Id;
			((IInternalAppointment)exception).SetRecurrenceIndex(index);
			Binder.RegisterException(pattern, exception);
		}
		void Fill(Appointment appointment, CalendarEvent ev) {
			appointment.Subject = ev.Summary;
			appointment.Location = ev.Location;
			appointment.Description = ev.Description;
			appointment.AllDay = !ev.DtStart.HasTime;
			appointment.Start = iCalendarConvert.FromCalendarTime(ev.DtStart, TimeZoneEngine);
			appointment.End = ev.DtEnd != null ? iCalendarConvert.FromCalendarTime(ev.DtEnd, TimeZoneEngine) : appointment.Start;
			AppointmentStatusType statusType;
			ICalendarProperty status = ev.Properties[StatusProperty];
			if(status != null && Enum.TryParse(Convert.ToString(status.Value), out statusType)) {
				IAppointmentStatus appointmentStatus = GetStatusByType(statusType);
				if(appointmentStatus != null)
					appointment.StatusKey = appointmentStatus.Id;
			}
			AppointmentResourceIdCollection ids = new AppointmentResourceIdCollection();
			foreach(string name in ev.Resources) {
				Resource resource = resources.FirstOrDefault(x => Convert.ToString(x.Id, System.Globalization.CultureInfo.InvariantCulture) == name);
				if(resource != null)
					ids.Add(resource.Id);
			}
			if(ids.Count == 0)
				ids.Add(ResourceEmpty.Id);
			SetAppointmentResourceIds(appointment, ids);
			foreach(Alarm alarm in ev.Alarms.Where(x => x.Trigger != null && x.Trigger.Duration.HasValue))
				appointment.Reminders.Add(new Reminder { TimeBeforeStart = -alarm.Trigger.Duration.Value.ToTimeSpanUnspecified() });
			if(appointment.Type == AppointmentType.Pattern && ev.RecurrenceRule != null)
				iCalendarConvert.FromRule(ev.RecurrenceRule, appointment.RecurrenceInfo, appointment.Start, appointment.AllDay, TimeZoneEngine);
		}
		protected virtual PatternExceptionCreator CreatePatternExceptionCreator() {
			return new PatternExceptionCreator();
		}
		protected virtual Appointment CreateAppointmentInstance(AppointmentType type) {
			return new AppointmentInstance(type);
		}
		protected virtual IEnumerable<Resource> GetResources() {
			return Enumerable.Empty<Resource>();
		}
		protected virtual IAppointmentStatus GetStatusByType(AppointmentStatusType statusType) {
			return null;
		}
		protected internal virtual void CommitImport(Appointment apt, VEvent ev) {
			AfterImport(apt, ev);
		}
		/// <summary>
		/// Counts the appointments read.
		/// </summary>
		protected void AfterImport(Appointment apt, VEvent ev) {
			ImportedCount++;
		}
		public int ImportedCount { get; private set; }
		protected internal virtual PatternExceptionBinder CreatePatternExceptionBinder() {
			return new PatternExceptionBinder();
		}
		protected internal virtual void ImportDeletedOccurrenceCore(Appointment exception) {
		}
		protected virtual void SetAppointmentResourceIds(Appointment apt, AppointmentResourceIdCollection resourceIds) {
			apt.ResourceIds.AddRange(resourceIds);
		}
	}
}
