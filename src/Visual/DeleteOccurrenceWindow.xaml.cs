using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class DeleteOccurrenceWindow : ThemedWindow {
        /// <summary>
        /// Dialog for deleting a repeated meeting. Its layout comes from the XAML: it asks whether
        /// the occurrence or the series is meant, and OK deletes that.
        /// </summary>
        public DeleteOccurrenceWindow() {
            InitializeComponent();
            radioOccurrence.Content = SchedulerLocalizer.GetString(SchedulerStringId.DeleteOccurrenceWindow_DeleteOccurrence);
            radioSeries.Content = SchedulerLocalizer.GetString(SchedulerStringId.DeleteOccurrenceWindow_DeleteSeries);
            buttonOk.Click += (s, e) => {
                ((DeleteOccurrenceWindowViewModel)DataContext).DeleteCommand.Execute();
                Close();
            };
        }
    }
}
