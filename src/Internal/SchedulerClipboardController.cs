using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Copies the selected appointments to the clipboard as appointment data, the way a drag
	/// carries them, and pastes such data as new appointments at the selected cell. The data
	/// object copied is kept and read back while the clipboard holds data of its format: the
	/// clipboard itself could hand it back only through a binary formatter, which .NET no longer has.
	/// </summary>
	static class SchedulerClipboardController {
		static readonly Type Format = typeof(IEnumerable<AppointmentItemData>);
		static DataObject copied;
		public static bool CanCopyToClipboard(SchedulerControl scheduler) {
			return AppointmentItemOperationHelper.CanCopyAppointments(scheduler, scheduler.SelectedAppointments);
		}
		public static void CopyToClipboard(SchedulerControl scheduler) {
			if(!CanCopyToClipboard(scheduler))
				return;
			List<AppointmentItemData> data = scheduler.SelectedAppointments.Select(SerializableItemDataHelper.CreateAppointmentData).ToList();
			copied = new DataObject(Format, data);
			Clipboard.SetDataObject(copied);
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
			return copied != null && Clipboard.ContainsData(Format.FullName) && AppointmentItemOperationHelper.CanCreateAppointment(scheduler, false, false);
		}
		/// <summary>
		/// The appointments of the clipboard, moved together so that the first starts at the
		/// selection; on the selected resource when the view groups by resources.
		/// </summary>
		public static void PasteFromClipboard(SchedulerControl scheduler) {
			if(!CanPasteFromClipboard(scheduler))
				return;
			var data = copied.GetData(Format) as IEnumerable<AppointmentItemData>;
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
