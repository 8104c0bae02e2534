using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class EditOccurrenceWindow : ThemedWindow {
        /// <summary>
        /// Dialog for editing a repeated meeting. Its layout comes from the XAML this loads: it
        /// asks whether the occurrence or the series is meant, and OK closes it with that choice.
        /// </summary>
        public EditOccurrenceWindow() {
            InitializeComponent();
            textMessage.Text = SchedulerLocalizer.GetString(SchedulerStringId.EditOccurrenceWindow_EditRecurrentAppointmentMessage);
            radioOccurrence.Content = SchedulerLocalizer.GetString(SchedulerStringId.EditOccurrenceWindow_EditOccurrence);
            radioSeries.Content = SchedulerLocalizer.GetString(SchedulerStringId.EditOccurrenceWindow_EditSeries);
            buttonOk.Click += (s, e) => DialogResult = true;
        }
    }
}
