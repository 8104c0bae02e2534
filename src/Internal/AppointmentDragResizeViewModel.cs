using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// An appointment being dragged or resized: the times and resources that the mouse gives it,
	/// the edited copy that shows them, its conflicts, and the change that a drop makes.
	/// </summary>
	public class AppointmentDragResizeViewModel : AppointmentViewModel {
		readonly SchedulerControl scheduler;
		readonly ResourceItem sourceResource;
		public AppointmentDragResizeViewModel(SchedulerControl scheduler, AppointmentItem appointment, ResourceItem resource, ObservableCollection<ResourceItem> resources)
			: base(appointment, resource, resources, scheduler.GetLabelItemById(appointment.LabelId), scheduler.GetStatusItemById(appointment.StatusId), false, appointment.Interval) {
			this.scheduler = scheduler;
			this.sourceResource = Resource;
			Start = appointment.Start;
			End = appointment.End;
			AllDay = appointment.AllDay;
		}
		public SchedulerControl Scheduler { get { return scheduler; } }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public bool AllDay { get; set; }
		/// <summary>
		/// Whether the appointment comes from outside the scheduler.
		/// </summary>
		public bool IsExternalDragDrop { get; set; }
		/// <summary>
		/// Whether the appointment is not in the scheduler yet.
		/// </summary>
		public bool IsNewAppointment { get { return !scheduler.AppointmentItems.Contains(Appointment) && Appointment.Type == AppointmentType.Normal; } }
		/// <summary>
		/// Whether the drop copies the appointment instead of moving it.
		/// </summary>
		public bool CopyAppointment { get; set; }
		/// <summary>
		/// Whether an occurrence that changes resource leaves its series as a plain appointment.
		/// </summary>
		public bool ConvertOccurrenceToNormalWhenResourceChanged { get; set; }
		public bool AllowAppointmentDragBetweenResources { get { return AppointmentItemOperationHelper.CanDragAppointmentBetweenResources(scheduler, Appointment); } }
		/// <summary>
		/// The resource that the appointment was taken from.
		/// </summary>
		public ResourceItem SourceResource { get { return sourceResource; } }
		public bool HasSeveralSourceResources { get { return Appointment.ResourceIds.Count > 1; } }
		public IEnumerable<ResourceItem> GetSourceResources() {
			return Appointment.ResourceIds.Select(x => scheduler.GetResourceItemById(x)).Where(x => x != null).ToList();
		}
		/// <summary>
		/// Gives back the resources that the appointment had.
		/// </summary>
		public void InitResources() {
			Resource = sourceResource;
			Resources = new ObservableCollection<ResourceItem>(GetSourceResources());
		}
		public void ChangeResource(ResourceItem resource) {
			Resource = resource;
			Resources = new ObservableCollection<ResourceItem>(resource.Yield());
		}
		public void ChangeResources(IEnumerable<ResourceItem> resources) {
			Resources = new ObservableCollection<ResourceItem>(resources);
			Resource = Resources.FirstOrDefault() ?? ResourceItemEmpty.Resource;
		}
		/// <summary>
		/// A copy of the appointment with the times and resources that the drag gives it.
		/// </summary>
		public AppointmentItem EditedAppointment { get; private set; }
		public bool HasConflicts { get; private set; }
		/// <summary>
		/// Makes EditedAppointment from the present times and resources.
		/// </summary>
		public void CalculateEditedAppointment() {
			AppointmentItem edited = scheduler.CreateAppointmentItem();
			AppointmentItem.CopyProperties(Appointment, edited, Start, End < Start ? Start : End);
			edited.AllDay = AllDay;
			edited.SetResourceIds(GetResourceIds());
			edited.Type = Appointment.Type == AppointmentType.Occurrence || Appointment.Type == AppointmentType.ChangedOccurrence ? AppointmentType.ChangedOccurrence : AppointmentType.Normal;
			EditedAppointment = edited;
		}
		/// <summary>
		/// Makes EditedAppointment when the new times lie within the scheduler's limit; false
		/// when they don't.
		/// </summary>
		public bool TryCalculateEditedAppointment() {
			if(End < Start || !scheduler.CheckValidRange(new DateTimeRange(Start, End)))
				return false;
			CalculateEditedAppointment();
			return true;
		}
		public void ForceCalculateEditedAppointment() {
			CalculateEditedAppointment();
		}
		/// <summary>
		/// Finds whether the edited appointment would overlap others, those dragged with it
		/// included.
		/// </summary>
		public void CalculateConflicts(List<AppointmentItem> dragAppointments) {
			if(EditedAppointment == null)
				CalculateEditedAppointment();
			HasConflicts = !AppointmentItemOperationHelper.AreDragConflictsResolved(scheduler, Appointment, EditedAppointment, dragAppointments, CopyAppointment);
		}
		/// <summary>
		/// Applies the drag: a copy or an appointment from outside is added, an occurrence becomes
		/// a changed occurrence (or a plain appointment when it changed resource and should), any
		/// other appointment takes the new values. Returns the appointment that results.
		/// </summary>
		public AppointmentItem GetChangedAppointment() {
			if(EditedAppointment == null)
				CalculateEditedAppointment();
			AppointmentItem appointment = Appointment;
			bool resourcesChanged = !appointment.ResourcesEqual(GetResourceIds());
			if(CopyAppointment || (IsExternalDragDrop && IsNewAppointment) || (appointment.Type == AppointmentType.Occurrence && resourcesChanged && ConvertOccurrenceToNormalWhenResourceChanged)) {
				AppointmentItem result = scheduler.CreateAppointmentItem();
				AppointmentItem.CopyProperties(EditedAppointment, result, EditedAppointment.Start, EditedAppointment.End);
				result.CopyReminders(appointment);
				if(!CopyAppointment && appointment.Type == AppointmentType.Occurrence)
					scheduler.RemoveAppointment(appointment);
				scheduler.AppointmentItems.Add(result);
				return result;
			}
			if(appointment.Type == AppointmentType.Occurrence) {
				AppointmentItem exception = scheduler.CreateAppointmentItem();
				AppointmentItem.CopyProperties(EditedAppointment, exception, EditedAppointment.Start, EditedAppointment.End);
				exception.CopyReminders(appointment);
				exception.Type = AppointmentType.ChangedOccurrence;
				exception.SetPatternReference(scheduler.GetPattern(appointment), appointment.RecurrenceIndex);
				scheduler.AppointmentItems.Add(exception);
				return exception;
			}
			appointment.Start = EditedAppointment.Start;
			appointment.End = EditedAppointment.End;
			appointment.AllDay = EditedAppointment.AllDay;
			appointment.SetResourceIds(EditedAppointment.ResourceIds);
			return appointment;
		}
		IEnumerable<object> GetResourceIds() {
			return Resources.Where(x => x != null && x != ResourceItemEmpty.Resource).Select(x => x.Id).ToList();
		}
	}
}
