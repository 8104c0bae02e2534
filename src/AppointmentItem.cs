using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// An appointment of the scheduler. A normal appointment stands alone; a pattern holds the
	/// RecurrenceInfo of a series; a changed or deleted occurrence of a series refers to its
	/// pattern by RecurrenceInfoId and its RecurrenceIndex in the series. Bound to a source
	/// object through the AppointmentMappings, it reads its values from that object and writes
	/// every change back.
	/// </summary>
	public class AppointmentItem : SourceObjectContainer {
		IDataBinder<AppointmentItem> binder;
		IDataBinder<ExpandoDictionaryObject> customFieldsBinder;
		internal TimeZoneEngine timeZoneEngine;
		AppointmentItemCollection owner;
		DateTimeSavingMode dateTimeSavingMode;
		bool resourceSharing;
		AppointmentType type;
		DateTime start, end;
		bool allDay;
		string subject, location, description, timeZoneId;
		object labelId, statusId, recurrenceInfoId;
		int recurrenceIndex = -1;
		IRecurrenceInfo recurrenceInfo;
		AppointmentItem pattern;
		DateTimeRange queryInterval;
		readonly ObservableCollection<object> resourceIds = new ObservableCollection<object>();
		readonly ObservableCollection<ReminderItem> reminders = new ObservableCollection<ReminderItem>();
		public AppointmentItem() {
			this.timeZoneEngine = new TimeZoneEngine();
			resourceIds.CollectionChanged += (s, e) => OnResourceIdsChanged();
			reminders.CollectionChanged += OnRemindersChanged;
			// A series moves with its pattern's start: its occurrences are counted from its rule's.
			PropertyChanged += (s, e) => { if(e.PropertyName == "Start" && type == AppointmentType.Pattern && recurrenceInfo != null) recurrenceInfo.Start = start; };
		}
		internal AppointmentMappings Mappings { get { return (AppointmentMappings)base.Mappings; } }
		/// <summary>
		/// Joins the item to its scheduler: its time zones, how its times are saved, and whether
		/// it may have several resources.
		/// </summary>
		internal void Init(SchedulerControl scheduler, TimeZoneEngine timeZoneEngine, DateTimeSavingMode dateTimeSavingMode, bool resourceSharing) {
			Init(scheduler.AppointmentItems, timeZoneEngine, dateTimeSavingMode, resourceSharing);
		}
		internal void Init(AppointmentItemCollection owner, TimeZoneEngine timeZoneEngine, DateTimeSavingMode dateTimeSavingMode, bool resourceSharing) {
			this.owner = owner;
			this.timeZoneEngine = timeZoneEngine;
			this.dateTimeSavingMode = dateTimeSavingMode;
			this.resourceSharing = resourceSharing;
			foreach(ReminderItem reminder in reminders)
				InitReminder(reminder);
		}
		/// <summary>
		/// A reminder of the item dismisses and snoozes through the item's scheduler.
		/// </summary>
		void InitReminder(ReminderItem reminder) {
			reminder.Init(owner == null ? null : owner.Scheduler, this);
		}
		protected override void UnBind() {
			if(customFieldsBinder != null) {
				((IDisposable)customFieldsBinder).Dispose();
				customFieldsBinder = null;
			}
			if(binder != null) {
				((IDisposable)binder).Dispose();
				binder = null;
			}
			CustomFields.Clear();
		}
		/// <summary>
		/// Type is bound before the recurrence info, whose form depends on it, and the time zone
		/// before the times, which are read in it.
		/// </summary>
		protected override void Bind() {
			binder = DataBinder.New(this, SourceObject, false);
			customFieldsBinder = DataBinder.New(CustomFields, SourceObject, false);
			if(Mappings.Id != null) MappingsHelper.BindObject(this, binder, "Id", x => x.Mappings.Id, x => x.Id, (x, v) => x.Id = v);
			if(Mappings.Type != null) MappingsHelper.BindAppointmentType(this, binder);
			if(Mappings.TimeZoneId != null) MappingsHelper.BindTimeZoneId(this, binder, dateTimeSavingMode);
			if(Mappings.Start != null) MappingsHelper.BindDateTime(this, binder, "Start", x => x.Mappings.Start, x => x.Start, (x, v) => x.SetStartOnly(v), dateTimeSavingMode);
			if(Mappings.End != null) MappingsHelper.BindDateTime(this, binder, "End", x => x.Mappings.End, x => x.End, (x, v) => x.End = v, dateTimeSavingMode);
			if(Mappings.AllDay != null) MappingsHelper.BindBoolean(this, binder, "AllDay", x => x.Mappings.AllDay, x => x.AllDay, (x, v) => x.AllDay = v);
			if(Mappings.Subject != null) MappingsHelper.BindString(this, binder, "Subject", x => x.Mappings.Subject, x => x.Subject, (x, v) => x.Subject = v);
			if(Mappings.Location != null) MappingsHelper.BindString(this, binder, "Location", x => x.Mappings.Location, x => x.Location, (x, v) => x.Location = v);
			if(Mappings.Description != null) MappingsHelper.BindString(this, binder, "Description", x => x.Mappings.Description, x => x.Description, (x, v) => x.Description = v);
			if(Mappings.LabelId != null) MappingsHelper.BindObject(this, binder, "LabelId", x => x.Mappings.LabelId, x => x.LabelId, (x, v) => x.LabelId = v);
			if(Mappings.StatusId != null) MappingsHelper.BindObject(this, binder, "StatusId", x => x.Mappings.StatusId, x => x.StatusId, (x, v) => x.StatusId = v);
			if(Mappings.ResourceId != null) {
				if(resourceSharing)
					MappingsHelper.BindAppointmentResourceIds(this, binder);
				else
					MappingsHelper.BindAppointmentResourceId(this, binder);
			}
			if(Mappings.RecurrenceInfo != null) MappingsHelper.BindRecurrenceInfo(this, binder, dateTimeSavingMode);
			if(Mappings.Reminder != null) MappingsHelper.BindAppointmentReminders(this, binder);
			MappingsHelper.BindCustomFields(this, customFieldsBinder, Mappings);
		}
		/// <summary>
		/// Whether the item stands on its own: a plain appointment or a series' pattern.
		/// </summary>
		public bool IsBase { get { return type == AppointmentType.Normal || type == AppointmentType.Pattern; } }
		/// <summary>
		/// Whether the item replaces an occurrence of a series: changed or deleted.
		/// </summary>
		public bool IsException { get { return type == AppointmentType.ChangedOccurrence || type == AppointmentType.DeletedOccurrence; } }
		/// <summary>
		/// The form of the recurrence info depends on the type, so a change of the type is also
		/// one of RecurrenceInfo. A pattern always has a rule: one that repeats daily from its
		/// start until it is given another.
		/// </summary>
		public AppointmentType Type {
			get { return type; }
			set { SetProperty(ref type, value, "Type", OnTypeChanged); }
		}
		void OnTypeChanged() {
			if(type == AppointmentType.Pattern && recurrenceInfo == null)
				RecurrenceInfo = new RecurrenceInfo(start) { Duration = Duration, AllDay = allDay };
			else
				RaisePropertyChanged("RecurrenceInfo", recurrenceInfo);
		}
		/// <summary>
		/// A new start keeps the length: End moves with it before the change of Start is told. A
		/// caller that sets both sets Start first.
		/// </summary>
		public DateTime Start { get { return start; } set { TimeSpan duration = Duration; SetProperty(ref start, value, "Start", () => End = value + duration); } }
		/// <summary>
		/// The start alone, End staying: the value that the source object holds.
		/// </summary>
		internal void SetStartOnly(DateTime value) { SetProperty(ref start, value, "Start", () => RaisePropertyChanged("Duration", null)); }
		public DateTime End { get { return end; } set { SetProperty(ref end, value, "End", () => RaisePropertyChanged("Duration", null)); } }
		public TimeSpan Duration { get { return end - start; } }
		public DateTimeRange Interval { get { return new DateTimeRange(start, end); } }
		/// <summary>
		/// For a pattern, the span of its series with its changed occurrences: where the series
		/// can be met.
		/// </summary>
		internal DateTimeRange QueryInterval { get { return queryInterval; } }
		internal void SetQueryTime(DateTimeRange interval) {
			DateTimeRange oldValue = queryInterval;
			if(oldValue == interval)
				return;
			queryInterval = interval;
			RaisePropertyChanged("QueryInterval", oldValue);
		}
		public bool AllDay { get { return allDay; } set { SetProperty(ref allDay, value, "AllDay"); } }
		public string Subject { get { return subject; } set { SetProperty(ref subject, value, "Subject"); } }
		public string Location { get { return location; } set { SetProperty(ref location, value, "Location"); } }
		public string Description { get { return description; } set { SetProperty(ref description, value, "Description"); } }
		public object LabelId { get { return labelId; } set { SetProperty(ref labelId, value, "LabelId"); } }
		public object StatusId { get { return statusId; } set { SetProperty(ref statusId, value, "StatusId"); } }
		/// <summary>
		/// The id of the zone in which the source object keeps the times; null for the
		/// scheduler's own.
		/// </summary>
		public string TimeZoneId { get { return timeZoneId; } set { SetProperty(ref timeZoneId, value, "TimeZoneId"); } }
		#region Resources
		/// <summary>
		/// The appointment's resources; no resource is the empty resource.
		/// </summary>
		public ObservableCollection<object> ResourceIds { get { return resourceIds; } }
		/// <summary>
		/// The first resource, or the empty resource's id when there is none.
		/// </summary>
		public object ResourceId {
			get { return HasEmptyResource() ? ResourceItemEmpty.Id : resourceIds[0]; }
			set { SetResourceIds(ResourceBase.IsEmptyResourceId(value) ? null : new[] { value }); }
		}
		public bool HasEmptyResource() {
			return resourceIds.All(ResourceBase.IsEmptyResourceId);
		}
		/// <summary>
		/// Whether the appointment's resources are ids, in their order; the empty resource's id
		/// is no resource.
		/// </summary>
		public bool ResourcesEqual(IEnumerable<object> ids) {
			return ids.Where(x => !ResourceBase.IsEmptyResourceId(x)).SequenceEqual(resourceIds);
		}
		/// <summary>
		/// Whether the appointment has the resource; the empty resource's id asks whether it has
		/// none.
		/// </summary>
		public bool HasResource(object resourceId) {
			return ResourceBase.IsEmptyResourceId(resourceId) ? HasEmptyResource() : resourceIds.Contains(resourceId);
		}
		/// <summary>
		/// Whether the appointment has one of the resources: any, for no list; with
		/// emptyResourceMatchesAll, an appointment without a resource has them all.
		/// </summary>
		public bool HasAtLeastOneResource(IEnumerable<object> resourceIds, bool emptyResourceMatchesAll) {
			if(resourceIds == null || (emptyResourceMatchesAll && HasEmptyResource()))
				return true;
			return resourceIds.Any(HasResource);
		}
		/// <summary>
		/// Replaces the resources with ids; the empty resource's id is no resource.
		/// </summary>
		public void SetResourceIds(IEnumerable<object> ids) {
			List<object> newIds = ids == null ? new List<object>() : ids.Where(x => !ResourceBase.IsEmptyResourceId(x)).ToList();
			if(newIds.SequenceEqual(resourceIds))
				return;
			resourceIds.Clear();
			foreach(object id in newIds)
				resourceIds.Add(id);
		}
		void OnResourceIdsChanged() {
			RaisePropertyChanged("ResourceIds", resourceIds);
			RaisePropertyChanged("ResourceId", null);
		}
		#endregion
		#region Recurrence
		/// <summary>
		/// The rule of the series: a pattern's own, or that of the pattern an occurrence is
		/// joined to.
		/// </summary>
		public IRecurrenceInfo RecurrenceInfo {
			get { return type != AppointmentType.Pattern && pattern != null ? pattern.RecurrenceInfo : recurrenceInfo; }
			set {
				IRecurrenceInfo oldValue = recurrenceInfo;
				if(oldValue == value)
					return;
				if(oldValue != null)
					oldValue.PropertyChanged -= OnRecurrenceInfoPropertyChanged;
				recurrenceInfo = value;
				if(value != null)
					value.PropertyChanged += OnRecurrenceInfoPropertyChanged;
				RaisePropertyChanged("RecurrenceInfo", oldValue);
				RaisePropertyChanged("RecurrenceInfoId", null);
			}
		}
		/// <summary>
		/// The id of the series' recurrence info: a pattern's own, or that of the pattern an
		/// occurrence belongs to.
		/// </summary>
		public object RecurrenceInfoId {
			get { return type == AppointmentType.Pattern && recurrenceInfo != null ? recurrenceInfo.Id : recurrenceInfoId; }
		}
		/// <summary>
		/// The index of an occurrence in its series; -1 for a normal appointment or a pattern.
		/// </summary>
		public int RecurrenceIndex { get { return recurrenceIndex; } }
		/// <summary>
		/// A new occurrence of this pattern's series: at index, starting at start, with the
		/// pattern's duration and values.
		/// </summary>
		internal AppointmentItem CreateOccurrence(int index, DateTime start) {
			AppointmentItem result = new AppointmentItem();
			result.owner = owner;
			result.timeZoneEngine = timeZoneEngine;
			result.dateTimeSavingMode = dateTimeSavingMode;
			result.resourceSharing = resourceSharing;
			result.type = AppointmentType.Occurrence;
			CopyProperties(this, result, start, start + Duration);
			result.SetPatternReference(RecurrenceInfoId, index);
			result.AssignRecurrenceInfoFromPattern(this);
			return result;
		}
		/// <summary>
		/// Gives target the values of source, between start and end; its type and series are
		/// left as they are.
		/// </summary>
		internal static void CopyProperties(AppointmentItem source, AppointmentItem target, DateTime start, DateTime end) {
			target.start = start;
			target.end = end;
			target.allDay = source.allDay;
			target.subject = source.subject;
			target.location = source.location;
			target.description = source.description;
			target.labelId = source.labelId;
			target.statusId = source.statusId;
			target.timeZoneId = source.timeZoneId;
			target.SetResourceIds(source.resourceIds);
			source.CustomFields.CopyTo(target.CustomFields);
		}
		/// <summary>
		/// Joins an occurrence to the pattern of its series, or parts it from it (null).
		/// </summary>
		internal void AssignRecurrenceInfoFromPattern(AppointmentItem pattern) {
			this.pattern = pattern;
		}
		/// <summary>
		/// Makes the item an occurrence of the series of recurrenceInfoId, at recurrenceIndex.
		/// </summary>
		internal void SetPatternReference(AppointmentItem pattern, int recurrenceIndex) {
			SetPatternReference(pattern.RecurrenceInfoId, recurrenceIndex);
			AssignRecurrenceInfoFromPattern(pattern);
		}
		internal void SetPatternReference(object recurrenceInfoId, int recurrenceIndex) {
			this.recurrenceInfoId = recurrenceInfoId;
			this.recurrenceIndex = recurrenceIndex;
			RaisePropertyChanged("RecurrenceIndex", null);
			RaisePropertyChanged("RecurrenceInfoId", null);
			RaisePropertyChanged("RecurrenceInfo", recurrenceInfo);
		}
		/// <summary>
		/// Takes what the RecurrenceInfo field holds: a pattern's recurrence info, or an
		/// occurrence's reference to its pattern.
		/// </summary>
		internal void SetRecurrenceInfoCore(object info) {
			PatternReference reference = info as PatternReference;
			if(reference != null) {
				SetPatternReference(reference.RecurrenceInfoId, reference.RecurrenceIndex);
				return;
			}
			RecurrenceInfo = info as IRecurrenceInfo;
		}
		/// <summary>
		/// Makes the item's recurrence info a copy of info, its id included.
		/// </summary>
		internal void SetRecurrenceInfo(IRecurrenceInfo info) {
			RecurrenceInfo copy = new RecurrenceInfo();
			copy.Assign(info, true);
			RecurrenceInfo = copy;
		}
		/// <summary>
		/// Gives the item the rule of info, keeping the id of its own info, if it has one, so
		/// that its exceptions stay joined to it.
		/// </summary>
		internal void AssignRecurrenceInfo(IRecurrenceInfo info) {
			if(recurrenceInfo == null)
				SetRecurrenceInfo(info);
			else
				recurrenceInfo.Assign(info);
		}
		void OnRecurrenceInfoPropertyChanged(object sender, PropertyChangedEventArgs e) {
			RaisePropertyChanged("RecurrenceInfo", recurrenceInfo);
		}
		#endregion
		#region Reminders
		public IList<ReminderItem> Reminders { get { return reminders; } }
		/// <summary>
		/// The first reminder, or null.
		/// </summary>
		public ReminderItem Reminder {
			get { return reminders.Count > 0 ? reminders[0] : null; }
			set {
				if(reminders.Count > 0)
					reminders.RemoveAt(0);
				if(value != null)
					reminders.Insert(0, value);
			}
		}
		public bool HasReminder { get { return reminders.Count > 0; } }
		/// <summary>
		/// When a reminder of the appointment comes due: at the time that a snooze set, else at
		/// the appointment's start less its TimeBeforeStart; that of a series before its first
		/// occurrence.
		/// </summary>
		internal DateTime GetAlertTime(ReminderItem reminder, PatternController patterns) {
			return reminder.AlertTime != DateTime.MinValue ? reminder.AlertTime : GetOccurrenceAlertTime(reminder, patterns, start);
		}
		/// <summary>
		/// The reminder's alert time before the first occurrence of the series that starts at or
		/// after from, or before the appointment itself; MaxValue when the series has no more.
		/// </summary>
		internal DateTime GetOccurrenceAlertTime(ReminderItem reminder, PatternController patterns, DateTime from) {
			AppointmentItem occurrence = type == AppointmentType.Pattern ? patterns.FindFirstOccurrenceOrException(RecurrenceInfoId, new DateTimeRange(from, DateTime.MaxValue)) : this;
			return occurrence == null ? DateTime.MaxValue : DateTimeHelper.AddTimeSpanWithoutOverfull(occurrence.Start, -reminder.TimeBeforeStart);
		}
		/// <summary>
		/// Gives the appointment reminders at the times before start that those of source have.
		/// </summary>
		internal void CopyReminders(AppointmentItem source) {
			SetReminders(source.Reminders.Select(x => new ReminderItem(x.TimeBeforeStart)).ToList());
		}
		/// <summary>
		/// Replaces the reminders with those of the list.
		/// </summary>
		internal void SetReminders(IList<ReminderItem> value) {
			while(reminders.Count > 0)
				reminders.RemoveAt(reminders.Count - 1);
			if(value == null)
				return;
			foreach(ReminderItem reminder in value)
				reminders.Add(reminder);
		}
		void OnRemindersChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if(e.OldItems != null) {
				foreach(ReminderItem reminder in e.OldItems) {
					reminder.PropertyChanged -= OnReminderPropertyChanged;
					reminder.UnInit();
				}
			}
			if(e.NewItems != null) {
				foreach(ReminderItem reminder in e.NewItems) {
					InitReminder(reminder);
					reminder.PropertyChanged += OnReminderPropertyChanged;
				}
			}
			RaisePropertyChanged("Reminders", reminders);
		}
		void OnReminderPropertyChanged(object sender, PropertyChangedEventArgs e) {
			RaisePropertyChanged("Reminders", reminders);
		}
		#endregion
	}
}
