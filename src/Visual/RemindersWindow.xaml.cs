using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class RemindersWindow : ThemedWindow {
        /// <summary>
        /// Dialog that lists reminders with dismiss and snooze controls declared in XAML.
        /// </summary>
        public RemindersWindow() {
            InitializeComponent();
        }
    }
}
