/*
 * Builds AppointmentViewModel objects for appointment items, looking up resources, label and
 * status by id through the scheduler. Default items stand in when the scheduler is null or a
 * lookup finds nothing. The model also records selection and picks up the in-place editor already
 * open on the same appointment, and the drag-resize form adds drag-drop effects. Small helpers
 * decide which recurrence or reminder images to show.
 */
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
using System;
using ResourceIds = System.Collections.ObjectModel.Collection<object>;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Internal {
	static class AppointmentViewModelCalculator {
		public static AppointmentViewModel CreateViewModel(SchedulerControl scheduler, DateTimeRange visibleInterval, ResourceItem visibleResource, AppointmentItem appointment) {
			return CreateViewModelCore(scheduler, visibleInterval, visibleResource, CreateResources(scheduler, appointment), appointment);
		}
		public static AppointmentViewModel CreateViewModel(SchedulerControl scheduler, DateTimeRange visibleInterval, AppointmentItem appointment) {
			// Uses the shared empty resource as the visible resource.
			return CreateViewModelCore(scheduler, visibleInterval, ResourceItemEmpty.Resource, new ObservableCollection<ResourceItem>() { ResourceItemEmpty.Resource }, appointment);
		}
		public static AppointmentViewModel CreateDragResizeViewModel(SchedulerControl scheduler, DateTimeRange visibleInterval, ResourceItem visibleResource, AppointmentItem appointment) {
			AppointmentViewModel viewModel = CreateViewModelCore(scheduler, visibleInterval, visibleResource, CreateResources(scheduler, appointment), appointment);
			// The drag-drop effects come from the mouse handler for this appointment.
			viewModel.DragDropEffects = scheduler.MouseHandler.GetDragDropEffects(appointment);
			return viewModel;
		}
		static AppointmentViewModel CreateViewModelCore(SchedulerControl scheduler, DateTimeRange visibleInterval, ResourceItem visibleResource, ObservableCollection<ResourceItem> resources, AppointmentItem appointment) {
			// An unknown label or status id falls back to the Default item, and selection is read
			// from the selection controller.
			AppointmentViewModel result = new AppointmentViewModel(appointment, visibleResource, CreateResources(scheduler, appointment), GetLabelById(scheduler, appointment.LabelId), GetStatusById(scheduler, appointment.StatusId), IsAppointmentSelected(scheduler, appointment), visibleInterval);
			// The in-place editor open on the appointment stays on it when the view is laid out
			// anew, such as after a change of the data.
			AppointmentInplaceEditorViewModel editor = scheduler?.InplaceEditorController.InplaceEditorViewModel;
			if (editor != null && editor.Appointment == appointment)
				result.EditorViewModel = editor;
			return result;
		}
		public static bool IsAppointmentSelected(SchedulerControl scheduler, AppointmentItem appointment) {
			if (scheduler == null)
				return false;
			return scheduler.AppointmentSelectionController.IsAppointmentSelected(appointment);
		}
		/// <summary>
		/// Patterns and plain occurrences show the recurrence image, while changed and deleted
		/// occurrences show the changed-recurrence image instead.
		/// </summary>
		public static bool GetShowRecurrenceImage(AppointmentType type) {
			return type == AppointmentType.Pattern || 
				type == AppointmentType.Occurrence;
		}
		public static bool GetShowChangedRecurrenceImage(AppointmentType type) {
			return type == AppointmentType.ChangedOccurrence ||
				type == AppointmentType.DeletedOccurrence;
		}
		public static bool GetShowReminderImage(ReminderItem reminder) {
			// A reminder whose TimeBeforeStart is TimeSpan.MinValue gets no image, the same as a
			// null reminder.
			return reminder != null && reminder.TimeBeforeStart != TimeSpan.MinValue;
		}
		/// <summary>
		/// One entry per resource id, in order. An id the scheduler cannot resolve becomes the
		/// empty resource, so the count always matches the id count.
		/// </summary>
		static ObservableCollection<ResourceItem> CreateResources(SchedulerControl scheduler, AppointmentItem appointment) {
			ObservableCollection<ResourceItem> result = new ObservableCollection<ResourceItem>();
			foreach (object id in appointment.ResourceIds) {
				result.Add(GetResourceById(scheduler, id));
			}
			return result;
		}
		static ResourceItem GetResourceById(SchedulerControl scheduler, object id) {
			if (scheduler == null)
				return ResourceItemEmpty.Resource;
			return scheduler.GetResourceItemById(id) ?? ResourceItemEmpty.Resource;
		}
		static AppointmentLabelItem GetLabelById(SchedulerControl scheduler, object id) {
			if (scheduler == null)
				return AppointmentLabelItem.Default;
			return scheduler.GetLabelItemById(id) ?? AppointmentLabelItem.Default;
		}
		static AppointmentStatusItem GetStatusById(SchedulerControl scheduler, object id) {
			if (scheduler == null)
				return AppointmentStatusItem.Default;
			return scheduler.GetStatusItemById(id) ?? AppointmentStatusItem.Default;
		}
	}
}
