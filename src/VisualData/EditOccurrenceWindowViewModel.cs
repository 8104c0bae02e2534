/*
 * Holds the state for the dialogs that ask whether to act on one occurrence of a recurring
 * appointment or on the whole series. The edit model only exposes an EditSeries flag, while the
 * delete model builds its prompt text and runs the removal itself.
 */
using DevExpress.Mvvm;
using System.Text;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class EditOccurrenceWindowViewModel : BindableBase {
		AppointmentItem appointmentItem;
		SchedulerControl scheduler;
		public EditOccurrenceWindowViewModel(SchedulerControl scheduler, AppointmentItem appointmentItem) {
			this.scheduler = scheduler;
			this.appointmentItem = appointmentItem;
		}
		public bool EditSeries { get { return GetProperty(() => EditSeries); } set { SetProperty(() => EditSeries, value); } }
	}
	public class DeleteOccurrenceWindowViewModel : BindableBase {
		AppointmentItem appointmentItem;
		SchedulerControl scheduler;
		public DeleteOccurrenceWindowViewModel(SchedulerControl scheduler, AppointmentItem appointmentItem) {
			this.scheduler = scheduler;
			this.appointmentItem = appointmentItem;
			// The localized message is filled in with the appointment's subject.
			Message = string.Format(Xpf.Scheduling.Common.SchedulerLocalizer.GetString(Common.SchedulerStringId.DeleteOccurrenceWindow_DeleteRecurrentAppointmentMessage), appointmentItem.Subject);
			// Deleting defaults to the single occurrence until the user picks the series.
			DeleteSeries = false;
			DeleteCommand = new DelegateCommand(Delete);
		}
		public string Message { get; private set; }
		public bool DeleteSeries { get { return GetProperty(() => DeleteSeries); } set { SetProperty(() => DeleteSeries, value); } }
		public DelegateCommand DeleteCommand { get; private set; }
		protected virtual void Delete() {
			var pattern = appointmentItem;
			// With DeleteSeries set, the recurrence pattern replaces the occurrence, so removing
			// it takes the whole series.
			if(DeleteSeries) pattern = scheduler.GetPattern(appointmentItem);
			scheduler.RemoveAppointment(pattern);
		}
	}
}
