using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class DeleteOccurrenceWindow : ThemedWindow {
        /// <summary>
        /// Dialog for deleting a repeated meeting. Its layout comes from the XAML.
        /// </summary>
        public DeleteOccurrenceWindow() {
            InitializeComponent();
        }
    }
}
