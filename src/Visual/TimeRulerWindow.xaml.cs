using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class TimeRulerWindow : ThemedWindow {
        /// <summary>
        /// Dialog with caption, time zone and current time editors, all declared in the XAML.
        /// </summary>
        public TimeRulerWindow() {
            InitializeComponent();
        }
    }
}
