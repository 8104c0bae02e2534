using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class EditOccurrenceWindow : ThemedWindow {
        /// <summary>
        /// Dialog for editing a repeated meeting. Its layout comes from the XAML this loads.
        /// </summary>
        public EditOccurrenceWindow() {
            InitializeComponent();
        }
    }
}
