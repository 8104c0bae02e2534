using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Opens the scheduler's windows, each of the type that OptionsWindows names or the built-in
	/// one, with what it edits as its data context; and makes the appointments and view models
	/// that editing starts from.
	/// </summary>
	class SchedulerWindowsBehavior {
		readonly SchedulerControl scheduler;
		public SchedulerWindowsBehavior(SchedulerControl scheduler) {
			this.scheduler = scheduler;
		}
		/// <summary>
		/// A new appointment over the selected interval, of the selected resource; an all-day one
		/// covers the selected days, a recurring one repeats daily from its start.
		/// </summary>
		public AppointmentItem CreateNewAppointmentItem(bool allDay, bool recurring) {
			AppointmentItem result = scheduler.CreateAppointmentItem();
			DateTimeRange interval = scheduler.SelectedInterval;
			if(allDay)
				interval = DateTimeRangeHelper.ToDateTimeRange(DateTimeRangeHelper.ToTimeInterval(interval, true));
			result.Start = interval.Start;
			result.End = interval.End;
			result.AllDay = allDay;
			ResourceItem resource = scheduler.SelectedResource;
			if(resource != null && resource != ResourceItemEmpty.Resource)
				result.ResourceId = resource.Id;
			if(recurring) {
				result.Type = AppointmentType.Pattern;
				result.SetRecurrenceInfo(new RecurrenceInfo(interval.Start) { Type = RecurrenceType.Daily, Range = RecurrenceRange.NoEndDate, Periodicity = 1, Duration = interval.Duration, AllDay = allDay });
			}
			return result;
		}
		public void ShowNewAppointmentWindow(bool allDay, bool recurring) {
			ShowAppointmentWindow(CreateNewAppointmentItem(allDay, recurring), true);
		}
		public void ShowAppointmentWindow(AppointmentItem appointment, bool isNew) {
			ShowWindow(scheduler.OptionsWindows.AppointmentWindowType, appointment);
		}
		/// <summary>
		/// The recurrence of an appointment, edited from the appointment's window or on its own.
		/// </summary>
		public void ShowRecurrenceWindow(object appointmentWindowViewModel, AppointmentItem appointment) {
			ShowWindow(scheduler.OptionsWindows.RecurrenceWindowType, (object)appointmentWindowViewModel ?? appointment);
		}
		public void ShowGotoDateWindow(DateTime date) {
			ShowWindow(scheduler.OptionsWindows.GotoDateWindowType ?? typeof(GotoDateWindow), date);
		}
		public void ShowDeleteOccurrenceWindow(AppointmentItem occurrence) {
			ShowWindow(scheduler.OptionsWindows.DeleteOccurrenceWindowType ?? typeof(DeleteOccurrenceWindow), new DeleteOccurrenceWindowViewModel(scheduler, occurrence));
		}
		public void ShowCustomizeTimeRulerWindow(TimeRuler timeRuler) {
			ShowWindow(scheduler.OptionsWindows.TimeRulerWindowType, timeRuler);
		}
		public void ShowRemindersWindow() {
			ShowWindow(scheduler.OptionsWindows.RemindersWindowType ?? typeof(RemindersWindow), scheduler.TriggeredReminders);
		}
		/// <summary>
		/// Opens a window of the type over the scheduler's window; none for no type.
		/// </summary>
		void ShowWindow(Type windowType, object dataContext) {
			if(windowType == null)
				return;
			Window window = (Window)Activator.CreateInstance(windowType);
			window.DataContext = dataContext;
			window.Owner = Window.GetWindow(scheduler);
			window.ShowDialog();
		}
		/// <summary>
		/// The view model of a drag or resize of the appointment, on the resources that it has.
		/// </summary>
		public AppointmentDragResizeViewModel CreateDragResizeViewModel(AppointmentItem appointment) {
			var resources = new ObservableCollection<ResourceItem>(appointment.ResourceIds.Select(x => scheduler.GetResourceItemById(x)).Where(x => x != null));
			ResourceItem resource = resources.FirstOrDefault() ?? ResourceItemEmpty.Resource;
			return new AppointmentDragResizeViewModel(scheduler, appointment, resource, resources);
		}
	}
}
