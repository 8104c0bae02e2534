using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling.Visual {
    public partial class GotoDateWindow : ThemedWindow {
        /// <summary>
        /// Dialog with a date editor and a view selector. Its layout comes from the XAML.
        /// </summary>
        public GotoDateWindow() {
            InitializeComponent();
        }
    }
}
