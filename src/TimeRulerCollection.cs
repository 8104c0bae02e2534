/*
 * Ruler collection whose IsDefault flag marks that InitializeDefault filled it with one default
 * ruler. The day view sync helper binds rulers only while that flag is set.
 */
namespace DevExpress.Xpf.Scheduling {
	using System.ComponentModel.Design.Serialization;
	using DevExpress.Xpf.Scheduling.Internal;
	using System.Windows;
	using DevExpress.Mvvm.Native;
	public class TimeRulerCollection : SchedulerFrameworkComponentCollection<TimeRuler> {
		internal bool IsDefault { get; private set; }
		internal void InitializeDefault() {
			Add(new TimeRuler());
			IsDefault = true;
		}
	}
}
