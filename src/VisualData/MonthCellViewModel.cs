/*
 * Model for one month-view day cell. Its calendar flags are fixed from the interval start at
 * construction, and its more-button flags and commands are settable; the month container writes
 * the down pair.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class MonthCellViewModel : CellViewModel {		
		bool showUpMoreButton;
		bool showDownMoreButton;
		System.Windows.Input.ICommand goUpCommand;
		System.Windows.Input.ICommand goDownCommand;
		public MonthCellViewModel(SchedulerControl scheduler, DateTimeRange interval, ResourceItem resource)
			: this(interval, resource, scheduler != null ? interval.Contains(scheduler.GetClientTime().Date) : false) {
		}
		MonthCellViewModel(DateTimeRange interval, ResourceItem resource, bool isToday)
			: base(interval, resource) {
			Date = Interval.Start;
			IsFirstDayOfMonth = Date.Day == 1;
			// A cell starting on the first day of January sets both flags, while one starting on
			// the first of any other month sets only IsFirstDayOfMonth.
			IsFirstDayOfYear = Date.Day == 1 && Date.Month == 1;
			IsToday = isToday;
		}
		public DateTime Date { get; private set; }
		public bool IsFirstDayOfMonth { get; private set; }
		public bool IsFirstDayOfYear { get; private set; }
		public bool IsToday { get; private set; }
		internal override bool CanShowCellInplaceEditor { get { return true; } }
		public bool ShowUpMoreButton {
			get { return showUpMoreButton; }
			set { this.SetProperty(ref showUpMoreButton, value, () => ShowUpMoreButton); }
		}
		public bool ShowDownMoreButton {
			get { return showDownMoreButton; }
			set { this.SetProperty(ref showDownMoreButton, value, () => ShowDownMoreButton); }
		}
		public  System.Windows.Input.ICommand GoUpCommand {
			get { return goUpCommand; }
			set { this.SetProperty(ref goUpCommand, value, () => GoUpCommand); }
		}
		public System.Windows.Input.ICommand GoDownCommand {
			get { return goDownCommand; }
			set { this.SetProperty(ref goDownCommand, value, () => GoDownCommand); }
		}
	}
}
