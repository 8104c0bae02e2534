/*
 * Converts lists of reminders to and from XML through the serialization library's collection
 * persistence framework. LoadFromXml fills a new list through
 * ReminderCollectionXmlPersistenceHelper, whose loader builds one ReminderItem per node with
 * ReminderXmlLoader. ToXml wraps each reminder in a ReminderContextElement that writes it through
 * ReminderXmlPersistenceHelper. Every class carries the same time-zone engine and appointment zone
 * id. Alert times are therefore moved from operation time into the appointment's zone when written
 * and back when read, and with a null engine they pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DevExpress.Utils.Serializing;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling.Internal {
	static class ReminderXmlHelper {
		/// <summary>
		/// The list passed to the helper is the one returned, so whatever the loader adds during
		/// FromXml ends up in the result.
		/// </summary>
		public static IList<ReminderItem> LoadFromXml(string xml, TimeZoneEngine timeZoneEngine, string timeZoneId) {
			var result = new List<ReminderItem>();
			ReminderCollectionXmlPersistenceHelper helper = new ReminderCollectionXmlPersistenceHelper(result, timeZoneEngine, timeZoneId);
			helper.FromXml(xml);
			return result;
		}
		public static string ToXml(IEnumerable<ReminderItem> value, TimeZoneEngine timeZoneEngine, string timeZoneId) {
			// ToList makes the helper work on its own list, and the caller's sequence is
			// enumerated once.
			ReminderCollectionXmlPersistenceHelper helper = new ReminderCollectionXmlPersistenceHelper(value.ToList(), timeZoneEngine, timeZoneId);
			return helper.ToXml();
		}
		class ReminderCollectionXmlPersistenceHelper : CollectionXmlPersistenceHelper {
			readonly List<ReminderItem> target;
			readonly TimeZoneEngine timeZoneEngine;
			readonly string appointmentTimeZoneId;
			public ReminderCollectionXmlPersistenceHelper(List<ReminderItem> target, TimeZoneEngine timeZoneEngine, string appointmentTimeZoneId)
				: base(target) {
				this.target = target;
				this.timeZoneEngine = timeZoneEngine;
				this.appointmentTimeZoneId = appointmentTimeZoneId;
			}
			/// <summary>
			/// The element name for the whole collection; ReminderCollectionXmlLoader reads back
			/// under the same name.
			/// </summary>
			protected override string XmlCollectionName { get { return "Reminders"; } }
			protected override ObjectCollectionXmlLoader CreateObjectCollectionXmlLoader(XmlNode root) {
				return new ReminderCollectionXmlLoader(root, target, timeZoneEngine, appointmentTimeZoneId);
			}
			protected override IXmlContextItem CreateXmlContextItem(object obj) {
				return new ReminderContextElement((ReminderItem)obj, timeZoneEngine, appointmentTimeZoneId);
			}
		}
		class ReminderCollectionXmlLoader : ObjectCollectionXmlLoader {
			readonly List<ReminderItem> target;
			readonly TimeZoneEngine timeZoneEngine;
			readonly string appointmentTimeZoneId;
			public ReminderCollectionXmlLoader(XmlNode root, List<ReminderItem> target, TimeZoneEngine timeZoneEngine, string appointmentTimeZoneId)
				: base(root) {
				this.target = target;
				this.timeZoneEngine = timeZoneEngine;
				this.appointmentTimeZoneId = appointmentTimeZoneId;
			}
			protected override System.Collections.ICollection Collection { get { return target; } }
			protected override string XmlCollectionName { get { return "Reminders"; } }
			/// <summary>
			/// Every node gets a fresh ReminderItem, so loaded reminders share no instance. The
			/// helper returns that item once it is filled.
			/// </summary>
			protected override object LoadObject(XmlNode root) {
				ReminderXmlPersistenceHelper helper = new ReminderXmlPersistenceHelper(new ReminderItem(), timeZoneEngine, appointmentTimeZoneId);
				return helper.FromXmlNode(root);
			}
			protected override void AddObjectToCollection(object obj) {
				target.Add((ReminderItem)obj);
			}
			/// <summary>
			/// Clears the same list that LoadFromXml returns to its caller.
			/// </summary>
			protected override void ClearCollectionObjects() {
				target.Clear();
			}
		}
		class ReminderXmlPersistenceHelper : XmlPersistenceHelper {
			readonly ReminderItem reminder;
			readonly TimeZoneEngine timeZoneEngine;
			readonly string appointmentTimeZoneId;
			public ReminderXmlPersistenceHelper(ReminderItem reminder, TimeZoneEngine timeZoneEngine, string appointmentTimeZoneId) {
				this.reminder = reminder;
				this.timeZoneEngine = timeZoneEngine;
				this.appointmentTimeZoneId = appointmentTimeZoneId;
			}
			public override ObjectXmlLoader CreateObjectXmlLoader(XmlNode root) {
				ReminderXmlLoader loader = new ReminderXmlLoader(root, reminder, timeZoneEngine, appointmentTimeZoneId);
				return loader;
			}
			/// <summary>
			/// Writes AlertTime and TimeBeforeStart as attributes. The third argument of each
			/// attribute is its default (DateTime.MinValue and fifteen minutes), and
			/// ReminderXmlLoader uses the same defaults when reading.
			/// </summary>
			protected override IXmlContext GetXmlContext() {
				XmlContext context = new XmlContext("Reminder");
				DateTime alertTime = reminder.AlertTime;
				if (timeZoneEngine != null) {
					// A null or empty zone id means the appointment uses the default appointment
					// zone, so the default-zone conversion is used instead of a named zone.
					if (String.IsNullOrEmpty(appointmentTimeZoneId))
						alertTime = timeZoneEngine.FromOperationTimeToDefaultAppointmentTimeZone(alertTime);
					else
						alertTime = timeZoneEngine.FromOperationTime(alertTime, appointmentTimeZoneId);
				}
				context.Attributes.Add(new DateTimeContextAttribute("AlertTime", alertTime, DateTime.MinValue));
				context.Attributes.Add(new TimeSpanContextAttribute("TimeBeforeStart", reminder.TimeBeforeStart, DateTimeHelper.FifteenMinutesSpan));
				return context;
			}
		}
		class ReminderXmlLoader : ObjectXmlLoader {
			readonly ReminderItem reminder;
			readonly TimeZoneEngine timeZoneEngine;
			readonly string appointmentTimeZoneId;
			public ReminderXmlLoader(XmlNode root, ReminderItem reminder, TimeZoneEngine timeZoneEngine, string appointmentTimeZoneId)
				: base(root) {
					this.reminder = reminder;
					this.timeZoneEngine = timeZoneEngine;
					this.appointmentTimeZoneId = appointmentTimeZoneId;
			}
			/// <summary>
			/// Mirrors GetXmlContext. A missing AlertTime reads as DateTime.MinValue and a missing
			/// TimeBeforeStart as fifteen minutes, and the zone conversion runs the other way, into
			/// operation time.
			/// </summary>
			public override object ObjectFromXml() {
				DateTime alertTime = base.ReadAttributeAsDateTime("AlertTime", DateTime.MinValue);
				if (timeZoneEngine != null) {
					if (String.IsNullOrEmpty(appointmentTimeZoneId))
						alertTime = timeZoneEngine.ToOperationTimeFromDefaultAppointmentTimeZone(alertTime);
					else
						alertTime = timeZoneEngine.ToOperationTime(alertTime, appointmentTimeZoneId);
				}
				reminder.TimeBeforeStart = base.ReadAttributeAsTimeSpan("TimeBeforeStart", DateTimeHelper.FifteenMinutesSpan);
				reminder.AlertTime = alertTime;
				return reminder;
			}
		}
		class ReminderContextElement : XmlContextItem {
			readonly ReminderItem reminder;
			readonly TimeZoneEngine timeZoneEngine;
			readonly string appointmentTimeZoneId;
			public ReminderContextElement(ReminderItem reminder, TimeZoneEngine timeZoneEngine, string appointmentTimeZoneId)
				: base("Reminder", reminder, null) {
				this.reminder = reminder;
				this.timeZoneEngine = timeZoneEngine;
				this.appointmentTimeZoneId = appointmentTimeZoneId;
			}
			/// <summary>
			/// Writes this single reminder as its own XML through the per-reminder helper.
			/// </summary>
			public override string ValueToString() {
				return new ReminderXmlPersistenceHelper(reminder, timeZoneEngine, appointmentTimeZoneId).ToXml();
			}
		}
	}
}
