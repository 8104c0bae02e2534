using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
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
        /// They edit the time ruler it is given; the current time is shown in the chosen zone.
        /// </summary>
        public TimeRulerWindow() {
            InitializeComponent();
            editorCaption.SetBinding(TextBox.TextProperty, new Binding("Caption") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            editorTimeZoneEdit.SetBinding(Selector.SelectedItemProperty, new Binding("TimeZone"));
            editorTimeZoneEdit.SelectionChanged += (s, e) => ShowCurrentTime();
            editorCurrentTime.IsReadOnly = true;
            Loaded += (s, e) => ShowCurrentTime();
        }
        void ShowCurrentTime() {
            TimeZoneInfo timeZone = editorTimeZoneEdit.SelectedItem as TimeZoneInfo ?? TimeZoneInfo.Local;
            editorCurrentTime.Text = TimeZoneInfo.ConvertTime(DateTime.Now, timeZone).ToString("t");
        }
    }
}
