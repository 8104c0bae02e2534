/*
 * Translates scheduler data between the WPF-side items (appointment, resource, label, status and
 * reminder items) and the core scheduler objects. The CreateXtra methods build core objects from
 * items, and the Create methods go the other way. Both directions use paired Copy overloads: a
 * base copy for fields every appointment has, a pattern copy for recurrence info, and an exception
 * copy for the pattern reference and recurrence index. Label and status ids are resolved through
 * the SchedulerControl and fall back to the default item's Id when nothing matches.
 */
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
namespace DevExpress.Xpf.Scheduling.Internal {
	static class XtraItemConverter {
		#region CreateXtraXXX
		/// <summary>
		/// Copies only Id, Type and Brush, so Color, DisplayName and MenuCaption keep their
		/// defaults.
		/// </summary>
		public static XtraAppointmentStatus CreateXtraStatus(AppointmentStatusItem source) {
#pragma warning disable DXA002
			return new XtraAppointmentStatus() {
				Id = source.Id,
				Type = source.Type,
				Brush = source.Brush
			};
#pragma warning restore DXA002
		}
		/// <summary>
		/// A plain property bag implementing IAppointmentStatus; its Dispose is empty.
		/// </summary>
		public class XtraAppointmentStatus : IAppointmentStatus {
			public object Id { get; set; }
			public AppointmentStatusType Type { get; set; }
			public System.Drawing.Color Color { get; set; }
			public Brush Brush { get; set; }
			public string DisplayName { get; set; }
			public string MenuCaption { get; set; }
			public void Dispose() {
			}
		}
		/// <summary>
		/// Both colour properties come from source.Color: ColorValue from ToArgb as an integer, and
		/// NamedColorValue from its string form.
		/// </summary>
		public static XtraAppointmentLabel CreateXtraLabel(AppointmentLabelItem source) {
#pragma warning disable DXA002
			return new XtraAppointmentLabel() {
				Id = source.Id,
				ColorValue = source.Color.ToArgb(),
				NamedColorValue = source.Color.ToString()
			};
#pragma warning restore DXA002
		}
		public class XtraAppointmentLabel : IAppointmentLabel {
			public object Id { get; set; }
			public int ColorValue { get; set; }
			public string NamedColorValue { get; set; }
			public string DisplayName { get; set; }
			public string MenuCaption { get; set; }
			public void Dispose() {
			}
		}
		/// <summary>
		/// ToList builds every resource before AddRange adds them in source order.
		/// </summary>
		public static ResourceBaseCollection CreateXtraResourceCollection(IEnumerable<ResourceItem> source, bool setColor) {
			var collection = new ResourceBaseCollection();
			collection.AddRange(source.Select(r => CreateXtraResource(r, setColor)).ToList());
			return collection;
		}
		/// <summary>
		/// The empty-resource sentinel maps by reference to ResourceBase.Empty instead of to a new
		/// resource. The colour is copied as a string only when setColor is true; otherwise
		/// ColorValue keeps its default.
		/// </summary>
		public static Resource CreateXtraResource(ResourceItem source, bool setColor) {
			if (source == ResourceItemEmpty.Resource) return ResourceBase.Empty;
			ResourceBase target = new ResourceBase(source.Id, source.Caption);
			if (setColor) target.ColorValue = source.Color.ToString();
			target.Visible = source.Visible;
			return target;
		}
		/// <summary>
		/// Builds a blank core appointment of the given type tied to the scheduler's time-zone
		/// engine. It takes the first label and status, or the default items when those lists are
		/// empty. When a data source with custom field mappings exists, it also gets one named
		/// custom field per mapping, holding no value.
		/// </summary>
		public static AppointmentInstance CreateXtraAppointment(SchedulerControl scheduler, AppointmentType type) {
			AppointmentInstance target = new AppointmentInstance(type);
			((IInternalAppointment)target).TimeZoneEngine = scheduler.TimeZoneEngine;
			// CreateXtraLabel is called only to obtain the Id; the label object it creates is
			// discarded. The same holds for the status on the next line.
			target.LabelKey = CreateXtraLabel(scheduler.LabelItems.FirstOrDefault() ?? AppointmentLabelItem.Default).Id;
			target.StatusKey = CreateXtraStatus(scheduler.StatusItems.FirstOrDefault() ?? AppointmentStatusItem.Default).Id;
			var dataSource = scheduler.DataSource;
			if (dataSource == null) return target;
			var mappings = dataSource.AppointmentMappings.CustomFieldMappings;
			if (mappings == null) return target;
			var count = mappings.Count;
			for (int i = 0; i < count; i++)
				target.CustomFields.Add(new CustomField() { Name = mappings[i].Name });
			return target;
		}
		/// <summary>
		/// Both public overloads share one walk. The list form keeps only the core appointments.
		/// The dictionary form maps each one to the item it came from, and Dictionary.Add throws if
		/// a key repeats.
		/// </summary>
		public static void CreateXtraAppointments(SchedulerControl scheduler, IEnumerable<AppointmentItem> source, IList<Appointment> target) {
			CreateXtraAppointments(scheduler, source, (t, s) => target.Add(t));
		}
		public static void CreateXtraAppointments(SchedulerControl scheduler, IEnumerable<AppointmentItem> source, Dictionary<Appointment, AppointmentItem> target) {
			CreateXtraAppointments(scheduler, source, (t, s) => target.Add(t, s));
		}
		/// <summary>
		/// Normal, Occurrence and ChangedOccurrence items become one core appointment each. A
		/// Pattern is added first, then each exception from scheduler.GetExceptions. Any other item
		/// type, such as a standalone DeletedOccurrence, is skipped.
		/// </summary>
		static void CreateXtraAppointments(SchedulerControl scheduler, IEnumerable<AppointmentItem> sourceAppointments, Action<Appointment, AppointmentItem> add) {
			foreach (var source in sourceAppointments) {
				switch (source.Type) {
					case AppointmentType.Normal:
					case AppointmentType.Occurrence:
					case AppointmentType.ChangedOccurrence:
						add(CreateXtraNormalAppointment(scheduler, source, source.Type), source);
						break;
					case AppointmentType.Pattern:
						var pattern = CreateXtraPatternAppointment(scheduler, source);
						add(pattern, source);
						var exceptions = scheduler.GetExceptions(source);
						foreach (var exception in exceptions) {
							switch (exception.Type) {
								case AppointmentType.DeletedOccurrence:
									// A deleted occurrence is made by the pattern itself from its
									// recurrence index and paired with the pattern item, not with
									// the exception item.
									add(pattern.CreateException(exception.Type, exception.RecurrenceIndex), source);
									break;
								default:
									// Other exceptions are built as separate core appointments,
									// registered with the pattern's recurrence chain, and paired
									// with their own exception item.
									var xtraOccurence = CreateXtraExceptionAppointment(scheduler, exception);
									((IInternalAppointment)pattern).RecurrenceChain.RegisterException(xtraOccurence);
									add(xtraOccurence, exception);
									break;
							}
						}
						break;
				}
			}
		}
		#endregion
		#region CreateXXX
		/// <summary>
		/// Maps each resource through CreateResource, so ResourceBase.Empty comes back as the
		/// ResourceItemEmpty sentinel.
		/// </summary>
		public static IList<ResourceItem> CreateResourceCollection(IEnumerable<Resource> sourceResources) {
			var targetResources = new List<ResourceItem>();
			targetResources.AddRange(sourceResources.Select(r => CreateResource(r)));
			return targetResources;
		}
		public static ResourceItem CreateResource(Resource source) {
			if (source == ResourceBase.Empty) return ResourceItemEmpty.Resource;
			return new ResourceItem() {
				Id = source.Id,
				Caption = source.Caption,
				Color = StringToColor(source.ColorValue),
				Visible = source.Visible
			};
		}
		/// <summary>
		/// Base fields are copied for every type. Recurrence info is copied only for a Pattern, and
		/// the pattern reference only for ChangedOccurrence or DeletedOccurrence. Type is set first
		/// because these checks read target.Type.
		/// </summary>
		public static AppointmentItem CreateAppointment(SchedulerControl scheduler, Appointment source) {
			AppointmentItem target = scheduler.CreateAppointmentItem();
			target.Type = source.Type;
			CopyAppointmentBaseProperties(source, target);
			if (target.Type == AppointmentType.Pattern) CopyPatternAppointmentProperties(source, target);
			if (target.Type == AppointmentType.ChangedOccurrence || target.Type == AppointmentType.DeletedOccurrence) CopyExceptionAppointmentProperties(source, target);
			return target;
		}
		/// <summary>
		/// Does not set target.Type, so the item keeps whatever type CreateAppointmentItem gave it.
		/// </summary>
		public static AppointmentItem CreateNormalAppointment(SchedulerControl scheduler, Appointment source) {
			AppointmentItem target = scheduler.CreateAppointmentItem();
			CopyAppointmentBaseProperties(source, target);
			return target;
		}
		public static AppointmentItem CreatePatternAppointment(SchedulerControl scheduler, Appointment source) {
			AppointmentItem target = scheduler.CreateAppointmentItem();
			target.Type = AppointmentType.Pattern;
			CopyAppointmentBaseProperties(source, target);
			CopyPatternAppointmentProperties(source, target);
			return target;
		}
		public static AppointmentItem CreateExceptionAppointment(SchedulerControl scheduler, Appointment source) {
			AppointmentItem target = scheduler.CreateAppointmentItem();
			target.Type = source.Type;
			CopyAppointmentBaseProperties(source, target);
			CopyExceptionAppointmentProperties(source, target);
			return target;
		}
		/// <summary>
		/// The reminder is created through appointment.CreateNewReminder but not added here; the
		/// caller adds it to Reminders.
		/// </summary>
		static Reminder CreateXtraReminder(Appointment appointment, ReminderItem source) {
			var target = appointment.CreateNewReminder();
			target.AlertTime = source.AlertTime;
			target.TimeBeforeStart = source.TimeBeforeStart;
			return target;
		}
		#endregion
		#region PrivateCopyMethods
		static AppointmentInstance CreateXtraNormalAppointment(SchedulerControl scheduler, AppointmentItem source, AppointmentType type) {
			// Start, duration and subject go through the constructor, and the remaining fields
			// through CopyAppointmentBaseProperties.
			AppointmentInstance target = new AppointmentInstance(type, source.Start, source.Duration, source.Subject);
			CopyAppointmentBaseProperties(scheduler, source, target);
			target.ResourceIds.AddRange(source.ResourceIds);
			return target;
		}
		static AppointmentInstance CreateXtraPatternAppointment(SchedulerControl scheduler, AppointmentItem source) {
			AppointmentInstance target = new AppointmentInstance(AppointmentType.Pattern, source.Start, source.Duration, source.Subject);
			CopyAppointmentBaseProperties(scheduler, source, target);
			CopyPatternAppointmentProperties(source, target);
			target.ResourceIds.AddRange(source.ResourceIds);
			return target;
		}
		/// <summary>
		/// The type comes from the item, so a ChangedOccurrence stays a ChangedOccurrence. Deleted
		/// occurrences do not come through here.
		/// </summary>
		static AppointmentInstance CreateXtraExceptionAppointment(SchedulerControl scheduler, AppointmentItem source) {
			AppointmentInstance target = new AppointmentInstance(source.Type, source.Start, source.Duration, source.Subject);
			CopyAppointmentBaseProperties(scheduler, source, target);
			target.ResourceIds.AddRange(source.ResourceIds);
			CopyExceptionAppointmentProperties(source, target);
			return target;
		}
		static ReminderItem CreateReminder(Reminder source) {
			ReminderItem target = new ReminderItem();
			target.AlertTime = source.AlertTime;
			target.TimeBeforeStart = source.TimeBeforeStart;
			return target;
		}
		/// <summary>
		/// Custom fields and reminders are cleared and rebuilt from the item, so running this twice
		/// on one appointment does not duplicate them. An unknown LabelId or StatusId falls back to
		/// the default label or status Id. Start, duration, subject and resources are not copied
		/// here; the callers set them.
		/// </summary>
		static void CopyAppointmentBaseProperties(SchedulerControl scheduler, AppointmentItem source, Appointment target) {
			target.AllDay = source.AllDay;
			target.Location = source.Location;
			target.Description = source.Description;
			target.TimeZoneId = source.TimeZoneId;
			var label = scheduler.GetLabelItemById(source.LabelId);
			target.LabelKey = label == null ? AppointmentLabelItem.Default.Id : label.Id;
			var status = scheduler.GetStatusItemById(source.StatusId);
			target.StatusKey = status == null ? AppointmentStatusItem.Default.Id : status.Id;
			target.CustomFields.Clear();
			foreach (string prop in source.CustomFields.Properties) {
				target.CustomFields.Add(new CustomField(prop, source.CustomFields[prop]));
			}
			var sourceReminders = source.Reminders;
			var count = sourceReminders.Count;
			target.Reminders.Clear();
			for (int i = 0; i < count; i++) {
				target.Reminders.Add(CreateXtraReminder(target, sourceReminders[i]));
			}
		}
		/// <summary>
		/// The reverse copy takes LabelKey and StatusKey as they are, with no lookup. Custom fields
		/// are set by name, so a repeated name overwrites the earlier value. Reminders are appended
		/// to whatever target.Reminders already holds.
		/// </summary>
		static void CopyAppointmentBaseProperties(Appointment source, AppointmentItem target) {
			target.Start = source.Start;
			target.End = source.End;
			target.AllDay = source.AllDay;
			target.Subject = source.Subject;
			target.Location = source.Location;
			target.Description = source.Description;
			target.LabelId = source.LabelKey;
			target.StatusId = source.StatusKey;
			target.TimeZoneId = source.TimeZoneId;
			target.SetResourceIds(source.ResourceIds);
			foreach (var item in source.CustomFields) {
				target.CustomFields[item.Name] = item.Value;
			}
			var sourceReminders = source.Reminders;
			var count = sourceReminders.Count;
			for (int i = 0; i < count; i++) {
				target.Reminders.Add(CreateReminder(sourceReminders[i]));
			}
		}
		static void CopyExceptionAppointmentProperties(Appointment source, AppointmentItem target) {
			// Passes the pattern's recurrence-info id and this occurrence's index together as the
			// item's pattern reference.
			target.SetPatternReference(((IInternalAppointment)source).RecurrenceInfoId, source.RecurrenceIndex);
		}
		static void CopyExceptionAppointmentProperties(AppointmentItem source, Appointment target) {
			((IInternalAppointment)target).RecurrenceInfoId = source.RecurrenceInfoId;
			((IInternalAppointment)target).SetRecurrenceIndex(source.RecurrenceIndex);
		}
		static void CopyPatternAppointmentProperties(Appointment source, AppointmentItem target) {
			target.SetRecurrenceInfo(source.RecurrenceInfo);
		}
		static void CopyPatternAppointmentProperties(AppointmentItem source, Appointment target) {
			// Copies into the target's existing RecurrenceInfo instead of replacing that object.
			target.RecurrenceInfo.Assign(source.RecurrenceInfo, true);
		}
		/// <summary>
		/// A null or empty name gives fully transparent black (all four channels zero). Anything
		/// else goes through WPF's ColorConverter, so "#FF0000FF" yields opaque blue and an
		/// unparseable string throws.
		/// </summary>
		static Color StringToColor(string colorName) {
			if (!String.IsNullOrEmpty(colorName))
				return (Color)ColorConverter.ConvertFromString(colorName);
			else
				return Color.FromArgb(0, 0, 0, 0);
		}
		#endregion
	}
}
