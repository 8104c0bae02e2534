using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.VisualData;

namespace DevExpress.Xpf.Scheduling.Visual {
    /// <summary>
    /// The window that OptionsWindows.RecurrenceWindowType names when it names none: edits the
    /// rule of RecurrenceWindowViewModel; OK saves it unless the view model refuses.
    /// </summary>
    public partial class RecurrenceWindow : ThemedWindow {
        public RecurrenceWindow() {
            InitializeComponent();
        }
        RecurrenceWindowViewModel ViewModel { get { return (RecurrenceWindowViewModel)DataContext; } }
        void OnOkClick(object sender, RoutedEventArgs e) {
            CancelEventArgs args = new CancelEventArgs();
            ViewModel.SaveCommand.Execute(args);
            if(!args.Cancel)
                Close();
        }
        void OnRemoveClick(object sender, RoutedEventArgs e) {
            ViewModel.DeleteCommand.Execute();
            Close();
        }
    }
}
