/*
 * Edits an appointment through a copy: Initialize reads the subject, location, description, label,
 * status, resource list and custom fields into bindable properties, and the Apply and Replace
 * methods write them back. Every property change passes through OnPropertyChangedCore, which sets
 * a sticky flag for core fields and checks again whether the resource ids still match the
 * appointment. Custom field edits are tracked by name, so only those fields are copied back.
 * Initialize must run before SubscribePropertyChanged, because it creates the CustomFields object
 * that the subscription hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.Utils;

namespace DevExpress.Xpf.Scheduling {
	public abstract class AppointmentEditViewModelBase : ViewModelBase {
		readonly AppointmentItem appointment;
		readonly SchedulerControl scheduler;
		/// <summary>
		/// Names of the custom fields set since the last reset, one entry per change, so a field
		/// set twice is listed twice and copied twice.
		/// </summary>
		readonly List<string> changedCustomFieldNames;
		bool areResourcesChanged;
		bool areCorePropertiesChanged;
		protected AppointmentEditViewModelBase(AppointmentItem appointment, SchedulerControl scheduler) {
			Guard.ArgumentNotNull(appointment, "appointment");
			Guard.ArgumentNotNull(scheduler, "scheduler");
			this.scheduler = scheduler;
			this.appointment = appointment; 
			changedCustomFieldNames = new List<string>();
			// Initialize runs before the handlers are attached, so copying the appointment's
			// values in does not count as an edit.
			Initialize(appointment);
			SubscribePropertyChanged();
		}
		public bool IsNewAppointment { get { return Scheduler.AppointmentItems.IsNew(Appointment); } }
		public string Subject { get { return GetProperty(() => Subject); } set { SetProperty(() => Subject, value); } }
		public string Location { get { return GetProperty(() => Location); } set { SetProperty(() => Location, value); } }
		public string Description { get { return GetProperty(() => Description); } set { SetProperty(() => Description, value); } }
		public ExpandoDictionaryObject CustomFields { get { return GetProperty(() => CustomFields); } private set { SetProperty(() => CustomFields, value); } }
		/// <summary>
		/// The label and status combos don't list the defaults, so they write null for an
		/// appointment without a label or status: that is the default again.
		/// </summary>
		public AppointmentLabelItem Label { get { return GetProperty(() => Label); } set { SetProperty(() => Label, value ?? AppointmentLabelItem.Default); } }
		public AppointmentStatusItem Status { get { return GetProperty(() => Status); } set { SetProperty(() => Status, value ?? AppointmentStatusItem.Default); } }		
		/// <summary>
		/// The setter also raises Resource, because Resource is read from the first item of this
		/// list.
		/// </summary>
		public List<object> Resources {
			get { return GetProperty(() => Resources); }
			set {
				SetProperty(() => Resources, value);
				RaisePropertyChanged(() => Resource);
			}
		}
		public ResourceItem Resource {
			get {
				// An empty or null list reports the shared empty resource. CreateResources puts
				// that same item into the list when the appointment has no known resources.
				if(Resources != null && Resources.Count > 0)
					return (ResourceItem)Resources[0];
				return ResourceItemEmpty.Resource;
			}
			set {
				// Null values and values with no id are ignored. Picking the single resource that
				// is already selected is ignored as well, so no change is raised.
				if(CheckChangeResource(value))
					ChangeResource(value);
			}
		}
		public SchedulerControl Scheduler {
			get { return scheduler; }
		}
		public AppointmentItem Appointment {
			get { return appointment; }
		}
		public bool IsOccurrenceType {
			get { return IsOccurrenceAppointment(Appointment); }
		}
		protected internal virtual bool ArePropertiesChanged { get { return areCorePropertiesChanged || areResourcesChanged; } }
		protected virtual void Initialize(AppointmentItem appointment) {
			Subject = appointment.Subject;
			Location = appointment.Location;
			Description = appointment.Description;
			// An id with no matching item in the scheduler falls back to the default label or
			// status.
			Label = scheduler.GetLabelItemById(appointment.LabelId) ?? AppointmentLabelItem.Default;
			Status = scheduler.GetStatusItemById(appointment.StatusId) ?? AppointmentStatusItem.Default;
			Resources = CreateResources(appointment);
			CustomFields = new ExpandoDictionaryObject();
			// The fields are copied into a new object, so edits stay off the appointment until
			// ReplaceChangedCustomFields runs.
			this.appointment.CustomFields.CopyTo(CustomFields);
			// Clearing here lets Initialize also act as a reset when it runs again with handlers
			// attached, because the assignments above would otherwise leave flags set.
			changedCustomFieldNames.Clear();
			areResourcesChanged = false;
			areCorePropertiesChanged = false;
		}
		internal void ChangeResource(ResourceItem value) {
			// The list is changed in place, so SetProperty sees no new value and both change
			// events are raised by hand. The Resources event makes CalculateResourcesChanged
			// compare the list with the appointment again.
			Resources.Clear();
			Resources.Add(value);
			RaisePropertyChanged(() => Resource);
			RaisePropertyChanged(() => Resources);
		}
		internal bool CheckChangeResource(ResourceItem value) {
			if(value == null || value.Id == null) return false;
			return CheckChangeResourceCore(value);
		}
		internal virtual bool CheckChangeResourceCore(ResourceItem value) {
			// Occurrences, and lists of zero or several items, always accept the change. With one
			// item, only a different id is accepted. For example, with [A] selected, choosing A
			// does nothing and choosing B replaces the list with [B].
			if(IsOccurrenceAppointment(Appointment) || Resources.Count != 1) return true;
			return !((ResourceItem)Resources[0]).Id.Equals(value.Id);
		}
		internal IEnumerable<ResourceItem> GetSourceResources() {
			// Ids with no matching resource item in the scheduler are dropped.
			return Appointment.ResourceIds
															  .Select(id => Scheduler.GetResourceItemById(id))
															  .Where(r => r != null)
															  .ToList();
		}
		internal List<object> CreateResources(AppointmentItem appointment) {
			IEnumerable<ResourceItem> resources = GetSourceResources();
			var enumerable = new List<object>(resources);
			if(enumerable.Count == 0) {
				enumerable.Add(ResourceItemEmpty.Resource);
			}
			return enumerable;
		}
		internal void ApplyChangesCore(AppointmentItem appointment) {
			appointment.Subject = Subject;
			appointment.Location = Location;
			appointment.Description = Description;
			// Label and Status are never null here, because their setters and Initialize replace
			// null with the defaults.
			appointment.LabelId = Label.Id;
			appointment.StatusId = Status.Id;
		}
		internal void ReplaceChangedCustomFields(AppointmentItem appointment) {
			ReplaceCustomFieldsCore(appointment, changedCustomFieldNames);
		}
		internal void ReplaceCustomFieldsCore(AppointmentItem appointment, IEnumerable<string> changedCustomFieldNames) {
			// Only names recorded by OnCustomFieldChanged are written, each with the view model's
			// current value.
			foreach(string name in changedCustomFieldNames)
				appointment.CustomFields[name] = CustomFields[name];
		}
		internal void ApplyResources(AppointmentItem appointment) {
			// Duplicate ids are removed. An empty or null list yields null, which
			// HasResourceIdsDifferences treats as a difference, so SetResourceIds is called with
			// null.
			IList<object> resourcesIds = Resources == null || Resources.Count == 0 ? null : Resources.Select(res => ((ResourceItem)res).Id).Distinct().ToList();
			if(HasResourceIdsDifferences(appointment, resourcesIds))
				appointment.SetResourceIds(resourcesIds);
		}
		bool HasResourceIdsDifferences(AppointmentItem appointment, IList<object> resourcesIds) {
			if(resourcesIds == null || appointment.ResourceIds == null)
				return true;
			int resourcesCount = resourcesIds.Count;
			var appointmentResourcesIds = appointment.ResourceIds;
			// Order counts. Appointment ids [A, B] against the list [B, A] report a difference,
			// while [A, B] against [A, B] leave the appointment untouched.
			if(appointmentResourcesIds.Count != resourcesCount)
				return true;
			for(int i = 0; i < resourcesCount; i++) {
				if(!appointmentResourcesIds[i].Equals(((ResourceItem)Resources[i]).Id)) {
					return true;
				}
			}
			return false;
		}
		internal bool IsOccurrenceAppointment(AppointmentItem appointment) {
			return SchedulerUtils.IsOccurrenceType(appointment.Type);
		}
		internal virtual void OnPropertyChangedCore(string propertyName) {
			CalculateCorePropertiesChanged(propertyName);
			CalculateResourcesChanged(propertyName);
		}
		protected virtual void SubscribePropertyChanged() {
			PropertyChanged += OnPropertyChanged;
			CustomFields.PropertyChanged += OnCustomFieldChanged;
		}
		protected virtual void UnSubscribePropertyChanged() {
			PropertyChanged -= OnPropertyChanged;
			CustomFields.PropertyChanged -= OnCustomFieldChanged;
		}
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			OnPropertyChangedCore(e.PropertyName);
		}
		private void CalculateCorePropertiesChanged(string propertyName) {
			// The flag is sticky: once a core property changes it stays set until
			// ClearPropertiesChanged or Initialize runs, even if the value is changed back.
			if(areCorePropertiesChanged) return;
			areCorePropertiesChanged =	propertyName == BindableBase.GetPropertyName(() => Label) ||
								   propertyName == BindableBase.GetPropertyName(() => Status) ||
								   propertyName == BindableBase.GetPropertyName(() => Description) ||
								   propertyName == BindableBase.GetPropertyName(() => Subject) ||
								   propertyName == BindableBase.GetPropertyName(() => Location) ||
								   propertyName == BindableBase.GetPropertyName(() => CustomFields);
		}
		private void CalculateResourcesChanged(string propertyName) {
			// Unlike the core flag, this is recomputed on every property change, whatever its
			// name, so restoring the original resources clears it. Items that are not ResourceItem
			// are skipped.
			IEnumerable<object> resourcesIds = Resources.OfType<ResourceItem>().Select(x => x.Id);
			areResourcesChanged = !appointment.ResourcesEqual(resourcesIds);
		}
		protected virtual void ClearPropertiesChanged() {
			areCorePropertiesChanged = false;
			areResourcesChanged = false;
			changedCustomFieldNames.Clear();
		}
		private void OnCustomFieldChanged(object sender, PropertyChangedEventArgs e) {
			// Any custom field change counts as a core change for ArePropertiesChanged.
			areCorePropertiesChanged = true;
			changedCustomFieldNames.Add(e.PropertyName);
		}
	}
}
