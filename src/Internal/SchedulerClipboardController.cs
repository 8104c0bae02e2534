using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Copies the selected appointments to the clipboard as appointment data, the way a drag
	/// carries them, and pastes such data as new appointments at the selected cell.
	/// </summary>
	static class SchedulerClipboardController {
		static readonly Type Format = typeof(IEnumerable<AppointmentItemData>);
		// The data this process put on the clipboard: the system clipboard hands none back, as it
		// would have to serialize it with the binary formatter, which .NET no longer allows.
		static List<AppointmentItemData> copied;
		public static bool CanCopyToClipboard(SchedulerControl scheduler) {
			return AppointmentItemOperationHelper.CanCopyAppointments(scheduler, scheduler.SelectedAppointments);
		}
		public static void CopyToClipboard(SchedulerControl scheduler) {
			if(!CanCopyToClipboard(scheduler))
				return;
			List<AppointmentItemData> data = scheduler.SelectedAppointments.Select(SerializableItemDataHelper.CreateAppointmentData).ToList();
			Clipboard.SetDataObject(new DataObject(Format, copied = data));
		}
		public static bool CanCutToClipboard(SchedulerControl scheduler) {
			return CanCopyToClipboard(scheduler) && AppointmentItemOperationHelper.CanDeleteAppointments(scheduler, scheduler.SelectedAppointments);
		}
		public static void CutToClipboard(SchedulerControl scheduler) {
			if(!CanCutToClipboard(scheduler))
				return;
			CopyToClipboard(scheduler);
			foreach(AppointmentItem appointment in scheduler.SelectedAppointments.ToList())
				scheduler.RemoveAppointment(appointment);
		}
		public static bool CanPasteFromClipboard(SchedulerControl scheduler) {
			return Clipboard.ContainsData(Format.FullName) && AppointmentItemOperationHelper.CanCreateAppointment(scheduler, false, false);
		}
		/// <summary>
		/// The appointments of the clipboard, moved together so that the first starts at the
		/// selection; on the selected resource when the view groups by resources.
		/// </summary>
		public static void PasteFromClipboard(SchedulerControl scheduler) {
			if(!CanPasteFromClipboard(scheduler))
				return;
			var data = Clipboard.GetDataObject().GetData(Format) as IEnumerable<AppointmentItemData> ?? copied;
			if(data == null || !data.Any())
				return;
			DateTimeRange selection = scheduler.SelectedInterval;
			TimeSpan offset = selection.IsEmpty ? TimeSpan.Zero : selection.Start - data.Min(x => x.Start);
			ResourceItem resource = scheduler.SelectedResource;
			var pasted = new List<AppointmentItem>();
			foreach(AppointmentItemData itemData in data) {
				AppointmentItem appointment = scheduler.CreateAppointmentItem();
				SerializableItemDataHelper.CopyPropertiesWithoutType(itemData, appointment);
				appointment.Start += offset;
				if(scheduler.ActualGroupType != XtraScheduler.SchedulerGroupType.None && resource != null && resource != ResourceItemEmpty.Resource)
					appointment.ResourceId = resource.Id;
				scheduler.AppointmentItems.Add(appointment);
				pasted.Add(appointment);
			}
			scheduler.SelectedAppointments.Clear();
			scheduler.SelectedAppointments.AddRange(pasted);
		}
	}
}
