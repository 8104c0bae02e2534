using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Gives each resource's cells the buttons that move the view to the resource's nearest
	/// appointment before or after the dates in view.
	/// </summary>
	class NavigationButtonsCalculator {
		DateTimeRange viewport = DateTimeRange.Empty;
		public void Clear() {
			viewport = DateTimeRange.Empty;
		}
		/// <summary>
		/// The dates in view.
		/// </summary>
		public void UpdateViewport(DateTimeRange value) {
			viewport = value;
		}
		/// <summary>
		/// With Auto a button is there only when the resource has an appointment that way, with
		/// Always it is always there, with Never never.
		/// </summary>
		public void CreateCommands(SchedulerControl scheduler, IEnumerable<IntervalResourceViewModel> viewModels, NavigationButtonVisibility visibility, AppointmentsCache cache, List<DateTimeRange> intervals) {
			foreach(IntervalResourceViewModel viewModel in viewModels) {
				if(visibility == NavigationButtonVisibility.Never || viewport.IsEmpty) {
					viewModel.UpdateCommands(null, null);
					continue;
				}
				List<AppointmentItem> appointments = scheduler.AppointmentItems
					.Where(x => x.Type != AppointmentType.Pattern && x.Type != AppointmentType.DeletedOccurrence && IsOfResource(x, viewModel.Resource))
					.ToList();
				AppointmentItem prev = appointments.Where(x => x.End <= viewport.Start).OrderByDescending(x => x.End).FirstOrDefault();
				AppointmentItem next = appointments.Where(x => x.Start >= viewport.End).OrderBy(x => x.Start).FirstOrDefault();
				viewModel.UpdateCommands(CreateCommand(scheduler, prev, visibility), CreateCommand(scheduler, next, visibility));
			}
		}
		static bool IsOfResource(AppointmentItem appointment, ResourceItem resource) {
			return resource == null || resource == ResourceItemEmpty.Resource || appointment.HasEmptyResource() || appointment.HasResource(resource.Id);
		}
		static ICommand CreateCommand(SchedulerControl scheduler, AppointmentItem appointment, NavigationButtonVisibility visibility) {
			if(appointment == null)
				return visibility == NavigationButtonVisibility.Always ? new DelegateCommand(() => { }, () => false, false) : null;
			return new DelegateCommand(() => scheduler.Start = appointment.Start.Date, false);
		}
	}
}
