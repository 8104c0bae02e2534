using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scheduler: shows appointments in its views. Its items (appointments, resources,
	/// labels and statuses) come from DataSource, or are added to the item collections directly.
	/// </summary>
	public class SchedulerControl : Control {
		/// <summary>
		/// The scheduler that an element belongs to: set on the scheduler and inherited by the
		/// elements within it.
		/// </summary>
		public static readonly DependencyProperty SchedulerProperty = DependencyProperty.RegisterAttached("Scheduler", typeof(SchedulerControl), typeof(SchedulerControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static SchedulerControl GetScheduler(DependencyObject obj) {
			return (SchedulerControl)obj.GetValue(SchedulerProperty);
		}
		public static readonly DependencyProperty DataSourceProperty;
		public static readonly DependencyProperty LabelColorsProperty;
		public static readonly DependencyProperty DefaultLabelColorsProperty;
		public static readonly DependencyProperty ResourceColorsProperty;
		public static readonly DependencyProperty DefaultResourceColorsProperty;
		public static readonly DependencyProperty ResourceBrushSchemasProperty;
		public static readonly DependencyProperty DefaultResourceBrushSchemasProperty;
		static SchedulerControl() {
			DependencyPropertyRegistrator<SchedulerControl>.New()
				.Register(x => x.DataSource, out DataSourceProperty, null, (x, oldValue, newValue) => x.OnDataSourceChanged(oldValue, newValue))
				.Register(x => x.LabelColors, out LabelColorsProperty, null)
				.Register(x => x.DefaultLabelColors, out DefaultLabelColorsProperty, null)
				.Register(x => x.ResourceColors, out ResourceColorsProperty, null)
				.Register(x => x.DefaultResourceColors, out DefaultResourceColorsProperty, null)
				.Register(x => x.ResourceBrushSchemas, out ResourceBrushSchemasProperty, null)
				.Register(x => x.DefaultResourceBrushSchemas, out DefaultResourceBrushSchemasProperty, null);
		}
		static ColorCollection CreateColors(params uint[] argbs) {
			ColorCollection result = new ColorCollection();
			foreach(uint argb in argbs)
				result.Add(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
			return result;
		}
		public SchedulerControl() {
			SetValue(SchedulerProperty, this);
			TimeZoneEngine = new TimeZoneEngine();
			AppointmentItems = new AppointmentItemCollection(this);
			ResourceItems = new ResourceItemCollection(this);
			LabelItems = new AppointmentLabelItemCollection(this);
			StatusItems = new AppointmentStatusItemCollection(this);
			SetCurrentValue(DefaultLabelColorsProperty, CreateColors(0xFFFFFFFF, 0xFFFF7878, 0xFF7B9FE0, 0xFF8DD48A, 0xFFBFBFBF, 0xFFFFB770, 0xFF90D9E6, 0xFFC4C47A, 0xFFC393E3, 0xFF79C3BC, 0xFFFFE070));
			SetCurrentValue(DefaultResourceColorsProperty, CreateColors(0xFFB3CFEF, 0xFFF2BEBE, 0xFFC5E6B3, 0xFFF7DFA8, 0xFFD9C5EB, 0xFFB8E1E0, 0xFFEFC5DD, 0xFFDCDCDC));
			SetCurrentValue(DefaultResourceBrushSchemasProperty, new ResourceBrushSchemaCollection());
		}
		#region Data
		public DataSource DataSource {
			get { return (DataSource)GetValue(DataSourceProperty); }
			set { SetValue(DataSourceProperty, value); }
		}
		/// <summary>
		/// The data source joins the logical tree, so that its bindings see the scheduler's data
		/// context, and binds the item collections.
		/// </summary>
		void OnDataSourceChanged(DataSource oldValue, DataSource newValue) {
			if(oldValue != null) {
				oldValue.Scheduler = null;
				RemoveLogicalChild(oldValue);
			}
			if(newValue != null) {
				AddLogicalChild(newValue);
				newValue.Scheduler = this;
			}
		}
		public AppointmentItemCollection AppointmentItems { get; private set; }
		public ResourceItemCollection ResourceItems { get; private set; }
		public AppointmentLabelItemCollection LabelItems { get; private set; }
		/// <summary>
		/// The resources that the views show, in their order.
		/// </summary>
		internal IList<ResourceItem> VisibleResources { get { return ResourceItems.VisibleResources; } }
		public AppointmentStatusItemCollection StatusItems { get; private set; }
		/// <summary>
		/// Converts times between the scheduler's time zone and those of the appointments.
		/// </summary>
		internal TimeZoneEngine TimeZoneEngine { get; private set; }
		/// <summary>
		/// The time now in the scheduler's time zone.
		/// </summary>
		internal DateTime GetClientTime() {
			return TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneEngine.OperationTimeZone);
		}
		public ResourceItem GetResourceItemById(object id) {
			return ResourceItems.FirstOrDefault(x => Equals(x.Id, id));
		}
		public AppointmentLabelItem GetLabelItemById(object id) {
			return LabelItems.FirstOrDefault(x => Equals(x.Id, id));
		}
		public AppointmentStatusItem GetStatusItemById(object id) {
			return StatusItems.FirstOrDefault(x => Equals(x.Id, id));
		}
		/// <summary>
		/// A new appointment joined to this scheduler, not yet in AppointmentItems.
		/// </summary>
		public AppointmentItem CreateAppointmentItem() {
			AppointmentItem result = new AppointmentItem();
			result.Init(this, TimeZoneEngine, AppointmentItems.DateTimeSavingMode, AppointmentItems.ResourceSharing);
			return result;
		}
		/// <summary>
		/// The changed and deleted occurrences of a pattern's series.
		/// </summary>
		internal IEnumerable<AppointmentItem> GetExceptions(AppointmentItem pattern) {
			return AppointmentItems.PatternController.GetExceptions(pattern.RecurrenceInfoId) ?? Enumerable.Empty<AppointmentItem>();
		}
		/// <summary>
		/// Writes the appointments to stream as an iCalendar.
		/// </summary>
		public void ExportToICalendar(Stream stream) {
			new InnerICalendarExporter(this).Export(stream);
		}
		/// <summary>
		/// Adds the appointments of the iCalendar in stream.
		/// </summary>
		public void ImportFromICalendar(Stream stream) {
			new InnerICalendarImporter(this).Import(stream);
		}
		/// <summary>
		/// The pattern of an appointment's series: the pattern itself for a pattern, null for a
		/// normal appointment.
		/// </summary>
		public AppointmentItem GetPattern(AppointmentItem appointment) {
			return appointment.Type == AppointmentType.Normal ? null : AppointmentItems.PatternController.GetPattern(appointment.RecurrenceInfoId);
		}
		/// <summary>
		/// Removes an appointment: a pattern with its changed and deleted occurrences; an
		/// occurrence of a series stays deleted at its index.
		/// </summary>
		public void RemoveAppointment(AppointmentItem appointment) {
			if(appointment.Type == AppointmentType.Pattern) {
				foreach(AppointmentItem exception in GetExceptions(appointment).ToList())
					AppointmentItems.Remove(exception);
				AppointmentItems.Remove(appointment);
			} else if(appointment.Type == AppointmentType.ChangedOccurrence)
				appointment.Type = AppointmentType.DeletedOccurrence;
			else if(appointment.Type == AppointmentType.Occurrence) {
				AppointmentItem deleted = CreateAppointmentItem();
				deleted.Type = AppointmentType.DeletedOccurrence;
				deleted.Start = appointment.Start;
				deleted.End = appointment.End;
				deleted.SetPatternReference(appointment.RecurrenceInfoId, appointment.RecurrenceIndex);
				AppointmentItems.Add(deleted);
			} else
				AppointmentItems.Remove(appointment);
		}
		public event EventHandler<ItemsCollectionChangedEventArgs> ItemsCollectionChanged;
		public event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;
		internal void RaiseItemsCollectionChanged(ItemsCollectionChangedEventArgs e) {
			ItemsCollectionChanged?.Invoke(this, e);
		}
		internal void RaiseItemPropertyChanged(ItemPropertyChangedEventArgs e) {
			ItemPropertyChanged?.Invoke(this, e);
		}
		#endregion
		#region Colors
		public ColorCollection LabelColors {
			get { return (ColorCollection)GetValue(LabelColorsProperty); }
			set { SetValue(LabelColorsProperty, value); }
		}
		public ColorCollection DefaultLabelColors {
			get { return (ColorCollection)GetValue(DefaultLabelColorsProperty); }
			set { SetValue(DefaultLabelColorsProperty, value); }
		}
		public ColorCollection ResourceColors {
			get { return (ColorCollection)GetValue(ResourceColorsProperty); }
			set { SetValue(ResourceColorsProperty, value); }
		}
		public ColorCollection DefaultResourceColors {
			get { return (ColorCollection)GetValue(DefaultResourceColorsProperty); }
			set { SetValue(DefaultResourceColorsProperty, value); }
		}
		public ResourceBrushSchemaCollection ResourceBrushSchemas {
			get { return (ResourceBrushSchemaCollection)GetValue(ResourceBrushSchemasProperty); }
			set { SetValue(ResourceBrushSchemasProperty, value); }
		}
		public ResourceBrushSchemaCollection DefaultResourceBrushSchemas {
			get { return (ResourceBrushSchemaCollection)GetValue(DefaultResourceBrushSchemasProperty); }
			set { SetValue(DefaultResourceBrushSchemasProperty, value); }
		}
		#endregion
		#region Reminders
		/// <summary>
		/// A dismissed reminder leaves its appointment.
		/// </summary>
		internal void DismissReminder(ReminderItem reminder) {
			reminder.Appointment.Reminders.Remove(reminder);
		}
		/// <summary>
		/// A snoozed reminder alerts again remindAfter from now.
		/// </summary>
		internal void SnoozeReminder(ReminderItem reminder, TimeSpan remindAfter) {
			reminder.AlertTime = DateTime.Now + remindAfter;
		}
		#endregion
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			DependencyPropertyChanged?.Invoke(this, e);
		}
	}
}
