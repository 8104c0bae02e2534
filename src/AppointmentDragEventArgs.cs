using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A drag of appointments starts: handlers may change the data and the effects allowed, or
	/// cancel it.
	/// </summary>
	public class StartAppointmentDragEventArgs : EventArgs {
		public StartAppointmentDragEventArgs(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments) {
			SourceAppointments = sourceAppointments;
			DragAppointments = dragAppointments;
		}
		public IList<AppointmentItem> SourceAppointments { get; private set; }
		public IList<AppointmentItem> DragAppointments { get; private set; }
		public IDataObject Data { get; set; }
		public DragDropEffects AllowedEffects { get; set; }
		public bool Cancel { get; set; }
	}
	/// <summary>
	/// Data dragged in from outside enters the scheduler; DragAppointments, when a handler fills
	/// it, are the appointments that the data stands for.
	/// </summary>
	public class StartAppointmentDragFromOutsideEventArgs : EventArgs {
		public StartAppointmentDragFromOutsideEventArgs(IDataObject data, DragDropEffects allowedEffects, DragDropKeyStates keyStates, IList<AppointmentItem> dragAppointments) {
			Data = data;
			AllowedEffects = allowedEffects;
			KeyStates = keyStates;
			DragAppointments = dragAppointments;
		}
		public IDataObject Data { get; set; }
		public DragDropEffects AllowedEffects { get; set; }
		public DragDropKeyStates KeyStates { get; private set; }
		public DragDropEffects Effects { get; set; }
		public IList<AppointmentItem> DragAppointments { get; set; }
	}
	/// <summary>
	/// The state of a drag of appointments over the scheduler: the appointments, where they would
	/// land, and the ones that they would overlap.
	/// </summary>
	public abstract class AppointmentDragOverEventArgsBase : EventArgs {
		protected AppointmentDragOverEventArgsBase(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments, List<List<AppointmentItem>> conflicts, IDataObject data, DragDropEffects allowedEffects, DragDropKeyStates keyStates, bool isFromOutside) {
			SourceAppointments = sourceAppointments;
			DragAppointments = dragAppointments;
			ConflictedAppointments = conflicts;
			Data = data;
			AllowedEffects = allowedEffects;
			KeyStates = keyStates;
			IsFromOutside = isFromOutside;
		}
		public IList<AppointmentItem> SourceAppointments { get; private set; }
		public IList<AppointmentItem> DragAppointments { get; private set; }
		public List<List<AppointmentItem>> ConflictedAppointments { get; private set; }
		public IDataObject Data { get; private set; }
		public DragDropEffects AllowedEffects { get; private set; }
		public DragDropKeyStates KeyStates { get; set; }
		public bool IsFromOutside { get; private set; }
		public DragDropEffects Effects { get; set; }
	}
	public class DragAppointmentOverEventArgs : AppointmentDragOverEventArgsBase {
		public DragAppointmentOverEventArgs(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments, List<List<AppointmentItem>> conflicts, IDataObject data, DragDropEffects allowedEffects, DragDropKeyStates keyStates, bool isFromOutside)
			: base(sourceAppointments, dragAppointments, conflicts, data, allowedEffects, keyStates, isFromOutside) {
		}
	}
	/// <summary>
	/// The appointments are dropped; a handler may cancel the drop.
	/// </summary>
	public class DropAppointmentEventArgs : AppointmentDragOverEventArgsBase {
		public DropAppointmentEventArgs(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments, List<List<AppointmentItem>> conflicts, IDataObject data, DragDropEffects allowedEffects, DragDropKeyStates keyStates, bool isFromOutside)
			: base(sourceAppointments, dragAppointments, conflicts, data, allowedEffects, keyStates, isFromOutside) {
		}
		public bool Cancel { get; set; }
	}
	/// <summary>
	/// Asks whether the drag goes on, ends in a drop or is cancelled.
	/// </summary>
	public class QueryContinueAppointmentDragEventArgs : EventArgs {
		public QueryContinueAppointmentDragEventArgs(IList<AppointmentItem> sourceAppointments, ReadOnlyCollection<AppointmentItem> dragAppointments, DragDropKeyStates keyStates, bool escapePressed) {
			SourceAppointments = sourceAppointments;
			DragAppointments = dragAppointments;
			KeyStates = keyStates;
			EscapePressed = escapePressed;
		}
		public IList<AppointmentItem> SourceAppointments { get; private set; }
		public ReadOnlyCollection<AppointmentItem> DragAppointments { get; private set; }
		public DragDropKeyStates KeyStates { get; private set; }
		public bool EscapePressed { get; private set; }
		public DragAction Action { get; set; }
	}
	/// <summary>
	/// Lets a handler draw its own cursors for the drag.
	/// </summary>
	public class GiveAppointmentDragFeedbackEventArgs : EventArgs {
		public GiveAppointmentDragFeedbackEventArgs(IList<AppointmentItem> sourceAppointments, IList<AppointmentItem> dragAppointments, List<List<AppointmentItem>> conflicts, DragDropEffects effects) {
			SourceAppointments = sourceAppointments;
			DragAppointments = dragAppointments;
			ConflictedAppointments = conflicts;
			Effects = effects;
		}
		public IList<AppointmentItem> SourceAppointments { get; private set; }
		public IList<AppointmentItem> DragAppointments { get; private set; }
		public List<List<AppointmentItem>> ConflictedAppointments { get; private set; }
		public DragDropEffects Effects { get; private set; }
		public bool UseDefaultCursors { get; set; }
	}
	/// <summary>
	/// The drag has ended, dropped or cancelled, with the effect that it had.
	/// </summary>
	public class CompleteAppointmentDragDropEventArgs : EventArgs {
		public CompleteAppointmentDragDropEventArgs(bool canceled) {
			Canceled = canceled;
		}
		public bool Canceled { get; private set; }
		public DragDropEffects Effects { get; set; }
	}
	/// <summary>
	/// Appointments are dragged or dropped onto a cell; handlers may refuse it through Allow.
	/// </summary>
	public class AppointmentItemDragDropEventArgs : EventArgs {
		public AppointmentItemDragDropEventArgs(ReadOnlyCollection<AppointmentDragResizeViewModel> viewModels, DateTimeRange hitInterval, ResourceItem hitResource, bool isExternalDragDrop, bool copyAppointment) {
			ViewModels = viewModels;
			HitInterval = hitInterval;
			HitResource = hitResource;
			IsExternalDragDrop = isExternalDragDrop;
			CopyAppointment = copyAppointment;
			Allow = true;
		}
		public ReadOnlyCollection<AppointmentDragResizeViewModel> ViewModels { get; private set; }
		public DateTimeRange HitInterval { get; private set; }
		public ResourceItem HitResource { get; private set; }
		public bool IsExternalDragDrop { get; private set; }
		public bool CopyAppointment { get; private set; }
		public bool Allow { get; set; }
	}
	/// <summary>
	/// An appointment is resized at a side, onto a cell; handlers may refuse it through Allow.
	/// </summary>
	public class AppointmentItemResizeEventArgs : EventArgs {
		public AppointmentItemResizeEventArgs(AppointmentDragResizeViewModel viewModel, DateTimeRange hitInterval, ResourceItem hitResource, ResizedSide resizedSide, ResizeState state) {
			ViewModel = viewModel;
			HitInterval = hitInterval;
			HitResource = hitResource;
			ResizedSide = resizedSide;
			State = state;
			Allow = true;
		}
		public AppointmentDragResizeViewModel ViewModel { get; private set; }
		public DateTimeRange HitInterval { get; private set; }
		public ResourceItem HitResource { get; private set; }
		public ResizedSide ResizedSide { get; private set; }
		public ResizeState State { get; private set; }
		public bool Allow { get; set; }
	}
}
