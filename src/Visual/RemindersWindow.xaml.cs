/*
 * Reminder dialog whose controls are set up in Loaded, because the reminder list is read from
 * DataContext there. The selected reminder drives the subject and start fields. Snooze offers
 * positive time spans as readable strings and parses the chosen one back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class RemindersWindow : ThemedWindow {
        /// <summary>
        /// Dialog that lists reminders with dismiss and snooze controls declared in XAML. It lists
        /// the reminders it is given; the buttons dismiss or snooze the selected one, or dismiss
        /// them all.
        /// </summary>
        public RemindersWindow() {
            InitializeComponent();
            Loaded += OnLoaded;
        }
        ReminderItem SelectedReminder { get { return editorReminders.SelectedItem as ReminderItem; } }
        void OnLoaded(object sender, RoutedEventArgs e) {
            Title = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Reminders);
            buttonDismissAll.Content = SchedulerLocalizer.GetString(SchedulerStringId.RemindersWindow_DismissAll);
            buttonDismiss.Content = SchedulerLocalizer.GetString(SchedulerStringId.RemindersWindow_Dismiss);
            buttonSnooze.Content = SchedulerLocalizer.GetString(SchedulerStringId.RemindersWindow_Snooze);
            // DataContext must be a sequence of ReminderItem; any other value makes this cast
            // throw.
            editorReminders.ItemsSource = (IEnumerable<ReminderItem>)DataContext;
            editorReminders.DisplayMemberPath = "Subject";
            editorReminders.SelectionChanged += (s, args) => ShowSelectedReminder();
            // Set after SelectionChanged is attached, so the first reminder's details appear right
            // away.
            editorReminders.SelectedIndex = 0;
            // Zero and negative spans are left out; each remaining span is shown as text and
            // parsed back when Snooze is clicked.
            editorSnooze.ItemsSource = ReminderTimeSpans.ReminderTimeSpanValues.Where(x => x > TimeSpan.Zero).Select(HumanReadableTimeSpanHelper.ToString).ToList();
            editorSnooze.SelectedIndex = 0;
            // ToList copies the sequence first, so the loop does not enumerate the source while
            // Dismiss runs.
            buttonDismissAll.Click += (s, args) => ((IEnumerable<ReminderItem>)DataContext).ToList().ForEach(x => x.Dismiss());
            buttonDismiss.Click += (s, args) => SelectedReminder?.Dismiss();
            buttonSnooze.Click += (s, args) => SelectedReminder?.Snooze(HumanReadableTimeSpanHelper.Parse((string)editorSnooze.SelectedItem));
        }
        void ShowSelectedReminder() {
            // If the selection is lost while items remain, the first item is selected again. That
            // raises SelectionChanged once more before the fields below are filled.
            if(SelectedReminder == null && editorReminders.Items.Count > 0)
                editorReminders.SelectedIndex = 0;
            editorSubject.Text = SelectedReminder == null ? string.Empty : SelectedReminder.Subject;
            editorStartDisplayText.Text = SelectedReminder == null ? string.Empty : SelectedReminder.Appointment.Start.ToString("g");
        }
    }
}
