using System;
using System.Collections.Generic;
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
		/// <summary>
		/// The appointment windows that are open, by the appointment that each edits.
		/// </summary>
		public AppointmentWindowCollection OpenAppointmentWindows { get; } = new AppointmentWindowCollection();
		Point? prevAppointmentWindowPosition;
		/// <summary>
		/// Opens the appointment's window, where the window that went before it stood, if one did.
		/// For an occurrence of a series, the edit-occurrence window first asks whether the
		/// occurrence or the series is meant.
		/// </summary>
		public void ShowAppointmentWindow(AppointmentItem appointment, bool isNew) {
			if(appointment.Type == AppointmentType.Occurrence || appointment.Type == AppointmentType.ChangedOccurrence) {
				var editOccurrenceViewModel = new EditOccurrenceWindowViewModel(scheduler, appointment);
				if(CreateWindow(scheduler.OptionsWindows.EditOccurrenceWindowType ?? typeof(EditOccurrenceWindow), editOccurrenceViewModel).ShowDialog() != true)
					return;
				if(editOccurrenceViewModel.EditSeries)
					appointment = scheduler.GetPattern(appointment);
			}
			Window window = CreateWindow(scheduler.OptionsWindows.AppointmentWindowType ?? typeof(AppointmentWindow), new AppointmentWindowViewModel(appointment, scheduler));
			if(prevAppointmentWindowPosition.HasValue) {
				window.WindowStartupLocation = WindowStartupLocation.Manual;
				window.Left = prevAppointmentWindowPosition.Value.X;
				window.Top = prevAppointmentWindowPosition.Value.Y;
				prevAppointmentWindowPosition = null;
			}
			OpenAppointmentWindows[appointment] = window;
			window.Closed += (s, e) => OpenAppointmentWindows.Remove(appointment);
			window.ShowDialog();
		}
		/// <summary>
		/// Keeps where the appointment's open window stands, for the next appointment window.
		/// </summary>
		public void CalcPrevAppointmentWindowPosition(AppointmentItem appointment) {
			Window window = OpenAppointmentWindows.Get(appointment);
			if(window != null)
				prevAppointmentWindowPosition = new Point(window.Left, window.Top);
		}
		/// <summary>
		/// The recurrence of an appointment, edited from the appointment's window, or on its own
		/// and then saved.
		/// </summary>
		public void ShowRecurrenceWindow(AppointmentWindowViewModel appointmentWindowViewModel, AppointmentItem appointment = null) {
			AppointmentWindowViewModel viewModel = appointmentWindowViewModel ?? new AppointmentWindowViewModel(appointment, scheduler);
			ShowWindow(scheduler.OptionsWindows.RecurrenceWindowType ?? typeof(RecurrenceWindow), new RecurrenceWindowViewModel(viewModel));
		}
		public void ShowGotoDateWindow(DateTime date) {
			ShowWindow(scheduler.OptionsWindows.GotoDateWindowType ?? typeof(GotoDateWindow), date);
		}
		public void ShowDeleteOccurrenceWindow(AppointmentItem occurrence) {
			ShowWindow(scheduler.OptionsWindows.DeleteOccurrenceWindowType ?? typeof(DeleteOccurrenceWindow), new DeleteOccurrenceWindowViewModel(scheduler, occurrence));
		}
		public void ShowCustomizeTimeRulerWindow(TimeRuler timeRuler) {
			ShowWindow(scheduler.OptionsWindows.TimeRulerWindowType ?? typeof(TimeRulerWindow), timeRuler);
		}
		Window remindersWindow;
		/// <summary>
		/// Whether the reminders window is open.
		/// </summary>
		public bool IsRemindersWindowOpen { get { return remindersWindow != null; } }
		/// <summary>
		/// Opens the reminders window beside the scheduler's, or brings the open one to the front.
		/// </summary>
		public void ShowRemindersWindow() {
			if(remindersWindow == null) {
				remindersWindow = CreateWindow(scheduler.OptionsWindows.RemindersWindowType ?? typeof(RemindersWindow), scheduler.TriggeredReminders);
				remindersWindow.Closed += (s, e) => remindersWindow = null;
				remindersWindow.Show();
			}
			remindersWindow.Activate();
		}
		/// <summary>
		/// Opens a window of the type over the scheduler's window; none for no type.
		/// </summary>
		void ShowWindow(Type windowType, object dataContext) {
			if(windowType == null)
				return;
			CreateWindow(windowType, dataContext).ShowDialog();
		}
		/// <summary>
		/// A window of the type over the scheduler's window, knowing its scheduler; a view model
		/// learns which window it is shown in.
		/// </summary>
		Window CreateWindow(Type windowType, object dataContext) {
			Window window = (Window)Activator.CreateInstance(windowType);
			window.DataContext = dataContext;
			window.SetValue(SchedulerControl.SchedulerProperty, scheduler);
			window.Owner = Window.GetWindow(scheduler);
			ViewModelBase viewModel = dataContext as ViewModelBase;
			if(viewModel != null)
				viewModel.RegisterService<ICurrentWindowService>(new CurrentWindowService(window));
			return window;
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
	class AppointmentWindowCollection : Dictionary<AppointmentItem, Window> {
		/// <summary>
		/// The window of the appointment; null where none is open.
		/// </summary>
		public Window Get(AppointmentItem appointment) {
			Window window;
			return TryGetValue(appointment, out window) ? window : null;
		}
	}
}
