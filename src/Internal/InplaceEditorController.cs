/*
 * Manages at most one in-place appointment editor at a time. Each Show method first cancels any
 * open editor, checks permissions and conflicts, then creates an active editor view model and
 * attaches it to an appointment or cell view model. For a brand-new appointment, the appointment
 * is temporarily inserted into the view layout and tracked in LayoutContextAppointment, so that
 * cancelling can take it out again. When an editor deactivates, the controller closes it and
 * returns focus to the scheduler.
 */
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.XtraScheduler.Native;
namespace DevExpress.Xpf.Scheduling.Internal {
	class InplaceEditorController {
		public InplaceEditorController(SchedulerControl scheduler) {
			Scheduler = scheduler;
		}
		public AppointmentInplaceEditorViewModel InplaceEditorViewModel { get; private set; }
		SchedulerControl Scheduler { get; set; }
		/// <summary>
		/// The new appointment that the open editor shows in the layout, until it closes.
		/// </summary>
		internal AppointmentItem LayoutContextAppointment { get; private set; }
		SchedulerViewBase View { get { return (SchedulerViewBase)Scheduler.ActiveView; } }
		public void ShowOnExistingAppointment(AppointmentItem appointment) {
			// Cancelling comes first, so the previous editor is gone even when the new one is
			// refused.
			CancelIfOpen();
			if (!CanShow(appointment) || !AppointmentItemOperationHelper.CanEditAppointment(Scheduler, appointment))
				return;
			var appointmentViewModel = GetExistingAppointmentViewModel(appointment);
			if (appointmentViewModel == null)
				return;
			InplaceEditorViewModel = CreateEditorViewModel(appointment);
			appointmentViewModel.EditorViewModel = InplaceEditorViewModel;
		}
		public void ShowOnCell(CellViewModel cellViewModel) {
			CancelIfOpen();
			if (!AppointmentItemOperationHelper.CanCreateAppointment(Scheduler, false, false))
				return;
			AppointmentItem appointment = Scheduler.WindowsBehavior.CreateNewAppointmentItem(false, false);
			if (!CanShow(appointment))
				return;
			// The new appointment takes the clicked cell's resource, so conflicts are checked
			// against that resource.
			appointment.ResourceId = cellViewModel.Resource.Id;
			if (!IsConflictResolved(appointment))
				return;
			InplaceEditorViewModel = CreateEditorViewModel(appointment);
			cellViewModel.EditorViewModel = InplaceEditorViewModel;
		}
		public void ShowOnNewAppointment() {
			CancelIfOpen();
			if (!AppointmentItemOperationHelper.CanCreateAppointment(Scheduler, false, false))
				return;
			AppointmentItem appointment = Scheduler.WindowsBehavior.CreateNewAppointmentItem(false, false);
			if (!CanShow(appointment))
				return;
			if (!IsConflictResolved(appointment))
				return;
			// The appointment is recorded before insertion, so CancelIfOpen can remove it later.
			LayoutContextAppointment = appointment;
			var view = View;
			View.AddInplaceAppointment(appointment);
			// The layout is refreshed so that a view model for the inserted appointment exists
			// before the lookup below.
			Scheduler.ApplyChangesCore(SchedulerChangeActions.UpdateLayoutAppointments);
			AppointmentViewModel newAppointmentViewModel = view.VisualData.AllAppointments.FirstOrDefault(vm => vm.Appointment == appointment);
			// If no view model appeared, the insertion is undone and no editor opens.
			if (newAppointmentViewModel == null) {
				View.RemoveInplaceAppointment(LayoutContextAppointment);
				LayoutContextAppointment = null;
				return;
			}
			InplaceEditorViewModel = CreateEditorViewModel(LayoutContextAppointment);
			newAppointmentViewModel.EditorViewModel = InplaceEditorViewModel;
		}
		AppointmentViewModel GetExistingAppointmentViewModel(AppointmentItem appointment) {
			// When the scheduler is grouped, the lookup also matches the resource under the mouse,
			// so one appointment can resolve to the view model for that resource.
			if (Scheduler.GroupType == SchedulerGroupType.None)
				return View.VisualData.AllAppointments.FirstOrDefault(vm => vm.Appointment == appointment);
			var hitInfo = Scheduler.MouseHandler.CurrentLayoutHitInfo;
			if (hitInfo != null && hitInfo.ViewModel != null)
				return View.VisualData.AllAppointments.FirstOrDefault(vm => vm.Appointment == appointment && vm.Resource.Id.Equals(hitInfo.ViewModel.Resource.Id));
			return View.VisualData.AllAppointments.FirstOrDefault(vm => vm.Appointment == appointment);
		}
		void CancelIfOpen() {
			if (InplaceEditorViewModel == null)
				return;
			bool changes = false;
			if (LayoutContextAppointment != null) {
				View.RemoveInplaceAppointment(LayoutContextAppointment);
				LayoutContextAppointment = null;
				// The layout is re-applied only when a temporarily inserted appointment was
				// removed.
				changes = true;
			} 
			// The view model is still the current one while IsActive is cleared, and then it is
			// dropped.
			InplaceEditorViewModel.IsActive = false;
			LayoutContextAppointment = null;
			InplaceEditorViewModel = null;
			if (changes)
				Scheduler.ApplyChangesCore(SchedulerChangeActions.LayoutAppointmentsChanged);
		}
		AppointmentInplaceEditorViewModel CreateEditorViewModel(AppointmentItem appointment) {
			var result = new AppointmentInplaceEditorViewModel(appointment, Scheduler) { IsActive = true };
			result.IsActiveChanged += OnEditorIsActiveChanged;
			return result;
		}
		/// <summary>
		/// A commit or a cancel of the open editor closes it, and the scheduler takes the keys
		/// back.
		/// </summary>
		void OnEditorIsActiveChanged(object sender, ValueChangedEventArgs<bool> e) {
			// Activation, and events from an editor that is no longer the current one, are
			// ignored.
			if(e.NewValue || sender != InplaceEditorViewModel)
				return;
			Close();
			Scheduler.Focus();
		}
		bool IsConflictResolved(AppointmentItem appointment) {
			// Conflicts are checked against a copy of the appointment.
			return AppointmentItemOperationHelper.AreConflictsResolved(Scheduler, appointment, Scheduler.CopyAppointment(appointment));
		}
		bool CanShow(AppointmentItem appointment) {
			return AppointmentItemOperationHelper.CanInplaceEditorShow(Scheduler, appointment);
		}
		internal void Cancel() {
			CancelIfOpen();
		}
		internal void CommitIfOpened() {
			if (InplaceEditorViewModel == null)
				return;
			// The commit runs through the editor's own command instead of closing here.
			InplaceEditorViewModel.CommitCommand.Execute(null);
		}
		internal void Close() {
			if (InplaceEditorViewModel == null)
				return;
			// For an existing appointment, the reference is cleared so that CancelIfOpen does not
			// remove it from the layout. A new appointment is removed.
			if (LayoutContextAppointment!=null && !InplaceEditorViewModel.IsNewAppointment)
				LayoutContextAppointment = null;
			CancelIfOpen();
		}
	}
}
