using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class GotoDateWindow : ThemedWindow {
        /// <summary>
        /// Dialog with a date editor and a view selector. Its layout comes from the XAML. It
        /// starts at the date it is given and the scheduler's active view, and the scheduler
        /// follows each choice.
        /// </summary>
        public GotoDateWindow() {
            InitializeComponent();
            Loaded += OnLoaded;
        }
        SchedulerControl Scheduler { get { return SchedulerControl.GetScheduler(this); } }
        void OnLoaded(object sender, RoutedEventArgs e) {
            Title = SchedulerLocalizer.GetString(SchedulerStringId.Caption_GotoDate);
            editorDate.SelectedDate = (DateTime)DataContext;
            editorView.ItemsSource = Scheduler.Views;
            // Each view by its name, ViewBase.ToString; without a format the box would show a view, a content element, empty.
            editorView.ItemStringFormat = "{0}";
            editorView.SelectedItem = Scheduler.ActiveView;
            editorDate.SelectedDateChanged += (s, args) => GoToDate();
            editorView.SelectionChanged += (s, args) => GoToDate();
        }
        void GoToDate() {
            if(editorView.SelectedItem != null)
                Scheduler.ActiveView = (ViewBase)editorView.SelectedItem;
            if(editorDate.SelectedDate.HasValue)
                GoToDateHelper.GoToDate(Scheduler, editorDate.SelectedDate.Value);
        }
    }
}
