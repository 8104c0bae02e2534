using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

// The controls' templates are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scheduler: shows appointments in its views. Its items (appointments, resources,
	/// labels and statuses) come from DataSource, or are added to the item collections directly.
	/// </summary>
	public class SchedulerControl : Control, ISchedulerComponentOwner {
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
		public static readonly DependencyProperty ViewsProperty;
		public static readonly DependencyProperty CommandsProperty;
		public static readonly DependencyProperty OptionsWindowsProperty;
		public static readonly DependencyProperty OptionsPrintingProperty;
		public static readonly DependencyProperty ActiveViewProperty;
		public static readonly DependencyProperty ActiveViewIndexProperty;
		public static readonly DependencyProperty StartProperty;
		public static readonly DependencyProperty LimitIntervalProperty;
		public static readonly DependencyProperty FirstDayOfWeekProperty;
		public static readonly DependencyProperty WorkDaysProperty;
		public static readonly DependencyProperty WorkTimeProperty;
		public static readonly DependencyProperty GroupTypeProperty;
		public static readonly DependencyProperty ActualGroupTypeProperty;
		static readonly DependencyPropertyKey ActualGroupTypePropertyKey;
		public static readonly DependencyProperty SelectedIntervalProperty;
		public static readonly DependencyProperty SelectedResourceProperty;
		public static readonly DependencyProperty SelectedResourceSourceProperty;
		public static readonly DependencyProperty AllowAppointmentCreateProperty;
		public static readonly DependencyProperty AllowAppointmentEditProperty;
		public static readonly DependencyProperty AllowAppointmentDeleteProperty;
		public static readonly DependencyProperty AllowAppointmentCopyProperty;
		public static readonly DependencyProperty AllowAppointmentDragProperty;
		public static readonly DependencyProperty AllowAppointmentDragBetweenResourcesProperty;
		public static readonly DependencyProperty AllowAppointmentResizeProperty;
		public static readonly DependencyProperty AllowAppointmentConflictsProperty;
		public static readonly DependencyProperty AllowInplaceEditorProperty;
		public static readonly DependencyProperty AllowCellMultiSelectProperty;
		public static readonly DependencyProperty AllowRemindersProperty;
		public static readonly DependencyProperty ShowOnlyResourceAppointmentsProperty;
		public static readonly DependencyProperty KeepResourceDistanceOnAppointmentDragProperty;
		public static readonly DependencyProperty AppointmentDragModeProperty;
		public static readonly DependencyProperty AppointmentResizeModeProperty;
		static SchedulerControl() {
			DependencyPropertyRegistrator<SchedulerControl>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.DataSource, out DataSourceProperty, null, (x, oldValue, newValue) => x.OnDataSourceChanged(oldValue, newValue))
				.Register(x => x.LabelColors, out LabelColorsProperty, null)
				.Register(x => x.DefaultLabelColors, out DefaultLabelColorsProperty, null)
				.Register(x => x.ResourceColors, out ResourceColorsProperty, null)
				.Register(x => x.DefaultResourceColors, out DefaultResourceColorsProperty, null)
				.Register(x => x.ResourceBrushSchemas, out ResourceBrushSchemasProperty, null)
				.Register(x => x.DefaultResourceBrushSchemas, out DefaultResourceBrushSchemasProperty, null)
				.Register(x => x.Views, out ViewsProperty, (ViewCollection)null, (x, oldValue, newValue) => x.OnViewsChanged(oldValue, newValue))
				.Register(x => x.Commands, out CommandsProperty, (SchedulerCommands)null, (x, oldValue, newValue) => SchedulerComponentHelper.OnPropertyChanged(x, oldValue, newValue), (x, value) => SchedulerComponentHelper.CoerceProperty(x, value, false))
				.Register(x => x.OptionsWindows, out OptionsWindowsProperty, (OptionsWindows)null, (x, oldValue, newValue) => SchedulerComponentHelper.OnPropertyChanged(x, oldValue, newValue), (x, value) => SchedulerComponentHelper.CoerceProperty(x, value, false))
				.Register(x => x.OptionsPrinting, out OptionsPrintingProperty, (OptionsPrinting)null, (x, oldValue, newValue) => SchedulerComponentHelper.OnPropertyChanged(x, oldValue, newValue), (x, value) => SchedulerComponentHelper.CoerceProperty(x, value, false))
				.Register(x => x.ActiveView, out ActiveViewProperty, (ViewBase)null, (x, oldValue, newValue) => x.OnActiveViewChanged(oldValue, newValue))
				.Register(x => x.ActiveViewIndex, out ActiveViewIndexProperty, -1, (x, oldValue, newValue) => x.OnActiveViewIndexChanged(newValue))
				.Register(x => x.Start, out StartProperty, DateTime.Today, x => x.OnStartChanged())
				.Register(x => x.LimitInterval, out LimitIntervalProperty, DefaultLimitInterval, x => x.OnLimitIntervalChanged())
				.Register(x => x.FirstDayOfWeek, out FirstDayOfWeekProperty, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
				.Register(x => x.WorkDays, out WorkDaysProperty, WeekDays.WorkDays, x => x.WorkDaysChanged?.Invoke(x, EventArgs.Empty))
				.Register(x => x.WorkTime, out WorkTimeProperty, new TimeSpanRange(TimeSpan.FromHours(8), TimeSpan.FromHours(17)), x => x.WorkTimeChanged?.Invoke(x, EventArgs.Empty))
				.Register(x => x.GroupType, out GroupTypeProperty, SchedulerGroupType.None, x => x.OnGroupingChanged())
				.RegisterReadOnly(x => x.ActualGroupType, out ActualGroupTypePropertyKey, out ActualGroupTypeProperty, SchedulerGroupType.None)
				.Register(x => x.SelectedInterval, out SelectedIntervalProperty, DateTimeRange.Empty, (x, oldValue, newValue) => x.CellSelectionController.OnSelectedIntervalChanged(oldValue, newValue))
				.Register(x => x.SelectedResource, out SelectedResourceProperty, (ResourceItem)null, (x, oldValue, newValue) => x.CellSelectionController.OnSelectedResourceChanged(oldValue, newValue))
				.Register(x => x.SelectedResourceSource, out SelectedResourceSourceProperty, (object)null, (x, oldValue, newValue) => x.CellSelectionController.OnSelectedResourceSourceChanged(oldValue, newValue))
				.Register(x => x.AllowAppointmentCreate, out AllowAppointmentCreateProperty, true)
				.Register(x => x.AllowAppointmentEdit, out AllowAppointmentEditProperty, true)
				.Register(x => x.AllowAppointmentDelete, out AllowAppointmentDeleteProperty, true)
				.Register(x => x.AllowAppointmentCopy, out AllowAppointmentCopyProperty, true)
				.Register(x => x.AllowAppointmentDrag, out AllowAppointmentDragProperty, true)
				.Register(x => x.AllowAppointmentDragBetweenResources, out AllowAppointmentDragBetweenResourcesProperty, true)
				.Register(x => x.AllowAppointmentResize, out AllowAppointmentResizeProperty, true)
				.Register(x => x.AllowAppointmentConflicts, out AllowAppointmentConflictsProperty, true)
				.Register(x => x.AllowInplaceEditor, out AllowInplaceEditorProperty, true)
				.Register(x => x.AllowCellMultiSelect, out AllowCellMultiSelectProperty, true)
				.Register(x => x.AllowReminders, out AllowRemindersProperty, true)
				.Register(x => x.ShowOnlyResourceAppointments, out ShowOnlyResourceAppointmentsProperty, false)
				.Register(x => x.KeepResourceDistanceOnAppointmentDrag, out KeepResourceDistanceOnAppointmentDragProperty, true)
				.Register(x => x.AppointmentDragMode, out AppointmentDragModeProperty, AppointmentDragResizeMode.SnapToCell)
				.Register(x => x.AppointmentResizeMode, out AppointmentResizeModeProperty, AppointmentDragResizeMode.SnapToCell);
		}
		static readonly DateTimeRange DefaultLimitInterval = new DateTimeRange(DateTime.MinValue, DateTime.MaxValue);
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
			((System.Collections.Specialized.INotifyCollectionChanged)ResourceItems.VisibleResources).CollectionChanged += (s, e) => OnGroupingChanged();
			LabelItems = new AppointmentLabelItemCollection(this);
			StatusItems = new AppointmentStatusItemCollection(this);
			SetCurrentValue(DefaultLabelColorsProperty, CreateColors(0xFFFFFFFF, 0xFFFF7878, 0xFF7B9FE0, 0xFF8DD48A, 0xFFBFBFBF, 0xFFFFB770, 0xFF90D9E6, 0xFFC4C47A, 0xFFC393E3, 0xFF79C3BC, 0xFFFFE070));
			SetCurrentValue(DefaultResourceColorsProperty, CreateColors(0xFFB3CFEF, 0xFFF2BEBE, 0xFFC5E6B3, 0xFFF7DFA8, 0xFFD9C5EB, 0xFFB8E1E0, 0xFFEFC5DD, 0xFFDCDCDC));
			SetCurrentValue(DefaultResourceBrushSchemasProperty, new ResourceBrushSchemaCollection());
			schedulerRoot = this;
			ActionQueue = new ActionQueue(ApplyChangesCore);
			CellSelectionController = new CellSelectionController(this);
			AppointmentSelectionController = new AppointmentItemSelectionController(true, this);
			InplaceEditorController = new InplaceEditorController(this);
			MouseHandler = new SchedulerMouseInputHandler(this);
			MouseHandler.Initialize();
			MouseHandler.SubscribeMouseEvents(this);
			AllowDrop = true;
			WindowsBehavior = new SchedulerWindowsBehavior(this);
			SetCurrentValue(ViewsProperty, new ViewCollection());
			SchedulerComponentHelper.InitProperty(this, CommandsProperty, Commands, false);
			PresentationSource.AddSourceChangedHandler(this, OnPresentationSourceChanged);
			SchedulerComponentHelper.InitProperty(this, OptionsWindowsProperty, OptionsWindows, false);
			SchedulerComponentHelper.InitProperty(this, OptionsPrintingProperty, OptionsPrinting, false);
			reminderTimer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(15) };
			reminderTimer.Tick += (s, e) => UpdateTriggeredReminders();
			// The same clock moves the line of the current time.
			reminderTimer.Tick += (s, e) => (ActiveView?.VisualData as ViewVisualData)?.UpdateCurrentTime();
			Loaded += (s, e) => { UpdateTriggeredReminders(); reminderTimer.Start(); };
			Unloaded += (s, e) => reminderTimer.Stop();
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
		/// The resources that the views group by, in their order: the one empty resource when
		/// they don't group.
		/// </summary>
		internal IList<ResourceItem> VisibleResources { get { return ActualGroupType == SchedulerGroupType.None ? new[] { ResourceItemEmpty.Resource } : (IList<ResourceItem>)ResourceItems.VisibleResources; } }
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
			return ResourceItems.GetById(id);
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
		/// The pattern of the series of recurrenceId.
		/// </summary>
		internal AppointmentItem GetPattern(object recurrenceId) {
			return AppointmentItems.PatternController.GetPattern(recurrenceId);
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
			if(e.ItemType == ItemType.AppointmentItem && e.Args.OldItems != null)
				AppointmentSelectionController.RemoveAppointmentsFromSelection(e.Args.OldItems.Cast<AppointmentItem>());
			ItemsCollectionChanged?.Invoke(this, e);
			OnItemsChanged(e.ItemType);
		}
		internal void RaiseItemPropertyChanged(ItemPropertyChangedEventArgs e) {
			ItemPropertyChanged?.Invoke(this, e);
			OnItemsChanged(e.ItemType);
		}
		/// <summary>
		/// Any change of the items lays the active view's appointments out anew, from a cleared
		/// cache, and tells that the appointments' dates changed.
		/// </summary>
		void OnItemsChanged(ItemType itemType) {
			QueueOrRunApplyChanges(itemType == ItemType.ResourceItem ? SchedulerChangeActions.StorageResourcesChanged : SchedulerChangeActions.StorageAppointmentsChanged);
		}
		#endregion
		#region Commands and windows
		/// <summary>
		/// The commands of the scheduler, for menus, ribbons and key bindings.
		/// </summary>
		public SchedulerCommands Commands {
			get { return (SchedulerCommands)GetValue(CommandsProperty); }
			set { SetValue(CommandsProperty, value); }
		}
		ClipboardChangeListener clipboardListener;
		/// <summary>
		/// While the scheduler is in a window, the clipboard listener of the window tells the
		/// paste command that the clipboard changed.
		/// </summary>
		void OnPresentationSourceChanged(object sender, SourceChangedEventArgs e) {
			if(clipboardListener != null) {
				clipboardListener.FreeResources();
				clipboardListener = null;
			}
			System.Windows.Interop.HwndSource source = e.NewSource as System.Windows.Interop.HwndSource;
			if(source == null)
				return;
			clipboardListener = new ClipboardChangeListener(source);
			clipboardListener.OnClipboardChanged += (s, args) => (Commands.PasteFromClipboardCommand as DelegateCommand)?.RaiseCanExecuteChanged();
		}
		/// <summary>
		/// The types of the windows that the commands open.
		/// </summary>
		public OptionsWindows OptionsWindows {
			get { return (OptionsWindows)GetValue(OptionsWindowsProperty); }
			set { SetValue(OptionsWindowsProperty, value); }
		}
		/// <summary>
		/// What the scheduler prints: the interval, the resources and the reports' settings.
		/// </summary>
		public OptionsPrinting OptionsPrinting {
			get { return (OptionsPrinting)GetValue(OptionsPrintingProperty); }
			set { SetValue(OptionsPrintingProperty, value); }
		}
		/// <summary>
		/// Shows what prints: a window that lists the appointments that OptionsPrinting names,
		/// shown as a dialog or not. The template and the ribbon form are taken for the callers'
		/// sake; this preview has one form.
		/// </summary>
		internal void ShowPrintPreview(ReportTemplate template, Window owner, bool showAsDialog, bool ribbon) {
			var preview = new Window {
				Owner = owner ?? Window.GetWindow(this),
				Width = ActualWidth > 0 ? ActualWidth : 800,
				Height = ActualHeight > 0 ? ActualHeight : 600,
				Content = new ListBox { ItemsSource = OptionsPrinting.GetPrintAppointments().Select(x => string.Format("{0:g} - {1:g}  {2}", x.Start, x.End, x.Subject)).ToList() }
			};
			if(showAsDialog)
				preview.ShowDialog();
			else
				preview.Show();
		}
		#endregion
		#region Reminders triggered
		readonly System.Windows.Threading.DispatcherTimer reminderTimer;
		/// <summary>
		/// The reminders whose time has come, while reminders are allowed.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<ReminderItem> TriggeredReminders { get; } = new System.Collections.ObjectModel.ObservableCollection<ReminderItem>();
		internal void UpdateTriggeredReminders() {
			DateTime now = DateTime.Now;
			List<ReminderItem> due = AllowReminders ? AppointmentItems.SelectMany(x => x.Reminders.Where(r => x.GetAlertTime(r, AppointmentItems.PatternController) <= now)).ToList() : new List<ReminderItem>();
			foreach(ReminderItem reminder in TriggeredReminders.Except(due).ToList())
				TriggeredReminders.Remove(reminder);
			List<ReminderItem> comeDue = due.Except(TriggeredReminders).ToList();
			foreach(ReminderItem reminder in comeDue)
				TriggeredReminders.Add(reminder);
			// Reminders that come due open the reminders window, unless it is open.
			if(comeDue.Count > 0 && !WindowsBehavior.IsRemindersWindowOpen)
				WindowsBehavior.ShowRemindersWindow();
		}
		#endregion
		#region Views
		/// <summary>
		/// Whether the views take the classic look: it picks their default header formats.
		/// </summary>
		public static bool UseClassicStyle { get; set; }
		/// <summary>
		/// The views that the scheduler can show; one of them at a time is ActiveView.
		/// </summary>
		public ViewCollection Views {
			get { return (ViewCollection)GetValue(ViewsProperty); }
			set { SetValue(ViewsProperty, value); }
		}
		void OnViewsChanged(ViewCollection oldValue, ViewCollection newValue) {
			if(oldValue != null)
				oldValue.CollectionChanged -= OnViewsCollectionChanged;
			SchedulerComponentHelper.OnPropertyChanged<ViewCollection>(this, oldValue, newValue);
			if(newValue != null)
				newValue.CollectionChanged += OnViewsCollectionChanged;
			EnsureActiveView();
		}
		void OnViewsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			if(ActiveView != null && !Views.Contains(ActiveView))
				SetCurrentValue(ActiveViewProperty, null);
			EnsureActiveView();
		}
		/// <summary>
		/// With views and none of them active, the first one that says it is active, or the
		/// first of all, becomes active.
		/// </summary>
		void EnsureActiveView() {
			if(Views == null || Views.Count == 0 || ActiveView != null)
				return;
			(Views.FirstOrDefault(x => x.IsActive) ?? Views[0]).IsActive = true;
		}
		/// <summary>
		/// The view shown; a view becomes active through its IsActive, which sets this.
		/// </summary>
		public ViewBase ActiveView {
			get { return (ViewBase)GetValue(ActiveViewProperty); }
			set { SetValue(ActiveViewProperty, value); }
		}
		public static ViewBase GetActiveView(DependencyObject obj) {
			SchedulerControl scheduler = obj as SchedulerControl ?? GetScheduler(obj);
			return scheduler == null ? null : scheduler.ActiveView;
		}
		public event EventHandler<ValueChangedEventArgs<ViewBase>> ActiveViewChanged;
		/// <summary>
		/// The scheduler shows other dates: the event comes once the change is applied.
		/// </summary>
		public event EventHandler<VisibleIntervalsChangedEventArgs> VisibleIntervalsChanged;
		/// <summary>
		/// Appointments got other dates, or came or went.
		/// </summary>
		public event EventHandler AppointmentDatesChanged;
		void OnActiveViewChanged(ViewBase oldValue, ViewBase newValue) {
			ActiveViewChanged?.Invoke(this, new ValueChangedEventArgs<ViewBase>(oldValue, newValue));
			if(oldValue != null && oldValue != newValue)
				oldValue.IsActive = false;
			if(newValue != null && !newValue.IsActive)
				newValue.IsActive = true;
			SetCurrentValue(ActiveViewIndexProperty, newValue == null || Views == null ? -1 : Views.IndexOf(newValue));
			if(newValue != null) {
				UpdateActualGroupTypeAndVisibleResources();
				QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged);
			}
		}
		public int ActiveViewIndex {
			get { return (int)GetValue(ActiveViewIndexProperty); }
			set { SetValue(ActiveViewIndexProperty, value); }
		}
		void OnActiveViewIndexChanged(int newValue) {
			if(Views != null && newValue >= 0 && newValue < Views.Count)
				Views[newValue].IsActive = true;
		}
		public ViewType? ActiveViewType { get { return ActiveView == null ? (ViewType?)null : ActiveView.Type; } }
		internal void SwitchToNextView() {
			if(ActiveViewIndex < Views.Count - 1)
				ActiveViewIndex++;
		}
		internal void SwitchToPrevView() {
			if(ActiveViewIndex > 0)
				ActiveViewIndex--;
		}
		/// <summary>
		/// The intervals of the active view, set by the view when it becomes active.
		/// </summary>
		internal TimeIntervalCollection InnerVisibleIntervals { get; set; }
		public IList<DateTimeRange> VisibleIntervals { get; internal set; }
		void OnStartChanged() {
			if(StartChangedLocker.IsLocked || ActiveView == null)
				return;
			if(ActiveView.SchedulerViewBase != null)
				ActiveView.SchedulerViewBase.OnStartChanged();
			else if(ActiveView.AgendaView != null)
				ActiveView.AgendaView.OnStartChanged();
		}
		/// <summary>
		/// Moves the active view to start; when Start already holds it, the view is updated
		/// anyway.
		/// </summary>
		internal void UpdateStart(DateTime start) {
			if(Start != start)
				Start = start;
			else
				OnStartChanged();
		}
		void OnLimitIntervalChanged() {
			if(ActiveView == null)
				return;
			if(ActiveView.SchedulerViewBase != null)
				ActiveView.SchedulerViewBase.OnLimitIntervalChanged();
			else if(ActiveView.AgendaView != null)
				ActiveView.AgendaView.OnLimitIntervalChanged();
		}
		/// <summary>
		/// The selection moved by offset.
		/// </summary>
		internal DateTimeRange CreateShiftedSelectedInterval(TimeSpan offset) {
			DateTimeRange selection = SelectedInterval;
			return new DateTimeRange(selection.Start + offset, selection.End + offset);
		}
		/// <summary>
		/// A cell's "more" button shows its day in the day view, when there is one.
		/// </summary>
		internal void OnMoreButtonClick(DateTimeRange interval, ResourceItem resource) {
			DayView dayView = Views == null ? null : Views.DayView;
			if(dayView != null)
				dayView.IsActive = true;
			Start = interval.Start.Date;
			CellSelectionController.SetSelection(interval, resource);
		}
		internal void UpdateCellSelection(DateTimeRange interval) {
			CellSelectionController.SetSelection(interval);
		}
		internal CellSelectionController CellSelectionController { get; private set; }
		internal AppointmentItemSelectionController AppointmentSelectionController { get; private set; }
		internal InplaceEditorController InplaceEditorController { get; private set; }
		internal SchedulerMouseInputHandler MouseHandler { get; private set; }
		internal SchedulerWindowsBehavior WindowsBehavior { get; private set; }
		/// <summary>
		/// Where the windows' view models ask the user a question.
		/// </summary>
		internal IMessageBoxService MessageBoxService { get; set; } = new DefaultMessageBoxService();
		internal ContextMenuLocker ContextMenuLocker { get; } = new ContextMenuLocker();
		internal ActionQueue ActionQueue { get; private set; }
		/// <summary>
		/// The brushes of the cells, headers and labels.
		/// </summary>
		internal IBrushProvider ActualBrushProvider { get; } = BrushProviderBase.CreateDefault();
		/// <summary>
		/// The menus shown on a right click: on a cell, on an appointment, on the time ruler, and
		/// after a drop with the right button.
		/// </summary>
		public BarPopupBase CellContextMenu { get; set; }
		public BarPopupBase AppointmentContextMenu { get; set; }
		public BarPopupBase TimeRulerContextMenu { get; set; }
		public BarPopupBase AppointmentDragDropContextMenu { get; set; }
		/// <summary>
		/// Gives the scheduler the menu of what the mouse is on, unless the view holds it back.
		/// </summary>
		internal void CalculateContextMenu(SchedulerHitTestType hitTestType) {
			ContextMenuType type = hitTestType.HasFlag(SchedulerHitTestType.Appointment) ? ContextMenuType.AppointmentContextMenu
				: hitTestType.HasFlag(SchedulerHitTestType.Ruler) ? ContextMenuType.TimeRulerContextMenu : ContextMenuType.CellContextMenu;
			BarPopupBase menu = type == ContextMenuType.AppointmentContextMenu ? GetAppointmentContextMenu() : type == ContextMenuType.TimeRulerContextMenu ? GetTimeRulerContextMenu() : GetCellContextMenu();
			BarManager.SetDXContextMenu(schedulerRoot, ContextMenuLocker.CheckLockMenu(type) ? null : menu);
		}
		/// <summary>
		/// A menu opened from the keyboard has no mouse point: the active view places it on its
		/// selected appointment or cell (in the list views, the focused row) and allows that one's
		/// menu only; the lock is then lifted for the menus of the mouse.
		/// </summary>
		protected override void OnContextMenuOpening(ContextMenuEventArgs e) {
			if(e.CursorLeft < 0 && ActiveView != null) {
				ActiveView.SetContextMenuPlacementTarget();
				CalculateContextMenu(SelectedAppointments.Count > 0 ? SchedulerHitTestType.Appointment : SchedulerHitTestType.Cell);
				ContextMenuLocker.Unlock();
			}
			base.OnContextMenuOpening(e);
		}
		internal void ClearContextMenu() {
			BarManager.SetDXContextMenu(schedulerRoot, null);
		}
		/// <summary>
		/// The menu of a drop with the right button: move, copy or cancel.
		/// </summary>
		internal BarPopupBase GetDragContextMenu() {
			return AppointmentDragDropContextMenu ?? (AppointmentDragDropContextMenu = new BarPopupBase { Items = {
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_MoveAppointmentsOnDrop, "MoveAppointmentsOnDropCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_CopyAppointmentsOnDrop, "CopyAppointmentsOnDropCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_CancelDropAppointments, "CancelDropAppointmentsCommand") } });
		}
		/// <summary>
		/// The menu of the time ruler, which opens its window.
		/// </summary>
		BarPopupBase GetTimeRulerContextMenu() {
			return TimeRulerContextMenu ?? (TimeRulerContextMenu = new BarPopupBase { Items = { CreateCommandMenuItem(SchedulerStringId.MenuCmd_CustomizeTimeRuler, "CustomizeTimeRulerCommand") } });
		}
		/// <summary>
		/// The menu of a cell: new appointments, paste, go to today or to the cell's date, and
		/// a view to switch to.
		/// </summary>
		BarPopupBase GetCellContextMenu() {
			if(CellContextMenu != null)
				return CellContextMenu;
			CellContextMenu = new BarPopupBase { Items = {
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_NewAppointment, "ShowNewAppointmentWindowCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_NewAllDayEvent, "ShowNewAllDayAppointmentWindowCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_NewRecurringAppointment, "ShowNewRecurringAppointmentWindowCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_NewRecurringEvent, "ShowNewRecurringAllDayAppointmentWindowCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_PasteAppointment, "PasteFromClipboardCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_GotoToday, "GoToTodayCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_GotoDate, "GoToDateCommand") } };
			CellContextMenu.Items.Add(CreateCommandSubmenu(CellContextMenu, SchedulerStringId.MenuCmd_SwitchViewMenu, () => Views,
				x => x.ToString(), "SwitchViewCommand", x => x.GetType()));
			return CellContextMenu;
		}
		/// <summary>
		/// The menu of an appointment: open it or its series, restore it, its status and label,
		/// and the clipboard and delete commands.
		/// </summary>
		BarPopupBase GetAppointmentContextMenu() {
			if(AppointmentContextMenu != null)
				return AppointmentContextMenu;
			AppointmentContextMenu = new BarPopupBase { Items = {
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_OpenAppointment, "ShowAppointmentWindowCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_EditSeries, "ShowEditRecurrencePatternWindowCommand"),
				CreateCommandMenuItem(SchedulerStringId.MenuCmd_RestoreOccurrence, "RestoreOccurrenceCommand") } };
			AppointmentContextMenu.Items.Add(CreateCommandSubmenu(AppointmentContextMenu, SchedulerStringId.MenuCmd_ShowTimeAs, () => StatusItems, x => x.Caption, "ChangeStatusCommand", x => x.Id));
			AppointmentContextMenu.Items.Add(CreateCommandSubmenu(AppointmentContextMenu, SchedulerStringId.MenuCmd_LabelAs, () => LabelItems, x => x.Caption, "ChangeLabelCommand", x => x.Id));
			AppointmentContextMenu.Items.Add(CreateCommandMenuItem(SchedulerStringId.MenuCmd_CutAppointment, "CutToClipboardCommand"));
			AppointmentContextMenu.Items.Add(CreateCommandMenuItem(SchedulerStringId.MenuCmd_CopyAppointment, "CopyToClipboardCommand"));
			AppointmentContextMenu.Items.Add(CreateCommandMenuItem(SchedulerStringId.MenuCmd_DeleteAppointment, "DeleteAppointmentsCommand"));
			return AppointmentContextMenu;
		}
		/// <summary>
		/// An item that runs the command of Commands named by command.
		/// </summary>
		MenuItem CreateCommandMenuItem(SchedulerStringId caption, string command) {
			return CreateCommandMenuItem(SchedulerLocalizer.GetString(caption), command);
		}
		MenuItem CreateCommandMenuItem(string header, string command) {
			MenuItem result = new MenuItem { Header = header };
			result.SetBinding(MenuItem.CommandProperty, new System.Windows.Data.Binding("Commands." + command) { Source = this });
			return result;
		}
		/// <summary>
		/// An item whose submenu has an item for each of items, made anew each time menu opens:
		/// each runs the command of Commands named by command with its parameter.
		/// </summary>
		MenuItem CreateCommandSubmenu<T>(BarPopupBase menu, SchedulerStringId caption, Func<IEnumerable<T>> items, Func<T, string> header, string command, Func<T, object> parameter) {
			MenuItem result = new MenuItem { Header = SchedulerLocalizer.GetString(caption) };
			menu.Opened += (sender, e) => {
				result.Items.Clear();
				foreach(T item in items()) {
					MenuItem subItem = CreateCommandMenuItem(header(item), command);
					subItem.CommandParameter = parameter(item);
					result.Items.Add(subItem);
				}
			};
			return result;
		}
		/// <summary>
		/// A new appointment, not yet in AppointmentItems, with the values of appointment.
		/// </summary>
		internal AppointmentItem CopyAppointment(AppointmentItem appointment) {
			AppointmentItem result = CreateAppointmentItem();
			AppointmentItem.CopyProperties(appointment, result, appointment.Start, appointment.End);
			result.CopyReminders(appointment);
			return result;
		}
		/// <summary>
		/// The element that the views' parts and menus are found under.
		/// </summary>
		internal FrameworkElement schedulerRoot;
		public DXObservableCollection<AppointmentItem> SelectedAppointments { get { return AppointmentSelectionController.SelectedAppointments; } }
		internal void ClearSelection() {
			AppointmentSelectionController.ClearSelection();
		}
		/// <summary>
		/// A click on a selected appointment edits its subject in place.
		/// </summary>
		internal void ShowInplaceEditor(AppointmentItem appointment) {
			InplaceEditorController.ShowOnExistingAppointment(appointment);
		}
		/// <summary>
		/// A character typed over the selected cells starts a new appointment with it: in the
		/// editor of the first selected cell when the cell holds one (month and all-day cells),
		/// else in the editor of a new appointment over the selection.
		/// </summary>
		protected override void OnTextInput(TextCompositionEventArgs e) {
			base.OnTextInput(e);
			if(e.Handled || string.IsNullOrEmpty(e.Text) || char.IsControl(e.Text[0]) || ActiveView == null || ActiveView.SchedulerViewBase == null
				|| SelectedInterval.IsEmpty || SelectedAppointments.Count > 0 || InplaceEditorController.InplaceEditorViewModel != null)
				return;
			Visual.CellControl cell = LayoutTreeHelper.GetVisualChildren(this).OfType<Visual.CellControl>().FirstOrDefault(x => x.IsSelected);
			if(cell != null && cell.ViewModel != null && cell.ViewModel.CanShowCellInplaceEditor)
				InplaceEditorController.ShowOnCell(cell.ViewModel);
			else
				InplaceEditorController.ShowOnNewAppointment();
			if(InplaceEditorController.InplaceEditorViewModel != null)
				InplaceEditorController.InplaceEditorViewModel.Subject = e.Text;
			e.Handled = true;
		}
		/// <summary>
		/// Changes to the active view's layout are applied at once, or gathered while a batch
		/// holds the locker and applied when it ends.
		/// </summary>
		internal void QueueOrRunApplyChanges(SchedulerChangeActions actions) {
			ActionQueue.QueueOrRun(actions);
		}
		internal void ApplyChangesCore(SchedulerChangeActions actions) {
			ViewBase view = ActiveView;
			if(view == null || view.Scheduler == null || InnerVisibleIntervals == null)
				return;
			ActionQueue.Batch(() => {
				if(actions.Contains(SchedulerChangeActions.RecreateVisualData) || view.VisualData == null)
					view.RecreateVisualData();
				ViewVisualData visualData = view.VisualData as ViewVisualData;
				if(visualData != null)
					visualData.CreateCells(actions);
				if(actions.Contains(SchedulerChangeActions.LayoutAppointmentsChanged))
					view.UpdateLayoutAppointments(actions);
				if(visualData != null) {
					visualData.UpdateCellSelection(actions);
					visualData.UpdateButtons(actions);
				}
			});
			if(actions.Contains(SchedulerChangeActions.RaiseVisibleIntervalsChanged))
				VisibleIntervalsChanged?.Invoke(this, new VisibleIntervalsChangedEventArgs(DaysHelper.CreateDays(InnerVisibleIntervals)));
			if(actions.Contains(SchedulerChangeActions.RaiseAppointmentDatesChanged))
				AppointmentDatesChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion
		#region Drag and drop
		/// <summary>
		/// Set while a drop changes the appointments.
		/// </summary>
		internal bool IsDataManipulationAllowed { get; set; }
		internal bool IsMouseCapturing { get { return IsMouseCaptured; } }
		internal DragDropEffects DoDragDrop(IDataObject data, DragDropEffects allowedEffects) {
			return DragDrop.DoDragDrop(this, data, allowedEffects);
		}
		/// <summary>
		/// Whether appointments are dragged the plain way, without the drag events.
		/// </summary>
		public bool UseLegacyDragDrop { get; set; }
		public event EventHandler<StartAppointmentDragEventArgs> StartAppointmentDrag;
		public event EventHandler<StartAppointmentDragFromOutsideEventArgs> StartAppointmentDragFromOutside;
		public event EventHandler<DragAppointmentOverEventArgs> DragAppointmentOver;
		public event EventHandler<DropAppointmentEventArgs> DropAppointment;
		public event EventHandler<QueryContinueAppointmentDragEventArgs> QueryContinueAppointmentDrag;
		public event EventHandler<GiveAppointmentDragFeedbackEventArgs> GiveAppointmentDragFeedback;
		public event EventHandler<CompleteAppointmentDragDropEventArgs> CompleteAppointmentDragDrop;
		public event EventHandler<AppointmentItemDragDropEventArgs> AppointmentDrag;
		public event EventHandler<AppointmentItemDragDropEventArgs> AppointmentDrop;
		public event EventHandler<AppointmentItemResizeEventArgs> AppointmentResize;
		internal void RaiseStartAppointmentDrag(StartAppointmentDragEventArgs e) {
			StartAppointmentDrag?.Invoke(this, e);
		}
		internal void RaiseStartAppointmentDragFromOutside(StartAppointmentDragFromOutsideEventArgs e) {
			StartAppointmentDragFromOutside?.Invoke(this, e);
		}
		internal void RaiseDragAppointmentOver(DragAppointmentOverEventArgs e) {
			DragAppointmentOver?.Invoke(this, e);
		}
		internal void RaiseDropAppointment(DropAppointmentEventArgs e) {
			DropAppointment?.Invoke(this, e);
		}
		internal void RaiseQueryContinueAppointmentDrag(QueryContinueAppointmentDragEventArgs e) {
			QueryContinueAppointmentDrag?.Invoke(this, e);
		}
		internal void RaiseGiveAppointmentDragFeedback(GiveAppointmentDragFeedbackEventArgs e) {
			GiveAppointmentDragFeedback?.Invoke(this, e);
		}
		internal void RaiseCompleteAppointmentDragDrop(CompleteAppointmentDragDropEventArgs e) {
			CompleteAppointmentDragDrop?.Invoke(this, e);
		}
		internal void RaiseAppointmentDrag(AppointmentItemDragDropEventArgs e) {
			AppointmentDrag?.Invoke(this, e);
		}
		internal void RaiseAppointmentDrop(AppointmentItemDragDropEventArgs e) {
			AppointmentDrop?.Invoke(this, e);
		}
		internal void RaiseAppointmentResize(AppointmentItemResizeEventArgs e) {
			AppointmentResize?.Invoke(this, e);
		}
		#endregion
		#region ISchedulerComponentOwner
		void ISchedulerComponentOwner.AddLogicalChild(DependencyObject child) {
			AddLogicalChild(child);
		}
		void ISchedulerComponentOwner.RemoveLogicalChild(DependencyObject child) {
			RemoveLogicalChild(child);
		}
		#endregion
		#region Dates, work time and selection
		/// <summary>
		/// The first date that the active view shows.
		/// </summary>
		public DateTime Start {
			get { return (DateTime)GetValue(StartProperty); }
			set { SetValue(StartProperty, value); }
		}
		/// <summary>
		/// Held while a view sets Start itself, so that the change is not handled again.
		/// </summary>
		internal Locker StartChangedLocker { get; } = new Locker();
		/// <summary>
		/// The dates that the views may show and that appointments may take; all dates unless set.
		/// </summary>
		public DateTimeRange LimitInterval {
			get { return (DateTimeRange)GetValue(LimitIntervalProperty); }
			set { SetValue(LimitIntervalProperty, value); }
		}
		internal bool IsCustomLimitInterval { get { return !Equals(LimitInterval, DefaultLimitInterval); } }
		/// <summary>
		/// Whether the interval lies within LimitInterval.
		/// </summary>
		internal bool CheckValidRange(DateTimeRange interval) {
			DateTimeRange limit = LimitInterval;
			return interval.Start >= limit.Start && interval.End <= limit.End;
		}
		public DayOfWeek FirstDayOfWeek {
			get { return (DayOfWeek)GetValue(FirstDayOfWeekProperty); }
			set { SetValue(FirstDayOfWeekProperty, value); }
		}
		public WeekDays WorkDays {
			get { return (WeekDays)GetValue(WorkDaysProperty); }
			set { SetValue(WorkDaysProperty, value); }
		}
		public event EventHandler WorkDaysChanged;
		/// <summary>
		/// The hours of a work day; CustomWorkTime may give other hours for a day and resource.
		/// </summary>
		public TimeSpanRange WorkTime {
			get { return (TimeSpanRange)GetValue(WorkTimeProperty); }
			set { SetValue(WorkTimeProperty, value); }
		}
		public event EventHandler WorkTimeChanged;
		public event EventHandler<CustomWorkTimeEventArgs> CustomWorkTime;
		internal bool IsCustomWorkTime { get { return CustomWorkTime != null; } }
		internal void RaiseCustomWorkTime(CustomWorkTimeEventArgs e) {
			CustomWorkTime?.Invoke(this, e);
		}
		public SchedulerGroupType GroupType {
			get { return (SchedulerGroupType)GetValue(GroupTypeProperty); }
			set { SetValue(GroupTypeProperty, value); }
		}
		/// <summary>
		/// The grouping that the views use: GroupType while there are resources to group by.
		/// </summary>
		public SchedulerGroupType ActualGroupType {
			get { return (SchedulerGroupType)GetValue(ActualGroupTypeProperty); }
			private set { SetValue(ActualGroupTypePropertyKey, value); }
		}
		internal void UpdateActualGroupTypeAndVisibleResources() {
			ActualGroupType = ResourceItems.VisibleResources.Count > 0 ? GroupType : SchedulerGroupType.None;
		}
		/// <summary>
		/// GroupType or the visible resources changed: the active view takes the resources and
		/// lays out anew, on new visual data when the grouping itself changed.
		/// </summary>
		void OnGroupingChanged() {
			SchedulerGroupType oldGroupType = ActualGroupType;
			UpdateActualGroupTypeAndVisibleResources();
			if(ActiveView == null)
				return;
			ActiveView.Update(UpdateActions.UpdateIntervals | UpdateActions.UpdateResources);
			QueueOrRunApplyChanges(oldGroupType != ActualGroupType ? SchedulerChangeActions.ActiveViewChanged : SchedulerChangeActions.StorageResourcesChanged);
		}
		public DateTimeRange SelectedInterval {
			get { return (DateTimeRange)GetValue(SelectedIntervalProperty); }
			set { SetValue(SelectedIntervalProperty, value); }
		}
		public ResourceItem SelectedResource {
			get { return (ResourceItem)GetValue(SelectedResourceProperty); }
			set { SetValue(SelectedResourceProperty, value); }
		}
		/// <summary>
		/// The source object of SelectedResource.
		/// </summary>
		public object SelectedResourceSource {
			get { return GetValue(SelectedResourceSourceProperty); }
			set { SetValue(SelectedResourceSourceProperty, value); }
		}
		public ResourceItem GetResourceItemBySourceObject(object sourceObject) {
			return ResourceItems.GetBySourceObject(sourceObject);
		}
		public AppointmentItem GetAppointmentItemById(object id) {
			return AppointmentItems.FirstOrDefault(x => Equals(x.Id, id));
		}
		/// <summary>
		/// The occurrence of a pattern's series at the index, or the exception that replaces it.
		/// </summary>
		/// <summary>
		/// The appointments that meet the interval; with expandPatterns, the occurrences of the
		/// series in place of their patterns.
		/// </summary>
		public IEnumerable<AppointmentItem> GetAppointments(DateTimeRange interval, bool expandPatterns) {
			return AppointmentItems.TreeController.GetAppointments(interval, expandPatterns, true);
		}
		internal AppointmentItem GetOccurrenceOrException(AppointmentItem pattern, int index) {
			return AppointmentItems.PatternController.GetAppointment(pattern.RecurrenceInfoId, index);
		}
		internal IEnumerable<AppointmentItem> GetOccurrencesAndExceptions(AppointmentItem pattern, DateTimeRange interval) {
			return AppointmentItems.PatternController.GetAppointments(pattern.RecurrenceInfoId, interval) ?? Enumerable.Empty<AppointmentItem>();
		}
		/// <summary>
		/// Whether the views show the appointment: one of no resource, any while the scheduler has
		/// no resources, else one of a visible resource, grouped or not, so that a hidden
		/// resource's appointments leave the views.
		/// </summary>
		internal bool CheckValidAppointmentVisibleResources(AppointmentItem appointment) {
			if(ResourceItems.Count == 0 || appointment.HasEmptyResource())
				return true;
			return appointment.HasAtLeastOneResource(ResourceItems.VisibleResources.Select(x => x.Id), true);
		}
		/// <summary>
		/// The time zone that the scheduler shows times in.
		/// </summary>
		internal TimeZoneInfo ActualTimeZone { get { return TimeZoneEngine.OperationTimeZone; } }
		public AppointmentItem GetAppointmentItemBySourceObject(object sourceObject) {
			return AppointmentItems.GetBySourceObject(sourceObject);
		}
		#endregion
		#region Operations allowed
		public bool AllowAppointmentCreate {
			get { return (bool)GetValue(AllowAppointmentCreateProperty); }
			set { SetValue(AllowAppointmentCreateProperty, value); }
		}
		public bool AllowAppointmentEdit {
			get { return (bool)GetValue(AllowAppointmentEditProperty); }
			set { SetValue(AllowAppointmentEditProperty, value); }
		}
		public bool AllowAppointmentDelete {
			get { return (bool)GetValue(AllowAppointmentDeleteProperty); }
			set { SetValue(AllowAppointmentDeleteProperty, value); }
		}
		public bool AllowAppointmentCopy {
			get { return (bool)GetValue(AllowAppointmentCopyProperty); }
			set { SetValue(AllowAppointmentCopyProperty, value); }
		}
		public bool AllowAppointmentDrag {
			get { return (bool)GetValue(AllowAppointmentDragProperty); }
			set { SetValue(AllowAppointmentDragProperty, value); }
		}
		public bool AllowAppointmentDragBetweenResources {
			get { return (bool)GetValue(AllowAppointmentDragBetweenResourcesProperty); }
			set { SetValue(AllowAppointmentDragBetweenResourcesProperty, value); }
		}
		public bool AllowAppointmentResize {
			get { return (bool)GetValue(AllowAppointmentResizeProperty); }
			set { SetValue(AllowAppointmentResizeProperty, value); }
		}
		/// <summary>
		/// Whether appointments may overlap others of a resource.
		/// </summary>
		public bool AllowAppointmentConflicts {
			get { return (bool)GetValue(AllowAppointmentConflictsProperty); }
			set { SetValue(AllowAppointmentConflictsProperty, value); }
		}
		public bool AllowInplaceEditor {
			get { return (bool)GetValue(AllowInplaceEditorProperty); }
			set { SetValue(AllowInplaceEditorProperty, value); }
		}
		public bool AllowCellMultiSelect {
			get { return (bool)GetValue(AllowCellMultiSelectProperty); }
			set { SetValue(AllowCellMultiSelectProperty, value); }
		}
		public bool AllowReminders {
			get { return (bool)GetValue(AllowRemindersProperty); }
			set { SetValue(AllowRemindersProperty, value); }
		}
		/// <summary>
		/// Whether an appointment meets only those of its own resources.
		/// </summary>
		public bool ShowOnlyResourceAppointments {
			get { return (bool)GetValue(ShowOnlyResourceAppointmentsProperty); }
			set { SetValue(ShowOnlyResourceAppointmentsProperty, value); }
		}
		public bool KeepResourceDistanceOnAppointmentDrag {
			get { return (bool)GetValue(KeepResourceDistanceOnAppointmentDragProperty); }
			set { SetValue(KeepResourceDistanceOnAppointmentDragProperty, value); }
		}
		public AppointmentDragResizeMode AppointmentDragMode {
			get { return (AppointmentDragResizeMode)GetValue(AppointmentDragModeProperty); }
			set { SetValue(AppointmentDragModeProperty, value); }
		}
		public AppointmentDragResizeMode AppointmentResizeMode {
			get { return (AppointmentDragResizeMode)GetValue(AppointmentResizeModeProperty); }
			set { SetValue(AppointmentResizeModeProperty, value); }
		}
		/// <summary>
		/// Each Custom event, when handled, gets the last word on its operation.
		/// </summary>
		public event EventHandler<NewAppointmentItemOperationEventArgs> CustomAllowAppointmentCreate;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowAppointmentEdit;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowAppointmentDelete;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowAppointmentCopy;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowAppointmentDrag;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowAppointmentDragBetweenResources;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowAppointmentResize;
		public event EventHandler<AppointmentItemOperationEventArgs> CustomAllowInplaceEditor;
		public event EventHandler<AppointmentItemConflictEventArgs> CustomAllowAppointmentConflicts;
		internal bool HasCustomAllowAppointmentCreateEvent { get { return CustomAllowAppointmentCreate != null; } }
		internal bool HasCustomAllowAppointmentEditEvent { get { return CustomAllowAppointmentEdit != null; } }
		internal bool HasCustomAllowAppointmentDeleteEvent { get { return CustomAllowAppointmentDelete != null; } }
		internal bool HasCustomAllowAppointmentCopyEvent { get { return CustomAllowAppointmentCopy != null; } }
		internal bool HasCustomAllowAppointmentDragEvent { get { return CustomAllowAppointmentDrag != null; } }
		internal bool HasCustomAllowAppointmentDragBetweenResourcesEvent { get { return CustomAllowAppointmentDragBetweenResources != null; } }
		internal bool HasCustomAllowAppointmentResizeEvent { get { return CustomAllowAppointmentResize != null; } }
		internal bool HasCustomAllowInplaceEditorEvent { get { return CustomAllowInplaceEditor != null; } }
		internal bool HasCustomAllowAppointmentConflictsEvent { get { return CustomAllowAppointmentConflicts != null; } }
		internal void RaiseCustomAllowAppointmentCreate(NewAppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentCreate?.Invoke(this, e);
		}
		internal void RaiseCustomAllowAppointmentEdit(AppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentEdit?.Invoke(this, e);
		}
		internal void RaiseCustomAllowAppointmentDelete(AppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentDelete?.Invoke(this, e);
		}
		internal void RaiseCustomAllowAppointmentCopy(AppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentCopy?.Invoke(this, e);
		}
		internal void RaiseCustomAllowAppointmentDrag(AppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentDrag?.Invoke(this, e);
		}
		internal void RaiseCustomAllowAppointmentDragBetweenResources(AppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentDragBetweenResources?.Invoke(this, e);
		}
		internal void RaiseCustomAllowAppointmentResize(AppointmentItemOperationEventArgs e) {
			CustomAllowAppointmentResize?.Invoke(this, e);
		}
		internal void RaiseCustomAllowInplaceEditor(AppointmentItemOperationEventArgs e) {
			CustomAllowInplaceEditor?.Invoke(this, e);
		}
		internal void RaiseAppointmentItemConflictsEvent(AppointmentItemConflictEventArgs e) {
			CustomAllowAppointmentConflicts?.Invoke(this, e);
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
		/// A dismissed reminder leaves its appointment; that of a series waits for the next
		/// occurrence still to come, and leaves with the last.
		/// </summary>
		internal void DismissReminder(ReminderItem reminder) {
			DateTime next = reminder.Appointment.Type == AppointmentType.Pattern ? reminder.Appointment.GetOccurrenceAlertTime(reminder, AppointmentItems.PatternController, DateTime.Now + reminder.TimeBeforeStart) : DateTime.MaxValue;
			if(next != DateTime.MaxValue)
				reminder.AlertTime = next;
			else
				reminder.Appointment.Reminders.Remove(reminder);
			TriggeredReminders.Remove(reminder);
		}
		/// <summary>
		/// A snoozed reminder alerts again remindAfter from now.
		/// </summary>
		internal void SnoozeReminder(ReminderItem reminder, TimeSpan remindAfter) {
			reminder.AlertTime = DateTime.Now + remindAfter;
			TriggeredReminders.Remove(reminder);
		}
		#endregion
		public event DependencyPropertyChangedEventHandler DependencyPropertyChanged;
		/// <summary>
		/// Keys go to the mouse handler: Escape cancels a drag or a resize. Then a key of
		/// KeyActions, with its modifiers, runs its action, unless the in-place editor is open.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			MouseHandler.OnKeyDown(e);
			Action action;
			if(!e.Handled && InplaceEditorController.InplaceEditorViewModel == null && KeyActions.TryGetValue(new KeyGestureHash(e.Key, Keyboard.Modifiers), out action)) {
				action();
				e.Handled = true;
			}
		}
		Dictionary<KeyGestureHash, Action> keyActions;
		/// <summary>
		/// The keys that the scheduler acts on: the arrows, Home, End, PageUp and PageDown move the
		/// cell selection, with Shift they extend it; Delete deletes the selected appointments,
		/// Ctrl+C and Ctrl+X copy and cut them to the clipboard, Ctrl+V pastes the clipboard's.
		/// </summary>
		internal Dictionary<KeyGestureHash, Action> KeyActions { get { return keyActions ?? (keyActions = CreateKeyActions()); } }
		Dictionary<KeyGestureHash, Action> CreateKeyActions() {
			var result = new Dictionary<KeyGestureHash, Action> {
				{ new KeyGestureHash(Key.Delete), () => ExecuteCommand(Commands.DeleteAppointmentsCommand) },
				{ new KeyGestureHash(Key.C, ModifierKeys.Control), () => ExecuteCommand(Commands.CopyToClipboardCommand) },
				{ new KeyGestureHash(Key.X, ModifierKeys.Control), () => ExecuteCommand(Commands.CutToClipboardCommand) },
				{ new KeyGestureHash(Key.V, ModifierKeys.Control), () => ExecuteCommand(Commands.PasteFromClipboardCommand) }
			};
			var moves = new Dictionary<Key, SelectionAction> {
				{ Key.Left, SelectionAction.Left }, { Key.Right, SelectionAction.Right }, { Key.Up, SelectionAction.Up }, { Key.Down, SelectionAction.Down },
				{ Key.Home, SelectionAction.Home }, { Key.End, SelectionAction.End }, { Key.PageUp, SelectionAction.PageUp }, { Key.PageDown, SelectionAction.PageDown }
			};
			foreach(KeyValuePair<Key, SelectionAction> move in moves) {
				result.Add(new KeyGestureHash(move.Key), () => MoveSelection(move.Value, false));
				result.Add(new KeyGestureHash(move.Key, ModifierKeys.Shift), () => MoveSelection(move.Value, true));
			}
			return result;
		}
		static void ExecuteCommand(ICommand command) {
			if(command != null && command.CanExecute(null))
				command.Execute(null);
		}
		void MoveSelection(SelectionAction action, bool continueSelection) {
			if(ActiveView != null && ActiveView.SchedulerViewBase != null)
				ActiveView.SchedulerViewBase.MoveSelection(action, continueSelection);
		}
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			DependencyPropertyChanged?.Invoke(this, e);
		}
	}
}
