// Stand-in for an outside library (the XtraScheduler.iCalendar.Components namespace) that can't
// be had here: only the members that the scheduler's files call, written from those calls.
// The calendar and its events are those of the Ical.Net package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;

namespace DevExpress.XtraScheduler.iCalendar.Components {
	/// <summary>
	/// A calendar: the events that an export writes or an import reads.
	/// </summary>
	public class iCalendarContainer {
		Calendar calendar = new Calendar();
		public IEnumerable<VEvent> Events { get { return calendar.Events.Select(x => new VEvent(x)); } }
		internal void Add(VEvent ev) {
			calendar.Events.Add(ev.Event);
		}
		/// <summary>
		/// The VTIMEZONE of a zone that the events' times name; UTC times name none.
		/// </summary>
		internal void AddTimeZone(TimeZoneInfo zone) {
			if(zone.Id != CalDateTime.UtcTzId)
				calendar.AddTimeZone(zone);
		}
		internal void Load(Stream stream) {
			using(StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
				calendar = Calendar.Load(reader.ReadToEnd());
		}
		internal void Save(Stream stream) {
			byte[] text = new UTF8Encoding(false).GetBytes(new CalendarSerializer().SerializeToString(calendar));
			stream.Write(text, 0, text.Length);
		}
	}
	/// <summary>
	/// An event of a calendar. A series and its changed occurrences share Uid; a changed
	/// occurrence names the start it replaces as its recurrence id.
	/// </summary>
	public class VEvent {
		internal VEvent(CalendarEvent ev) {
			Event = ev;
		}
		internal CalendarEvent Event { get; private set; }
		public string Uid { get { return Event.Uid; } }
		public bool IsOccurrence { get { return Event.RecurrenceIdentifier != null; } }
	}
}
