using System;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// The editor of an appointment's subject, shown in place on the appointment or on a cell.
	/// Committing writes the subject to the appointment, adds a new appointment to the
	/// scheduler, and closes the editor; cancelling closes it and leaves the appointment as it
	/// was.
	/// </summary>
	public class AppointmentInplaceEditorViewModel : NotifyPropertyChangedBase {
		readonly SchedulerControl scheduler;
		string subject;
		bool isActive;
		public AppointmentInplaceEditorViewModel(AppointmentItem appointment, SchedulerControl scheduler) {
			this.scheduler = scheduler;
			Appointment = appointment;
			subject = appointment.Subject;
			CommitCommand = new DelegateCommand(Commit, () => IsActive, false);
			CancelCommand = new DelegateCommand(() => IsActive = false, () => IsActive, false);
		}
		public AppointmentItem Appointment { get; private set; }
		public string Subject { get { return subject; } set { SetProperty(ref subject, value, () => Subject); } }
		/// <summary>
		/// An appointment that the scheduler doesn't hold yet is made by the editor.
		/// </summary>
		public bool IsNewAppointment { get { return !scheduler.AppointmentItems.Contains(Appointment); } }
		public bool IsActive {
			get { return isActive; }
			set {
				bool oldValue = isActive;
				if(SetProperty(ref isActive, value, () => IsActive))
					IsActiveChanged?.Invoke(this, new ValueChangedEventArgs<bool>(oldValue, value));
			}
		}
		public event ValueChangedEventHandler<bool> IsActiveChanged;
		public ICommand CommitCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }
		void Commit() {
			Appointment.Subject = Subject;
			if(IsNewAppointment)
				scheduler.AppointmentItems.Add(Appointment);
			IsActive = false;
		}
	}
}
