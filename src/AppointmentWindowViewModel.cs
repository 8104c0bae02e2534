/*
 * Backs the appointment editing window. Initialize copies an appointment's type, reminder and
 * recurrence into bindable properties and builds the window's commands. The user's edits then live
 * on those properties and on the inherited TimeInterval until ApplyChanges writes them onto an
 * AppointmentItem. Saving first applies the edits to a copy to check for scheduling conflicts, and
 * it refuses with a warning while any remain. Reminder, recurrence and type edits are tracked by a
 * separate flag that joins the base class's change flag; together they decide whether closing the
 * window prompts to save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling
{
    public class AppointmentWindowViewModel : AppointmentEditViewModel
    {
        /// <summary>
        /// Set when a reminder, recurrence, type or TimeBeforeStart property changes. It stays set
        /// until ClearPropertiesChanged runs or Initialize resets it, and it is ORed into
        /// ArePropertiesChanged.
        /// </summary>
        private bool areAdditionalPropertiesChanges;

        public AppointmentWindowViewModel(AppointmentItem appointmentItem, SchedulerControl scheduler)
            : base(appointmentItem, scheduler)
        {
        }
        public bool AllDay
        {
            get { return TimeInterval.AllDay; }
            // Switching all-day changes the caption and may swap a Busy status for Free or back,
            // so both are refreshed before the change is announced.
            set
            {
                bool allDay = value;
                TimeInterval.AllDay = allDay;

                UpdateTitle();
                UpdateStatus();

                RaisePropertyChanged(() => AllDay);
            }
        }
        public String Title
        {
            get { return GetProperty(() => Title); }
            set { SetProperty(() => Title, value); }
        }
        public bool IsReadOnly
        {
            get { return GetProperty(() => IsReadOnly); }
            set { SetProperty(() => IsReadOnly, value); }
        }
        /// <summary>
        /// Localized caption of the no-reminder choice. It heads ReminderSpans and stands for the
        /// TimeSpan.MinValue sentinel in TimeBeforeStart.
        /// </summary>
        string NoneString { get { return SchedulerLocalizer.GetString(SchedulerStringId.Caption_NoneReminder); } }
        public String ReminderSpan
        {
            get { return GetProperty(() => ReminderSpan); }
            set
            {
                if (ReminderSpan == value)
                    return;

                SetProperty(() => ReminderSpan, value);

                // Text and TimeSpan are kept in step in both directions. The TimeBeforeStart
                // setter writes the helper's formatted text back here, and the equality guards
                // stop the exchange once both agree, so typed text ends up in the helper's format.
                // The None caption maps to TimeSpan.MinValue instead of being parsed.
                TimeBeforeStart = (value == NoneString) ? TimeSpan.MinValue : HumanReadableTimeSpanHelper.Parse(value);

                RaisePropertyChanged(() => ReminderSpan);
            }
        }
        /// <summary>
        /// Reminder offset before the start, where TimeSpan.MinValue means no reminder;
        /// ApplyChanges turns that sentinel into a null Reminder.
        /// </summary>
        protected TimeSpan TimeBeforeStart
        {
            get { return GetProperty(() => TimeBeforeStart); }
            set
            {
                // ReminderSpan is written before the equality check, so the displayed text is
                // re-synchronized even when the offset itself is unchanged.
                ReminderSpan = (value == TimeSpan.MinValue) ? string.Format("{0}", NoneString) : HumanReadableTimeSpanHelper.ToString(value);
                if (TimeBeforeStart == value)
                    return;

                SetProperty(() => TimeBeforeStart, value);
            }
        }
        public IList ReminderSpans
        {
            get { return GetProperty(() => ReminderSpans); }
            private set { SetProperty(() => ReminderSpans, value); }
        }
        public DelegateCommand SaveAppointmentCommand
        {
            get { return GetProperty(() => SaveAppointmentCommand); }
            set { SetProperty(() => SaveAppointmentCommand, value); }
        }
        public DelegateCommand SaveAndCloseAppointmentCommand
        {
            get { return GetProperty(() => SaveAndCloseAppointmentCommand); }
            set { SetProperty(() => SaveAndCloseAppointmentCommand, value); }
        }
        public DelegateCommand RemoveAppointmentCommand
        {
            get { return GetProperty(() => RemoveAppointmentCommand); }
            set { SetProperty(() => RemoveAppointmentCommand, value); }
        }
        public DelegateCommand NextCommand
        {
            get { return GetProperty(() => NextCommand); }
            set { SetProperty(() => NextCommand, value); }
        }
        public DelegateCommand PreviousCommand
        {
            get { return GetProperty(() => PreviousCommand); }
            set { SetProperty(() => PreviousCommand, value); }
        }
        public DelegateCommand EditRecurrenceCommand
        {
            get { return GetProperty(() => EditRecurrenceCommand); }
            set { SetProperty(() => EditRecurrenceCommand, value); }
        }
        public DelegateCommand<System.ComponentModel.CancelEventArgs> WindowClosingCommand
        {
            get { return GetProperty(() => WindowClosingCommand); }
            set { SetProperty(() => WindowClosingCommand, value); }
        }
        public bool IsTimeZoneButtonVisible
        {
            get { return GetProperty(() => IsTimeZoneButtonVisible); }
            private set { SetProperty(() => IsTimeZoneButtonVisible, value); }
        }
        public bool IsTimeZoneButtonChecked
        {
            get { return GetProperty(() => IsTimeZoneButtonChecked); }
            set
            {
                // Acts only when SetProperty reports a real change. Checking assigns the default
                // time zone. Unchecking clears the zone only while it is still the default, so a
                // different zone is kept.
                if (SetProperty(() => IsTimeZoneButtonChecked, value))
                {
                    if (value)
                    {
                        TimeInterval.SetDefaultTimeZone();
                    }
                    else
                    {
                        if (TimeInterval.IsDefaultTimeZone())
                            TimeInterval.TimeZone = null;
                    }
                }
            }
        }

        /// <summary>
        /// The time interval reports its validation problem through IDataErrorInfo.Error; a null or
        /// empty string means valid, which HasValidationError relies on.
        /// </summary>
        string ValidationError { get { return ((IDataErrorInfo)TimeInterval).Error; } }
        bool HasValidationError { get { return !string.IsNullOrEmpty(ValidationError); } }

        public bool IsAppointmentTypePattern { get { return AppointmentType == AppointmentType.Pattern; } set { } }
        public bool IsRecurrenceButtonEnabled { get { return !SchedulerUtils.IsOccurrenceType(AppointmentType); } }
        public bool IsAppointmentRecurring { get { return AppointmentType != AppointmentType.Normal; } }
        public bool ResourceSharing { get { return Scheduler.AppointmentItems.ResourceSharing; } }
        internal AppointmentType AppointmentType
        {
            get { return GetProperty(() => AppointmentType); }
            set
            {
                // SetProperty's result is not checked, so the derived flags are announced on every
                // assignment, even when the type is unchanged.
                SetProperty(() => AppointmentType, value);
                RaisePropertyChanged(() => IsOccurrenceType);
                RaisePropertyChanged(() => IsAppointmentTypePattern);
                RaisePropertyChanged(() => IsRecurrenceButtonEnabled);
                RaisePropertyChanged(() => IsAppointmentRecurring);
            }
        }
        public IRecurrenceInfo RecurrenceInfo
        {
            get { return GetProperty(() => RecurrenceInfo); }
            internal set { SetProperty(() => RecurrenceInfo, value); }
        }
        internal bool ForceCloseWindow { get; set; }
        public ICurrentWindowService CurrentWindowService { get { return GetService<ICurrentWindowService>(); } }
        /// <summary>
        /// Adds the reminder, recurrence and type edits tracked here to the base class's change
        /// detection; Closing reads this to decide on the save prompt.
        /// </summary>
        protected internal override bool ArePropertiesChanged { get { return base.ArePropertiesChanged || areAdditionalPropertiesChanges; } }

        IMessageBoxService MessageBoxService { get { return Scheduler.MessageBoxService; } }

        internal bool AreExceptionsPresent()
        {
            // A changed occurrence is itself an exception, a plain occurrence is checked through
            // its pattern, and a pattern through its own exceptions; every other type reports
            // none.
            switch (AppointmentType)
            {
                case AppointmentType.ChangedOccurrence:
                    return true;

                case AppointmentType.Occurrence:
                    return HasExceptions(Scheduler.GetPattern(Appointment));

                case AppointmentType.Pattern:
                    return HasExceptions(Appointment);

                default:
                    return false;
           }
        }

        protected override void Initialize(AppointmentItem appointment)
        {
            base.Initialize(appointment);

            AppointmentType = appointment.Type;
            // A missing reminder is stored as TimeSpan.MinValue, which the property pair shows as
            // the None caption.
            TimeBeforeStart = appointment.HasReminder ? appointment.Reminder.TimeBeforeStart : TimeSpan.MinValue;
            ReminderSpan = TimeBeforeStart == TimeSpan.MinValue ? string.Format("{0}", NoneString) : HumanReadableTimeSpanHelper.ToString(TimeBeforeStart);
            ReminderSpans = CreateReminderSpans();
            RecurrenceInfo = appointment.RecurrenceInfo;

            // Both save commands share CanSave, so they are enabled only while the start does not
            // come after the end.
            SaveAppointmentCommand = new DelegateCommand(SaveAppointment, CanSave);
            SaveAndCloseAppointmentCommand = new DelegateCommand(SaveAndCloseAppointment, CanSave);
            RemoveAppointmentCommand = new DelegateCommand(RemoveAppointment, CanRemoveAppointment);
            NextCommand = new DelegateCommand(Next, CanNext);
            PreviousCommand = new DelegateCommand(Previous, CanPrevious);
            EditRecurrenceCommand = new DelegateCommand(EditRecurrence, CanEditRecurrence);
            WindowClosingCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(Closing);

            UpdateTitle();
            // Setting the properties above can mark the additional-change flag through
            // OnPropertyChangedCore; clearing it here keeps the loaded values from counting as
            // user edits.
            areAdditionalPropertiesChanges = false;

            // Visibility is computed first because the checked state is true only when the button
            // is visible and the appointment already carries a time zone id.
            InitializeIsTimeZoneButtonVisible();
            IsTimeZoneButtonChecked = IsTimeZoneButtonVisible && !string.IsNullOrEmpty(Appointment.TimeZoneId);
        }
        protected override void ApplyChanges(AppointmentItem appointment)
        {
            // Runs before base.ApplyChanges, so a pattern whose edited start, duration or rule
            // differs from the target's values has its exceptions removed. ToList copies them
            // first so removal does not disturb the enumeration.
            if (CheckDeleteExceptions(appointment))
                Scheduler.GetExceptions(appointment).ToList().ForEach(x => Scheduler.AppointmentItems.Remove(x));

            base.ApplyChanges(appointment);
            // A changed occurrence keeps its type, and any other type takes the edited
            // AppointmentType; a normal appointment made recurring becomes a Pattern.
            if (appointment.Type != AppointmentType.ChangedOccurrence)
                appointment.Type = AppointmentType;

            // The rule starts where the pattern does: the start typed here, even after the
            // recurrence window gave the rule its own.
            if (AppointmentType == AppointmentType.Pattern)
            {
                appointment.AssignRecurrenceInfo(RecurrenceInfo);
                appointment.RecurrenceInfo.Start = appointment.Start;
            }

            // Editing only the reminder of an occurrence still turns it into a changed occurrence.
            if (appointment.Type == AppointmentType.Occurrence && ReminderChanged(appointment))
                appointment.Type = AppointmentType.ChangedOccurrence;

            // TimeSpan.MinValue removes the Reminder. Otherwise an existing ReminderItem is reused
            // or a new one is created, and its offset is set.
            bool hasReminder = TimeBeforeStart != TimeSpan.MinValue;
            if (hasReminder)
            {
                if (appointment.Reminder == null)
                    appointment.Reminder = new ReminderItem();
                appointment.Reminder.TimeBeforeStart = TimeBeforeStart;
            }
            else
                appointment.Reminder = null;
        }
        protected override void SaveAppointment()
        {
            // Conflicts are checked on a copy carrying the edits; while any remain, a warning is
            // shown and nothing is saved.
            if (!IsConflictResolved())
            {
                string message = SchedulerLocalizer.GetString(SchedulerStringId.Msg_Conflict);
                string caption = XpfSchedulerUtils.GetApplicationName();
                MessageBoxService.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            base.SaveAppointment();
        }
        internal override void OnPropertyChangedCore(string propertyName)
        {
            base.OnPropertyChangedCore(propertyName);
            // The caption includes the subject, so a subject edit refreshes Title.
            if (propertyName == BindableBase.GetPropertyName(() => Subject))
                UpdateTitle();

            CalculateAdditionalPropertiesChanges(propertyName);
        }
        internal virtual bool CanEditRecurrence()
        {
            // Disabled for occurrences, for bound data without recurrence support, and in
            // read-only mode.
            return ShouldShowRecurrenceButton() && !IsReadOnly;
        }
        protected override void ClearPropertiesChanged()
        {
            base.ClearPropertiesChanged();
            areAdditionalPropertiesChanges = false;
        }
        void CalculateAdditionalPropertiesChanges(string propertyName)
        {
            // Once set, the flag ignores later property names until it is cleared.
            if (areAdditionalPropertiesChanges)
                return;

            areAdditionalPropertiesChanges = propertyName == BindableBase.GetPropertyName(() => ReminderSpan)
                || propertyName == BindableBase.GetPropertyName(() => RecurrenceInfo)
                || propertyName == BindableBase.GetPropertyName(() => AppointmentType)
                || propertyName == BindableBase.GetPropertyName(() => TimeBeforeStart);
        }
        bool ReminderChanged(AppointmentItem appointment)
        {
            bool hasReminder = TimeBeforeStart != TimeSpan.MinValue;
            // The first term is true when reminder presence differs: no reminders and a 15-minute
            // offset gives (true == true). The second term catches a changed offset when both have
            // one.
            return ((appointment.Reminders.Count == 0) == hasReminder)
                   || (appointment.HasReminder && appointment.Reminder.TimeBeforeStart != TimeBeforeStart);
        }

        void SaveAndCloseAppointment()
        {
            // The conflict result is taken before saving because SaveAppointment only warns on a
            // conflict; the window closes only when the save could proceed.
            bool conflictResolved = IsConflictResolved();
            SaveAppointment();
            if (conflictResolved)
                CloseWindow();
        }
        void RemoveAppointment()
        {
            // Set first so the Closing handler skips the save prompt for an appointment that is
            // being deleted.
            ForceCloseWindow = true;
            DeleteAppointment();
            CloseWindow();
        }
        bool CanRemoveAppointment()
        {
            // New, unsaved appointments cannot be removed; otherwise the scheduler's delete rules
            // decide.
            return !IsNewAppointment && AppointmentItemOperationHelper.CanDeleteAppointment(Scheduler, Appointment);
        }
        void Next()
        {
            OpenSelectedAppointmentWindow(() => Scheduler.Commands.SelectNextAppointmentCommand.Execute(Appointment));
        }
        bool CanNext()
        {
            // Navigation is disabled for new appointments; CanPrevious applies the same rule.
            return !IsNewAppointment;
        }
        void Previous()
        {
            OpenSelectedAppointmentWindow(() => Scheduler.Commands.SelectPrevAppointmentCommand.Execute(Appointment));
        }
        bool CanPrevious()
        {
            return !IsNewAppointment;
        }
        void OpenSelectedAppointmentWindow(Action action)
        {
            // The window position is recorded before closing. If this appointment's window is
            // still registered after CloseWindow, nothing new opens. Otherwise the selection
            // command runs and the first selected appointment's window is shown, which requires a
            // non-empty selection.
            Scheduler.WindowsBehavior.CalcPrevAppointmentWindowPosition(Appointment);
            CloseWindow();
            if (!Scheduler.WindowsBehavior.OpenAppointmentWindows.ContainsKey(Appointment))
            {
                action();
                Scheduler.WindowsBehavior.ShowAppointmentWindow(Scheduler.SelectedAppointments[0], false);
            }
            else
            {
                Scheduler.WindowsBehavior.CalcPrevAppointmentWindowPosition(Appointment);
            }
        }
        void Closing(System.ComponentModel.CancelEventArgs cancelEventArgs)
        {
            // The save prompt appears only for real edits and never after RemoveAppointment. Yes
            // with a validation error or a conflict, or Cancel, keeps the window open.
            if (!ForceCloseWindow && ArePropertiesChanged)
            {
                string message = SchedulerLocalizer.GetString(SchedulerStringId.Msg_SaveBeforeClose);
                string caption = XpfSchedulerUtils.GetApplicationName();
                MessageResult selectedResult = MessageBoxService.ShowMessage(message, caption, MessageButton.YesNoCancel, MessageIcon.Warning);
                switch (selectedResult)
                {
                    case MessageResult.Cancel:
                        cancelEventArgs.Cancel = true;
                        break;
                    case MessageResult.Yes:
                        if (HasValidationError)
                        {
                            MessageBoxService.ShowMessage(ValidationError, XpfSchedulerUtils.GetApplicationName(), MessageButton.OK, MessageIcon.Warning);
                            cancelEventArgs.Cancel = true;
                            break;
                        }
                        // Cancel follows the conflict check. SaveAppointment then warns and saves
                        // nothing while a conflict remains, so the window stays open for
                        // correction.
                        cancelEventArgs.Cancel = !IsConflictResolved();
                        SaveAppointment();
                        break;
                    case MessageResult.No:
                    default:
                        break;
                }
            }
            // Property-change subscriptions are released only when the close goes ahead, so a
            // cancelled close keeps the view model live.
            if (!cancelEventArgs.Cancel)
                RemoveClosedWindow();
        }
        bool IsConflictResolved()
        {
            // Edits go onto a scheduler copy, and conflicts are judged between the original and
            // that copy.
            AppointmentItem newAppointment = Scheduler.CopyAppointment(Appointment);
            ApplyChanges(newAppointment);
            return AppointmentItemOperationHelper.AreConflictsResolved(Scheduler, Appointment, newAppointment);
        }
        void CloseWindow()
        {
            // Without a window service, nothing is closed and the subscriptions stay in place.
            var service = CurrentWindowService;
            if (service != null)
            {
                service.Close();
                RemoveClosedWindow();
            }
        }
        void RemoveClosedWindow()
        {
            UnSubscribePropertyChanged();
        }
        void DeleteAppointment()
        {
            if (!IsNewAppointment)
                Scheduler.Commands.DeleteAppointmentCommand.Execute(Appointment);
        }
        void UpdateTitle()
        {
            Title = SchedulerUtils.FormatAppointmentFormCaption(AllDay, Subject, false);
        }
        void UpdateStatus()
        {
            AppointmentStatusItem statusItem = Status;
            if (statusItem == null)
                return;

            AppointmentStatusType type = statusItem.Type;
            // Only Busy and Free are adjusted: all-day switches Busy to the first Free status
            // item, and timed switches Free to the first Busy one. Other statuses, or no matching
            // item in StatusItems, leave Status as it is.
            bool statusTypeIsFree = type == AppointmentStatusType.Busy || type == AppointmentStatusType.Free;
            if (!statusTypeIsFree)
                return;

            if (AllDay && type == AppointmentStatusType.Busy)
                statusItem = Scheduler.StatusItems.FirstOrDefault(s => s.Type == AppointmentStatusType.Free);

            if (!AllDay && type == AppointmentStatusType.Free)
                statusItem = Scheduler.StatusItems.FirstOrDefault(s => s.Type == AppointmentStatusType.Busy);

            if (statusItem == null)
                return;

            Status = statusItem;
        }
        IList CreateReminderSpans()
        {
            List<string> spans = new List<string>();

            // The list starts with the None caption, matching the ReminderSpan mapping to
            // TimeSpan.MinValue; with maxSpan at TimeSpan.MaxValue, every predefined value is
            // added in stored order.
            TimeSpan maxSpan = TimeSpan.MaxValue;
            spans.Add(NoneString);
            int count = ReminderTimeSpans.ReminderTimeSpanValues.Length;
            for (int i = 0; i < count; i++)
            {
                TimeSpan ts = ReminderTimeSpans.ReminderTimeSpanValues[i];
                if (ts <= maxSpan)
                    spans.Add(HumanReadableTimeSpanHelper.ToString(ts));
            }
            return spans;
        }
        void EditRecurrence()
        {
            Scheduler.WindowsBehavior.ShowRecurrenceWindow(this);
        }
        bool CanSave()
        {
            // Equal start and end pass, so a zero-length appointment can be saved.
            return TimeInterval.Start <= TimeInterval.End;
        }
        void InitializeIsTimeZoneButtonVisible()
        {
            var dataSource = Scheduler.DataSource;
            // The button shows only for bound data whose appointment mappings include a time zone
            // id field; an unbound scheduler hides it.
            if (dataSource == null || dataSource.AppointmentsSource == null || dataSource.AppointmentMappings == null)
            {
                IsTimeZoneButtonVisible = false;
                return;
            }
            IsTimeZoneButtonVisible = dataSource.AppointmentMappings.TimeZoneId != null;
        }
        bool ShouldShowRecurrenceButton()
        {
            // Bound data whose mappings lack recurrence support hides the button, and so do
            // occurrences of either kind.
            if (Scheduler.AppointmentItems.IsBound && !Scheduler.DataSource.AppointmentMappings.SupportsRecurrence)
                return false;

            if (AppointmentType == AppointmentType.Occurrence || AppointmentType == AppointmentType.ChangedOccurrence)
                return false;

            return true;
        }
        bool CheckDeleteExceptions(AppointmentItem appointment)
        {
            // True for a pattern whose start, duration or rule differs from the edited values;
            // moving a daily pattern from 9:00 to 10:00 discards its exceptions.
            return (appointment.Type == AppointmentType.Pattern
                    && ((appointment.Start != TimeInterval.Start)
                         || (appointment.Duration != TimeInterval.InnerDuration)
                         || (!appointment.RecurrenceInfo.Equals(RecurrenceInfo))));
        }
        bool HasExceptions(AppointmentItem appointment)
        {
            IEnumerable<AppointmentItem> items = Scheduler.GetExceptions(appointment);
            // A null result counts as no exceptions.
            return items != null && items.Count() > 0;
        }
    }
}
