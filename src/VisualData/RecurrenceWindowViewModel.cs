/*
 * Backs a dialog that edits the recurrence rule and time range of an appointment, then writes both
 * back to the owning AppointmentWindowViewModel. The constructor chooses the pattern to edit,
 * fills a new RecurrenceInfo from the window's pending rule or the pattern's rule, and copies the
 * window's interval. Bound properties then change this working state. A change to the rule's type
 * resets the rule, and any other change queues a range update. SaveCommand validates the rule and
 * applies it, while DeleteCommand turns the appointment back into a normal one. Each command saves
 * the appointment itself only when no appointment form is open for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class RecurrenceWindowViewModel : BindableBase {
		/// <summary>
		/// 28 is the fewest days any month has, so a monthly day number above it misses some months
		/// and triggers a warning before closing.
		/// </summary>
		private const int MinDaysInMonth = 28;
		/// <summary>
		/// Recurrence types offered by the public constructors when the caller passes none.
		/// </summary>
		internal static RecurrenceType[] AvailableRecurrenceTypesByDefault = new RecurrenceType[] { RecurrenceType.Daily, RecurrenceType.Weekly, RecurrenceType.Monthly, RecurrenceType.Yearly };
		/// <summary>
		/// Working copy of the window's time range. Start, End and Duration edit this copy, and it
		/// reaches the window view model only in ApplyRecurrence.
		/// </summary>
		TimeInterval interval;
		internal AppointmentWindowViewModel appointmentWindowViewModel;
		IMessageBoxService messageBoxService;
		/// <summary>
		/// True while the queued UpdateRange runs, so the rule changes that it causes do not queue
		/// another update.
		/// </summary>
		bool lockUpdateRange;

		public RecurrenceWindowViewModel(AppointmentWindowViewModel appointmentWindowViewModel)
			: this(appointmentWindowViewModel, AvailableRecurrenceTypesByDefault) {
		}

		public RecurrenceWindowViewModel(AppointmentWindowViewModel appointmentWindowViewModel, RecurrenceType[] availableRecurrenceTypes)
			: this(appointmentWindowViewModel, availableRecurrenceTypes, false) {
		}

		/// <summary>
		/// When the caller does not pass true for isAppointmentFormOpened, the flag is still set if
		/// the scheduler already lists an open appointment window for this appointment.
		/// </summary>
		internal RecurrenceWindowViewModel(AppointmentWindowViewModel appointmentWindowViewModel, RecurrenceType[] availableRecurrenceTypes, bool isAppointmentFormOpened) {
			this.appointmentWindowViewModel = appointmentWindowViewModel;
			IsAppointmentFormOpened = isAppointmentFormOpened || this.appointmentWindowViewModel.Scheduler.WindowsBehavior.OpenAppointmentWindows.Get(this.appointmentWindowViewModel.Appointment) != null;
			// An existing pattern is edited in place. Any other appointment is replaced by a
			// pattern copy with default settings.
			Pattern = appointmentWindowViewModel.AppointmentType == AppointmentType.Pattern ? appointmentWindowViewModel.Appointment : CreateNewEditedAppointmentPattern(appointmentWindowViewModel.Appointment);
			RecurrenceInfo = new RecurrenceInfo();
			// Prefers a rule that the window already holds, such as one from an earlier pass
			// through this dialog, over the pattern's stored rule.
			RecurrenceInfo.Assign(appointmentWindowViewModel.RecurrenceInfo == null ? Pattern.RecurrenceInfo : appointmentWindowViewModel.RecurrenceInfo);
			interval = new TimeInterval(this.appointmentWindowViewModel.TimeInterval.Start, this.appointmentWindowViewModel.TimeInterval.End) { AllDay = this.appointmentWindowViewModel.TimeInterval.AllDay };
			AvailableRecurrenceTypes = new ObservableCollection<RecurrenceType>();
			foreach(RecurrenceType type in availableRecurrenceTypes) {
				AvailableRecurrenceTypes.Add(type);
			}
			FirstDayOfWeek = appointmentWindowViewModel.Scheduler.FirstDayOfWeek;
			SaveCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(Save);
			DeleteCommand = new DelegateCommand(Delete);
			messageBoxService = appointmentWindowViewModel.Scheduler.MessageBoxService;
			// Subscribed only after Assign, so filling the rule in the constructor does not run
			// the handler.
			RecurrenceInfo.PropertyChanged += OnRecurrenceInfoPropertyChanged;
		}
		public AppointmentItem Pattern {
			get { return GetProperty(() => Pattern); }
			set { SetProperty(() => Pattern, value); }
		}
		public IRecurrenceInfo RecurrenceInfo {
			get { return GetProperty(() => RecurrenceInfo); }
			set { SetProperty(() => RecurrenceInfo, value); }
		}
		/// <summary>
		/// Raises End as well, so editors bound to End refresh after the start moves.
		/// </summary>
		public DateTime Start {
			get { return interval.Start; }
			set {
				interval.Start = value;
				RaisePropertyChanged(() => Start);
				RaisePropertyChanged(() => End);
			}
		}
		public TimeZoneInfo TimeZone {
			get { return appointmentWindowViewModel.TimeInterval.TimeZone; }
			set { appointmentWindowViewModel.TimeInterval.TimeZone = value; }
		}
		public DateTime End {
			get { return interval.End; }
			set {
				// An end earlier than the start is read as a time on the following day. For
				// example, with a start at 22:00 and an end set to 01:00 on the same date, the end
				// becomes 01:00 on the next day.
				if(interval.Start > value)
					interval.End = value.AddDays(1);
				else
					interval.End = value;
				RaisePropertyChanged(() => End);
				RaisePropertyChanged(() => Duration);
			}
		}
		public TimeSpan Duration {
			get { return interval.Duration; }
			set {
				// A negative duration is ignored, and nothing is raised.
				if(value.Ticks < 0)
					return;
				interval.Duration = value;
				RaisePropertyChanged(() => End);
				RaisePropertyChanged(() => Duration);
			}
		}
		public bool IsAppointmentTimeZoneEnabled {
			get { return appointmentWindowViewModel.IsTimeZoneButtonChecked && appointmentWindowViewModel.IsTimeZoneButtonChecked; }
		}
		public ObservableCollection<RecurrenceType> AvailableRecurrenceTypes { get; set; }
		public DayOfWeek FirstDayOfWeek { get; set; }
		public DelegateCommand<System.ComponentModel.CancelEventArgs> SaveCommand {
			get { return GetProperty(() => SaveCommand); }
			set { SetProperty(() => SaveCommand, value); }
		}
		public DelegateCommand DeleteCommand {
			get { return GetProperty(() => DeleteCommand); }
			set { SetProperty(() => DeleteCommand, value); }
		}
		/// <summary>
		/// When true, Save and Delete leave saving to the open appointment form.
		/// </summary>
		internal bool IsAppointmentFormOpened { get; set; }
		AppointmentItem CreateNewEditedAppointmentPattern(AppointmentItem apt) {
			AppointmentItem appointmentItem = appointmentWindowViewModel.Scheduler.CopyAppointment(apt);
			appointmentItem.Type = AppointmentType.Pattern;
			// A new pattern defaults to ten occurrences and uses the scheduler's first day of the
			// week.
			appointmentItem.RecurrenceInfo.OccurrenceCount = 10;
			appointmentItem.RecurrenceInfo.FirstDayOfWeek = appointmentWindowViewModel.Scheduler.FirstDayOfWeek;
			return appointmentItem;
		}
		void Save(System.ComponentModel.CancelEventArgs args) {
			ApplyRecurrence(args);
			if(!IsAppointmentFormOpened) 
				SaveAppointment();
		}
		/// <summary>
		/// Runs in three stages. A validation error cancels the close. A warning cancels the close
		/// only when the user answers No. Otherwise the rule and the interval are applied to the
		/// window view model.
		/// </summary>
		internal void ApplyRecurrence(System.ComponentModel.CancelEventArgs args) {
			string message = ValidateRecurrence();
			if(!string.IsNullOrEmpty(message)) {
				messageBoxService.ShowMessage(message, XpfSchedulerUtils.GetApplicationName(), MessageButton.OK, MessageIcon.Error);
				args.Cancel = true;
				return;
			}
			message = ShowMessageBeforeClose();
			if(!string.IsNullOrEmpty(message)) {
				MessageResult result = messageBoxService.ShowMessage(message, XpfSchedulerUtils.GetApplicationName(), MessageButton.YesNoCancel, MessageIcon.Warning);
				if(result == MessageResult.No) {
					args.Cancel = true;
					return;
				}
			}
			if(appointmentWindowViewModel.AppointmentType != AppointmentType.Pattern)
				appointmentWindowViewModel.AppointmentType = AppointmentType.Pattern;
			// The start is snapped before it is stored in both the interval and the rule, so the
			// appointment begins at the rule's first occurrence.
			interval.Start = RecurrenceInfo.Start = ValidateStart();
			appointmentWindowViewModel.RecurrenceInfo = RecurrenceInfo;
			appointmentWindowViewModel.TimeInterval.ApplyInterval(interval);
		}
		/// <summary>
		/// Gives the rule the dialog's start, then returns the start time of occurrence index 0
		/// that the rule computes from it.
		/// </summary>
		DateTime ValidateStart() {
			RecurrenceInfo.Start = interval.Start;
			return OccurrenceCalculator.CreateInstance(RecurrenceInfo).CalcOccurrenceStartTime(0);
		}
		/// <summary>
		/// When both conditions hold, the day-number warning replaces the exceptions warning, so
		/// only one message is shown.
		/// </summary>
		string ShowMessageBeforeClose() {
			string message  = string.Empty;
			if(appointmentWindowViewModel.AreExceptionsPresent())
				message = SchedulerLocalizer.GetString(SchedulerStringId.Msg_RecurrenceExceptionsWillBeLost);
			if(RecurrenceInfo.Type == RecurrenceType.Monthly && RecurrenceInfo.DayNumber > MinDaysInMonth)
				message = string.Format(SchedulerLocalizer.GetString(SchedulerStringId.Msg_WarningDayNumber), RecurrenceInfo.DayNumber);
			return message;
		}
		string ValidateRecurrence() {
			string message = string.Empty;
			if(RecurrenceInfo.Type == RecurrenceType.Weekly && RecurrenceInfo.WeekDays == 0)
				message = SchedulerLocalizer.GetString(SchedulerStringId.Msg_InvalidDayOfWeek);
			if (RecurrenceInfo.Type == RecurrenceType.Yearly) {
				// Checks the day against the chosen month in the start's year. For example, month
				// 2 with day 30 in a non-leap year gives DaysInMonth 28, and the message is
				// formatted with 28.
				if (DateTime.DaysInMonth(RecurrenceInfo.Start.Year, RecurrenceInfo.Month) < RecurrenceInfo.DayNumber)
					message = string.Format(SchedulerLocalizer.GetString(SchedulerStringId.Msg_InvalidDayNumber), DateTime.DaysInMonth(RecurrenceInfo.Start.Year, RecurrenceInfo.Month));
			}
			return message;
		}
		/// <summary>
		/// Removing the recurrence makes the appointment normal, and the rule held by the dialog is
		/// not applied.
		/// </summary>
		void Delete() {
			appointmentWindowViewModel.AppointmentType = AppointmentType.Normal;
			if(!IsAppointmentFormOpened)
				SaveAppointment();
		}
		void OnRecurrenceInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// A type change resets the rule for the new type and skips the range update.
			if(e.PropertyName == "Type") {
				RecurrenceInfo.Reset(RecurrenceInfo.Type);
				return;
			}
			if(lockUpdateRange)
				return;
			// The update is queued on the scheduler's dispatcher, so it runs after the current
			// change notification has finished.
			appointmentWindowViewModel.Scheduler.Dispatcher.BeginInvoke(new Action(() => {
				lockUpdateRange = true;
				OccurrenceController.UpdateRange((DevExpress.XtraScheduler.RecurrenceInfo)RecurrenceInfo, Pattern);
				lockUpdateRange = false;
			}));
		}
		void SaveAppointment() {
			appointmentWindowViewModel.SaveAppointmentCommand.Execute(null);
		}
	}
}
