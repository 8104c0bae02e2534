using System;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Scheduling.Editors {
	/// <summary>
	/// Picks one of this machine's time zones: SelectedItem is the TimeZoneInfo.
	/// </summary>
	public class TimeZoneEdit : ComboBoxEdit {
		public TimeZoneEdit() {
			ItemsSource = TimeZoneInfo.GetSystemTimeZones();
			DisplayMemberPath = "DisplayName";
		}
	}
}
