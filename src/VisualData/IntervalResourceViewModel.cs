/*
 * Base for view models tied to one time range and one resource, both fixed at construction, with
 * back and next navigation commands that stay null until UpdateCommands supplies them.
 */
namespace DevExpress.Xpf.Scheduling.VisualData {
	using System.Windows.Input;
	using DevExpress.Mvvm;
	using DevExpress.Xpf.Scheduling.Internal;


	public abstract class IntervalResourceViewModel : NotifyPropertyChangedBase, IIntervalResource {
		private ResourceItem resource;
		private DateTimeRange interval;
		private ICommand goBackCommand;
		private ICommand goNextCommand;

		protected IntervalResourceViewModel(DateTimeRange interval, ResourceItem resource) {
			this.resource = resource;
			this.interval = interval;
		}

		public ICommand GoBackCommand {
			get { return goBackCommand; }
			private set { this.SetProperty(ref goBackCommand, value, () => GoBackCommand); }
		} 
		public ICommand GoNextCommand {
			get { return goNextCommand; }
			private set { this.SetProperty(ref goNextCommand, value, () => GoNextCommand); }
		}
		public DateTimeRange Interval {
			get { return interval; }
		}

		public ResourceItem Resource { get { return resource; } }

		/// <summary>
		/// Both commands are replaced together, and each setter raises its own change notification
		/// through SetProperty.
		/// </summary>
		internal void UpdateCommands(ICommand back, ICommand next) {
			GoBackCommand = back;
			GoNextCommand = next;
		}
	}
}
