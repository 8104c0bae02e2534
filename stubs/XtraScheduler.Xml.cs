// Stand-in for an outside library (the XtraScheduler.Xml namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls. Recurrence
// info, pattern references and resource ids are kept in data fields as XML.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using DevExpress.Utils.Serializing;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Utils;

namespace DevExpress.XtraScheduler.Xml {
	/// <summary>
	/// Writes a value with the name of its type, so that it is read back as the same type.
	/// </summary>
	static class TypedValueXml {
		public static void Write(XmlElement element, object value) {
			element.SetAttribute("Type", value.GetType().FullName);
			element.SetAttribute("Value", Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		public static object Read(XmlElement element) {
			string text = element.GetAttribute("Value");
			Type type = Type.GetType(element.GetAttribute("Type"));
			if(type == null || type == typeof(string))
				return text;
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}
		public static XmlElement Parse(string xml) {
			if(string.IsNullOrEmpty(xml))
				return null;
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return document.DocumentElement;
		}
	}
	public class RecurrenceInfoXmlPersistenceHelper {
		readonly IRecurrenceInfo info;
		readonly TimeZoneEngine timeZoneEngine;
		readonly TimeZoneInfo savingTimeZone;
		public RecurrenceInfoXmlPersistenceHelper(IRecurrenceInfo info, TimeZoneEngine timeZoneEngine, string timeZoneId, DateTimeSavingMode dateTimeSavingMode) {
			this.info = info;
			this.timeZoneEngine = timeZoneEngine;
			savingTimeZone = GetSavingTimeZone(timeZoneEngine, timeZoneId, dateTimeSavingMode);
		}
		/// <summary>
		/// The zone that the rule's times are saved in, as the appointment's own: the default
		/// appointment time zone when the engine has one, UTC in the Utc mode, else the
		/// appointment's zone, or the scheduler's when it names none.
		/// </summary>
		static TimeZoneInfo GetSavingTimeZone(TimeZoneEngine timeZoneEngine, string timeZoneId, DateTimeSavingMode dateTimeSavingMode) {
			if(timeZoneEngine.UseDefaultAppointmentTimeZone)
				return timeZoneEngine.DefaultAppointmentTimeZone;
			if(dateTimeSavingMode == DateTimeSavingMode.Utc)
				return TimeZoneInfo.Utc;
			return string.IsNullOrEmpty(timeZoneId) ? timeZoneEngine.OperationTimeZone : TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
		}
		public string ToXml() {
			if(info == null)
				return null;
			XmlElement element = new XmlDocument().CreateElement("RecurrenceInfo");
			if(info.Id != null) {
				XmlElement id = element.OwnerDocument.CreateElement("Id");
				TypedValueXml.Write(id, info.Id);
				element.AppendChild(id);
			}
			element.SetAttribute("Start", XmlConvert.ToString(TimeZoneEngine.ConvertTime(info.Start, timeZoneEngine.OperationTimeZone, savingTimeZone), XmlDateTimeSerializationMode.Unspecified));
			element.SetAttribute("End", XmlConvert.ToString(TimeZoneEngine.ConvertTime(info.End, timeZoneEngine.OperationTimeZone, savingTimeZone), XmlDateTimeSerializationMode.Unspecified));
			element.SetAttribute("Duration", XmlConvert.ToString(info.Duration));
			element.SetAttribute("AllDay", XmlConvert.ToString(info.AllDay));
			element.SetAttribute("Type", info.Type.ToString());
			element.SetAttribute("Range", info.Range.ToString());
			element.SetAttribute("OccurrenceCount", XmlConvert.ToString(info.OccurrenceCount));
			element.SetAttribute("Periodicity", XmlConvert.ToString(info.Periodicity));
			element.SetAttribute("WeekDays", XmlConvert.ToString((int)info.WeekDays));
			element.SetAttribute("DayNumber", XmlConvert.ToString(info.DayNumber));
			element.SetAttribute("WeekOfMonth", info.WeekOfMonth.ToString());
			element.SetAttribute("Month", XmlConvert.ToString(info.Month));
			element.SetAttribute("FirstDayOfWeek", info.FirstDayOfWeek.ToString());
			return element.OuterXml;
		}
		/// <summary>
		/// Reads a recurrence info; its times are read in the zone that they were saved in, as the
		/// appointment's own, and it takes the zone of the appointment it belongs to.
		/// </summary>
		public static IRecurrenceInfo ObjectFromXml(string xml, TimeZoneEngine timeZoneEngine, string timeZoneId, DateTimeSavingMode dateTimeSavingMode) {
			XmlElement element = TypedValueXml.Parse(xml);
			if(element == null)
				return null;
			RecurrenceInfo result = new RecurrenceInfo();
			XmlElement id = element["Id"];
			if(id != null)
				result.Id = TypedValueXml.Read(id);
			TimeZoneInfo savingTimeZone = GetSavingTimeZone(timeZoneEngine, timeZoneId, dateTimeSavingMode);
			result.Start = TimeZoneEngine.ConvertTime(XmlConvert.ToDateTime(element.GetAttribute("Start"), XmlDateTimeSerializationMode.Unspecified), savingTimeZone, timeZoneEngine.OperationTimeZone);
			result.End = TimeZoneEngine.ConvertTime(XmlConvert.ToDateTime(element.GetAttribute("End"), XmlDateTimeSerializationMode.Unspecified), savingTimeZone, timeZoneEngine.OperationTimeZone);
			result.Duration = XmlConvert.ToTimeSpan(element.GetAttribute("Duration"));
			result.AllDay = XmlConvert.ToBoolean(element.GetAttribute("AllDay"));
			result.Type = (RecurrenceType)Enum.Parse(typeof(RecurrenceType), element.GetAttribute("Type"));
			result.Range = (RecurrenceRange)Enum.Parse(typeof(RecurrenceRange), element.GetAttribute("Range"));
			result.OccurrenceCount = XmlConvert.ToInt32(element.GetAttribute("OccurrenceCount"));
			result.Periodicity = XmlConvert.ToInt32(element.GetAttribute("Periodicity"));
			result.WeekDays = (WeekDays)XmlConvert.ToInt32(element.GetAttribute("WeekDays"));
			result.DayNumber = XmlConvert.ToInt32(element.GetAttribute("DayNumber"));
			result.WeekOfMonth = (WeekOfMonth)Enum.Parse(typeof(WeekOfMonth), element.GetAttribute("WeekOfMonth"));
			result.Month = XmlConvert.ToInt32(element.GetAttribute("Month"));
			result.FirstDayOfWeek = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), element.GetAttribute("FirstDayOfWeek"));
			result.TimeZoneId = timeZoneId;
			return result;
		}
	}
	public class PatternReferenceXmlPersistenceHelper {
		readonly PatternReference reference;
		public PatternReferenceXmlPersistenceHelper(PatternReference reference) {
			this.reference = reference;
		}
		public string ToXml() {
			XmlElement element = new XmlDocument().CreateElement("PatternReference");
			element.SetAttribute("Index", XmlConvert.ToString(reference.RecurrenceIndex));
			if(reference.RecurrenceInfoId != null) {
				XmlElement id = element.OwnerDocument.CreateElement("Id");
				TypedValueXml.Write(id, reference.RecurrenceInfoId);
				element.AppendChild(id);
			}
			return element.OuterXml;
		}
		public static PatternReference ObjectFromXml(string xml) {
			XmlElement element = TypedValueXml.Parse(xml);
			if(element == null)
				return null;
			XmlElement id = element["Id"];
			return new PatternReference(id == null ? null : TypedValueXml.Read(id), XmlConvert.ToInt32(element.GetAttribute("Index")));
		}
	}
	public class AppointmentResourceIdCollectionXmlPersistenceHelper {
		readonly ResourceIdCollection ids;
		public AppointmentResourceIdCollectionXmlPersistenceHelper(ResourceIdCollection ids) {
			this.ids = ids;
		}
		public string ToXml() {
			XmlElement element = new XmlDocument().CreateElement("ResourceIds");
			foreach(object id in ids) {
				XmlElement item = element.OwnerDocument.CreateElement("ResourceId");
				if(id is EmptyResourceId)
					item.SetAttribute("Empty", "true");
				else
					TypedValueXml.Write(item, id);
				element.AppendChild(item);
			}
			return element.OuterXml;
		}
		public static void ObjectFromXml(ResourceIdCollection target, string xml) {
			XmlElement element = TypedValueXml.Parse(xml);
			if(element == null)
				return;
			foreach(XmlNode node in element.ChildNodes) {
				XmlElement item = node as XmlElement;
				if(item != null)
					target.Add(item.GetAttribute("Empty") == "true" ? EmptyResourceId.Id : TypedValueXml.Read(item));
			}
		}
	}
}
