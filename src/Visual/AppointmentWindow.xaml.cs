using System.ComponentModel;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Visual {
    /// <summary>
    /// The window that OptionsWindows.AppointmentWindowType names when it names none: edits an
    /// appointment through its AppointmentWindowViewModel, which decides whether it may close.
    /// </summary>
    public partial class AppointmentWindow : ThemedWindow {
        public AppointmentWindow() {
            InitializeComponent();
        }
        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
            AppointmentWindowViewModel viewModel = DataContext as AppointmentWindowViewModel;
            if(viewModel != null)
                viewModel.WindowClosingCommand.Execute(e);
        }
    }
}
