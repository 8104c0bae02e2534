/*
 * Wraps one appointment item as a bindable view model for the scheduler's visual layer. The
 * constructor replaces a null label, status, resource or resource list with defaults and derives
 * the recurrence, exception and reminder icon flags from the appointment, while the public setters
 * raise change notifications through SetProperty. The internal row, column and cell positions are
 * plain settable values. InitSelectableInterval narrows the interval used for selection and
 * decides whether the appointment's own start and end edges fall inside it. ToString builds a
 * readable description through a nested formatter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.VisualData {
	public class AppointmentViewModel : NotifyPropertyChangedBase, ISelectableInterval {
		AppointmentItem appointment;
		AppointmentLabelItem label;
		AppointmentStatusItem status;
		IList<ResourceItem> resources;
		DateTimeRange visibleInterval;
		bool hasStartBorder;
		bool hasEndBorder;
		bool showReminderImage;
		bool showRecurrenceImage;
		bool showChangedRecurrenceImage;
		double statusSize;
		double statusOffset;
		ResourceItem resource;
		bool isSelected;
		DragDropEffects dragDropEffects;
		AppointmentInplaceEditorViewModel editorViewModel;
		/// <summary>
		/// Formatter used only by ToString; it serves as both the IFormatProvider and the
		/// ICustomFormatter it returns.
		/// </summary>
		IFormatProvider formatProvider = new DefaultAppointmentViewModelFormatProvider();
		/// <summary>
		/// The appointment must not be null, since its Type, IsException, Reminder and Interval are
		/// read without a check. Placement starts as one row in column 0 of a single column, so
		/// ColumnSpan starts at 0 - 0 + 1 = 1.
		/// </summary>
		public AppointmentViewModel(AppointmentItem appointment, ResourceItem resource, ObservableCollection<ResourceItem> resources, AppointmentLabelItem label, AppointmentStatusItem status, bool isSelected, DateTimeRange visibleInterval) {
			this.appointment = appointment;
			this.resource = resource ?? ResourceItemEmpty.Resource;
			this.resources = resources ?? new ObservableCollection<ResourceItem>();
			this.label = label ?? AppointmentLabelItem.Default;
			this.status = status ?? AppointmentStatusItem.Default;
			this.isSelected = isSelected;
			this.visibleInterval = visibleInterval;
			this.showRecurrenceImage = appointment.Type == AppointmentType.Occurrence || appointment.Type == AppointmentType.Pattern;
			this.showChangedRecurrenceImage = appointment.IsException;
			this.showReminderImage = GetShowReminderImage(appointment.Reminder);
			this.statusSize = Double.NaN;
			this.statusOffset = 0;
			this.Row = 0;
			this.RowSpan = 1;
			this.Column = 0;
			this.LastColumnPosition = 0;
			this.ColumnsCount = 1;
			// Until InitSelectableInterval is called, selection uses the whole appointment
			// interval and both border flags stay false.
			this.SelectableInterval = appointment.Interval;
		}
		public AppointmentItem Appointment { get { return appointment; } }
		public ExpandoDictionaryObject CustomFields { get { return appointment.CustomFields; } }
		public ResourceItem Resource { get { return resource; } internal set { SetProperty(ref resource, value, () => Resource); } }
		public IList<ResourceItem> Resources { get { return resources; } internal set { SetProperty(ref resources, value, () => Resources); } }
		public AppointmentLabelItem Label { get { return label; } internal set { SetProperty(ref label, value, () => Label); } }
		public AppointmentStatusItem Status { get { return status; } internal set { SetProperty(ref status, value, () => Status); } }
		public bool HasStartBorder { get { return hasStartBorder; } internal set { SetProperty(ref hasStartBorder, value, () => HasStartBorder); } }
		public bool HasEndBorder { get { return hasEndBorder; } internal set { SetProperty(ref hasEndBorder, value, () => HasEndBorder); } }
		public DateTimeRange VisibleInterval { get { return visibleInterval; } private set { SetProperty(ref visibleInterval, value, () => VisibleInterval); } }
		public AppointmentInplaceEditorViewModel EditorViewModel { get { return editorViewModel; } internal set { SetProperty(ref editorViewModel, value, () => EditorViewModel); } }
		public bool ShowReminderImage { get { return showReminderImage; } internal set { SetProperty(ref showReminderImage, value, () => ShowReminderImage); } }
		public bool ShowRecurrenceImage { get { return showRecurrenceImage; } internal set { SetProperty(ref showRecurrenceImage, value, () => ShowRecurrenceImage); } }
		public bool ShowChangedRecurrenceImage { get { return showChangedRecurrenceImage; } internal set { SetProperty(ref showChangedRecurrenceImage, value, () => ShowChangedRecurrenceImage); } }
		public double StatusSize { get { return statusSize; } internal set { SetProperty(ref statusSize, value, () => StatusSize); } }
		public double StatusOffset { get { return statusOffset; } internal set { SetProperty(ref statusOffset, value, () => StatusOffset); } }
		public bool IsSelected { get { return isSelected; } internal set { SetProperty(ref isSelected, value, () => IsSelected); } }
		public DragDropEffects DragDropEffects { get { return dragDropEffects; } internal set { SetProperty(ref dragDropEffects, value, () => DragDropEffects); } }
		/// <summary>
		/// Also exposed as ISelectableInterval.Interval.
		/// </summary>
		internal DateTimeRange SelectableInterval { get; private set; }
		internal int FirstCellIndex { get; set; }
		internal int LastCellIndex { get; set; }
		internal double Row { get; set; }
		internal double RowSpan { get; set; }
		internal int Column { get; set; }
		internal int LastColumnPosition { get; set; }
		internal int ColumnsCount { get; set; }
		/// <summary>
		/// Inclusive count of columns: Column 2 with LastColumnPosition 4 gives 4 - 2 + 1 = 3.
		/// </summary>
		internal int ColumnSpan { get { return LastColumnPosition - Column + 1; } }
		/// <summary>
		/// A reminder whose TimeBeforeStart is TimeSpan.MinValue counts as having no offset, so no
		/// reminder icon is shown for it.
		/// </summary>
		bool GetShowReminderImage(ReminderItem reminder) {
			return reminder != null && reminder.TimeBeforeStart != TimeSpan.MinValue;
		}
		/// <summary>
		/// Writes the border fields directly, so no change notification is raised for
		/// HasStartBorder or HasEndBorder here. Example: an appointment from 9:00 to 11:00 with a
		/// selectable interval from 10:00 to 12:00 gets no start border (9:00 &lt; 10:00) but an
		/// end border (11:00 &lt;= 12:00).
		/// </summary>
		internal void InitSelectableInterval(DateTimeRange selectableInterval) {
			this.SelectableInterval = selectableInterval;
			this.hasStartBorder = this.appointment.Start >= this.SelectableInterval.Start;
			this.hasEndBorder = this.appointment.End <= this.SelectableInterval.End;
		}
		DateTimeRange ISelectableInterval.Interval { get { return SelectableInterval; } }
		/// <summary>
		/// GetFormat hands back the provider itself, so this calls the nested Format with an empty
		/// format string and this view model as the argument.
		/// </summary>
		public override string ToString() {
			return ((ICustomFormatter)formatProvider.GetFormat(typeof(ICustomFormatter))).Format(string.Empty, this, formatProvider);
		}
		class DefaultAppointmentViewModelFormatProvider : IFormatProvider, ICustomFormatter {
			IFormatProvider dateTimeRangeFormatProvider = new DateTimeRangeFormatProviderWithTimeOfDay();
			string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider) {
				// Any argument that is not an AppointmentViewModel formats to an empty string.
				if(arg == null || !(arg is AppointmentViewModel))
					return string.Empty;
				var viewModel = (AppointmentViewModel)arg;
				var appointment = viewModel.Appointment;
				// Produces text such as "Appointment <interval>, Subject Review", then adds ",
				// Time <caption>" when the label has a caption and ", Reminder." when the
				// appointment has a reminder.
				string result = "Appointment " + appointment.Interval.ToString(dateTimeRangeFormatProvider) + ", Subject " + appointment.Subject;
				string labelCaption = viewModel.Label.Caption;
				if(!string.IsNullOrEmpty(labelCaption))
					result += ", Time " + labelCaption;
				if(appointment.HasReminder)
					result += ", Reminder.";
				return result;
			}
			/// <summary>
			/// Returns itself whatever format type is requested.
			/// </summary>
			object IFormatProvider.GetFormat(Type formatType) { return this; }
		}
		/// <summary>
		/// Looks up a cached brush for the label color on each read.
		/// </summary>
		[Obsolete("Use Label.Color."), EditorBrowsable(EditorBrowsableState.Never)]
		public System.Windows.Media.Brush Background { get { return DevExpress.Mvvm.UI.Native.BrushesCache.GetBrush(Label.Color); } }
		[Obsolete("Use Status.Brush."), EditorBrowsable(EditorBrowsableState.Never)]
		public System.Windows.Media.Brush StatusBrush { get { return status.Brush; } }
	}
}
