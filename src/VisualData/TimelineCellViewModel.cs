/*
 * Model for one timeline cell: a work-time flag fixed at construction, plus more-button flags and
 * commands that the timeline container's button pass writes, each setter raising a change
 * notification through SetProperty.
 */
using DevExpress.Mvvm;
using System.Windows.Input;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class TimelineCellViewModel : CellViewModel {
		bool showUpMoreButton;
		bool showDownMoreButton;
		ICommand goUpCommand;
		ICommand goDownCommand;
		public TimelineCellViewModel(DateTimeRange interval, ResourceItem resource, bool isWorkTime) : base(interval, resource) {
			// The container supplies this from the view's work times for this cell's interval and
			// resource.
			IsWorkTime = isWorkTime;
		}
		public bool IsWorkTime { get; private set; }
		public bool ShowUpMoreButton {
			get { return showUpMoreButton; }
			set { this.SetProperty(ref showUpMoreButton, value, () => ShowUpMoreButton); }
		}
		public bool ShowDownMoreButton {
			get { return showDownMoreButton; }
			set { this.SetProperty(ref showDownMoreButton, value, () => ShowDownMoreButton); }
		}
		public ICommand GoUpCommand {
			get { return goUpCommand; }
			set { this.SetProperty(ref goUpCommand, value, () => GoUpCommand); }
		}
		public ICommand GoDownCommand {
			get { return goDownCommand; }
			set { this.SetProperty(ref goDownCommand, value, () => GoDownCommand); }
		}
	}
}
