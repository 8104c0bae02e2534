/*
 * Defines the items that a WPF scheduler's storage holds: appointment labels, appointment
 * statuses, resources, reminders and triggered reminders. Label, status and resource items derive
 * from SourceObjectContainer, whose Bind(source, mappings) releases any earlier binding and then
 * calls the subclass's Bind. That Bind creates one data binder for the item's own properties and
 * one for its custom fields, and wires only the mappings that are set. Label and resource colours
 * record whether they were set from outside, so internally supplied colours and brush schemas only
 * fill gaps. A reminder forwards Dismiss and Snooze to the SchedulerControl it was attached to
 * through Init. A TriggeredReminder turns the distance from the current minute to the appointment
 * start into rounded display text.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// A named, coloured label for appointments; it tracks whether its colour came from outside or
	/// from internal defaults.
	/// </summary>
	public class AppointmentLabelItem : SourceObjectContainer {
		/// <summary>
		/// The shared default is built through the Color setter, so its IsColorSet is true and
		/// SetColorInternally leaves it unchanged.
		/// </summary>
		static readonly AppointmentLabelItem _default = new AppointmentLabelItem() { Color = Colors.White };
		internal static AppointmentLabelItem Default { get { return _default; } }
		IDataBinder<AppointmentLabelItem> binder;
		IDataBinder<ExpandoDictionaryObject> customFieldsBinder;
		string caption;
		Color color;
		internal AppointmentLabelMappings Mappings { get { return (AppointmentLabelMappings)base.Mappings; } }
		/// <summary>
		/// Disposes both binders and clears the custom fields, so no values from the previous
		/// source object remain; the null checks make a second call do nothing.
		/// </summary>
		protected override void UnBind() {
			if (customFieldsBinder != null) {
				((IDisposable)customFieldsBinder).Dispose();
				customFieldsBinder = null;
			}
			if (binder != null) {
				((IDisposable)binder).Dispose();
				binder = null;
			}
			CustomFields.Clear();
		}
		/// <summary>
		/// The binders must exist before any mapping is wired. Each property is bound only when its
		/// mapping is set, while custom fields are always bound. The Color setter lambda goes
		/// through SetColor, so a colour written by the binder counts as set from outside.
		/// </summary>
		protected override void Bind() {
			binder = DataBinder.New(this, SourceObject, false);
			customFieldsBinder = DataBinder.New(CustomFields, SourceObject, false);
			if (Mappings.Id != null) MappingsHelper.BindObject(this, binder, "Id", x => x.Mappings.Id, x => x.Id, (x, v) => x.Id = v);
			if (Mappings.Caption != null) MappingsHelper.BindString(this, binder, "Caption", x => x.Mappings.Caption, x => x.Caption, (x, v) => x.Caption = v);
			if (Mappings.Color != null) MappingsHelper.BindColor(this, binder, "Color", Mappings.ColorSavingType, x => x.Mappings.Color, x => x.Color, (x, v) => x.Color = v);
			MappingsHelper.BindCustomFields(this, customFieldsBinder, Mappings);
		}
		/// <summary>
		/// Passing true makes the base create CustomFields, which UnBind clears and
		/// BindCustomFields fills.
		/// </summary>
		public AppointmentLabelItem() : base(true) { }
		public string Caption {
			get { return caption; }
			set {
				SetProperty(ref caption, value, "Caption");
			}
		}
		public Color Color {
			get { return color; }
			set { SetColor(value); }
		}
		internal bool IsColorSet { get; private set; }
		internal bool IsColorSetInternally { get; private set; }
		/// <summary>
		/// An outside colour wins over any internal one: it sets IsColorSet, which blocks later
		/// SetColorInternally calls, and clears the internal flag.
		/// </summary>
		void SetColor(Color value) {
			IsColorSet = true;
			IsColorSetInternally = false;
			SetProperty(ref color, value, "Color");
		}
		/// <summary>
		/// Applies a fallback colour only while no colour has come from outside; IsColorSet is left
		/// false, so later internal calls can still replace it.
		/// </summary>
		internal void SetColorInternally(Color value) {
			if (IsColorSet)
				return;
			IsColorSetInternally = true;
			SetProperty(ref color, value, "Color");
		}
	}
	/// <summary>
	/// A named appointment status drawn with a brush; Type tells the predefined statuses apart from
	/// custom ones.
	/// </summary>
	public class AppointmentStatusItem : SourceObjectContainer {
		static readonly AppointmentStatusItem _default = new AppointmentStatusItem() { Brush = Brushes.White };
		internal static AppointmentStatusItem Default { get { return _default; } }
		IDataBinder<AppointmentStatusItem> binder;
		IDataBinder<ExpandoDictionaryObject> customFieldsBinder;
		string caption;
		Brush brush;
		internal AppointmentStatusMappings Mappings { get { return (AppointmentStatusMappings)base.Mappings; } }
		protected override void UnBind() {
			if (customFieldsBinder != null) {
				((IDisposable)customFieldsBinder).Dispose();
				customFieldsBinder = null;
			}
			if (binder != null) {
				((IDisposable)binder).Dispose();
				binder = null;
			}
			CustomFields.Clear();
		}
		protected override void Bind() {
			binder = DataBinder.New(this, SourceObject, false);
			customFieldsBinder = DataBinder.New(CustomFields, SourceObject, false);
			if (Mappings.Id != null) MappingsHelper.BindObject(this, binder, "Id", x => x.Mappings.Id, x => x.Id, (x, v) => x.Id = v);
			if (Mappings.Caption != null) MappingsHelper.BindString(this, binder, "Caption", x => x.Mappings.Caption, x => x.Caption, (x, v) => x.Caption = v);
			if (Mappings.Brush != null) MappingsHelper.BindBrush(this, binder, "Brush", Mappings.BrushSavingType, x => x.Mappings.Brush, x => x.Brush, (x, v) => x.Brush = v);
			MappingsHelper.BindCustomFields(this, customFieldsBinder, Mappings);
		}
		/// <summary>
		/// User-created statuses are Custom; the predefined subclasses overwrite Type in their own
		/// constructors, which run after this one.
		/// </summary>
		public AppointmentStatusItem() : base(true) {
			Type = AppointmentStatusType.Custom;
		}
		/// <summary>
		/// The protected setter means only subclasses can assign a non-Custom type.
		/// </summary>
		public AppointmentStatusType Type { get; protected set; }
		public string Caption {
			get { return caption; }
			set {
				SetProperty(ref caption, value, "Caption");
			}
		}
		public Brush Brush {
			get { return brush; }
			set {
				SetProperty(ref brush, value, "Brush");
			}
		}
	}
	/// <summary>
	/// Each predefined status has a fixed Id (0 to 4 across the five subclasses), a localized
	/// caption and a Type matching its class.
	/// </summary>
	public class BusyAppointmentStatusItem : AppointmentStatusItem {
		public BusyAppointmentStatusItem() {
			this.Id = 2;
			this.Type = AppointmentStatusType.Busy;
			this.Caption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Busy);
			this.Brush = BrushesCache.GetBrush(Color.FromArgb(255, 74, 135, 226));
		}
	}
	public class FreeAppointmentStatusItem : AppointmentStatusItem {
		public FreeAppointmentStatusItem() {
			this.Id = 0;
			this.Type = AppointmentStatusType.Free;
			this.Caption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Free);
			this.Brush = Brushes.White;
		}
	}
	public class OutOfOfficeAppointmentStatusItem : AppointmentStatusItem {
		public OutOfOfficeAppointmentStatusItem() {
			this.Id = 3;
			this.Type = AppointmentStatusType.OutOfOffice;
			this.Caption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_OutOfOffice);
			this.Brush = BrushesCache.GetBrush(Color.FromArgb(255, 217, 83, 83));
		}
	}
	/// <summary>
	/// Tentative uses striped fill in the same colour that BusyAppointmentStatusItem uses,
	/// alternating with white.
	/// </summary>
	public class TentativeAppointmentStatusItem : AppointmentStatusItem {
		static Brush brush;
		static Brush CreateBrush() {
			Color busyColor = Color.FromArgb(255, 74, 135, 226);
			LinearGradientBrush result = new LinearGradientBrush();
			// With absolute mapping from (0,0) to (4,4) and Repeat spread, the gradient axis runs
			// diagonally over 4 by 4 units and then repeats, so the stripes keep the same size
			// whatever the element's size.
			result.MappingMode = BrushMappingMode.Absolute;
			result.StartPoint = new Point();
			result.EndPoint = new Point(4, 4);
			result.SpreadMethod = GradientSpreadMethod.Repeat;
			// Two stops at 0.5 create a hard edge: the first half of each period is solid colour
			// and the second half solid white, with no blending.
			result.GradientStops.Add(new GradientStop(busyColor, 0.0));
			result.GradientStops.Add(new GradientStop(busyColor, 0.5));
			result.GradientStops.Add(new GradientStop(Colors.White, 0.5));
			result.GradientStops.Add(new GradientStop(Colors.White, 1.0));
			// Freezing makes the brush unmodifiable, so the single cached instance can be shared
			// by every tentative item.
			result.Freeze();
			return result;
		}
		/// <summary>
		/// Creates the brush on first use and reuses the cached one afterwards.
		/// </summary>
		static Brush GetBrush() {
			return brush ?? (brush = CreateBrush());
		}
		public TentativeAppointmentStatusItem() {
			this.Id = 1;
			this.Type = AppointmentStatusType.Tentative;
			this.Caption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Tentative);
			this.Brush = GetBrush();
		}
	}
	public class WorkingElsewhereAppointmentStatusItem : AppointmentStatusItem {
		static Brush brush;
		/// <summary>
		/// Builds a tiled pattern: an 80 by 80 white square with two coloured 20 by 20 squares on
		/// its diagonal, at (0,0) and (40,40).
		/// </summary>
		static Brush CreateBrush() {
			Color workingElsewhereColor = Color.FromArgb(255, 147, 123, 209);
			RectangleGeometry firstRect = new RectangleGeometry(new Rect(0.0, 0.0, 80.0, 80.0));
			RectangleGeometry secondRect = new RectangleGeometry(new Rect(0.0, 0.0, 20.0, 20.0));
			RectangleGeometry thirdRect = new RectangleGeometry(new Rect(40.0, 40.0, 20.0, 20.0));
			GeometryGroup mainGeometryGroup = new GeometryGroup();
			mainGeometryGroup.FillRule = FillRule.Nonzero;
			mainGeometryGroup.Children.Add(firstRect);
			GeometryGroup groupGometry = new GeometryGroup();
			groupGometry.FillRule = FillRule.Nonzero;
			groupGometry.Children.Add(secondRect);
			groupGometry.Children.Add(thirdRect);
			GeometryDrawing geometryDrawing1 = new GeometryDrawing();
			geometryDrawing1.Brush = Brushes.White;
			geometryDrawing1.Geometry = mainGeometryGroup;
			GeometryDrawing geometryDrawing2 = new GeometryDrawing();
			geometryDrawing2.Brush = BrushesCache.GetBrush(workingElsewhereColor);
			geometryDrawing2.Geometry = groupGometry;
			DrawingGroup drawingGroup = new DrawingGroup();
			drawingGroup.Children.Add(geometryDrawing1);
			drawingGroup.Children.Add(geometryDrawing2);
			DrawingBrush result = new DrawingBrush();
			// The drawing's 80-unit extent is scaled into a 4 by 4 absolute tile. Each coloured
			// square therefore becomes about 1 unit wide, and the tile repeats across the whole
			// fill.
			result.Viewport = new Rect(0, 0, 4, 4);
			result.ViewportUnits = BrushMappingMode.Absolute;
			result.TileMode = TileMode.Tile;
			result.Drawing = drawingGroup;
			result.Freeze();
			return result;
		}
		static Brush GetBrush() {
			return brush ?? (brush = CreateBrush());
		}
		public WorkingElsewhereAppointmentStatusItem() {
			this.Id = 4;
			this.Type = AppointmentStatusType.WorkingElsewhere;
			this.Caption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_WorkingElsewhere);
			this.Brush = GetBrush();
		}
	}
	/// <summary>
	/// Gives access to one shared placeholder resource, used where an item has no resource.
	/// </summary>
	public static class ResourceItemEmpty {
		class ResourceItemEmptyImpl : ResourceItem {
			/// <summary>
			/// base(false) skips creating CustomFields, so the placeholder's CustomFields stays
			/// null.
			/// </summary>
			public ResourceItemEmptyImpl()
				: base(false) {
				this.index = -1;
				this.Id = EmptyResourceId.Id;
				this.Caption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_EmptyResource);
				this.Color = Colors.White;
				// The handler is attached only after the initial values are assigned, so those
				// assignments do not throw. Any later change that raises PropertyChanged throws.
				this.PropertyChanged += OnPropertyChanged;
			}
			void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
				throw new System.InvalidOperationException("Cannot change properties of EmptyResourceItem");
			}
		}
		static ResourceItem empty;
		public static EmptyResourceId Id { get { return EmptyResourceId.Id; } }
		/// <summary>
		/// The placeholder is created on first access and the same instance is returned afterwards.
		/// </summary>
		public static ResourceItem Resource { get { return empty ?? (empty = new ResourceItemEmptyImpl()); } }
	}
	/// <summary>
	/// A schedulable resource with caption, colour, visibility and group; Visible starts as true.
	/// </summary>
	public class ResourceItem : SourceObjectContainer {
		bool visible = true;
		IDataBinder<ResourceItem> binder;
		IDataBinder<ExpandoDictionaryObject> customFieldsBinder;
		string caption;
		Color color;
		object group;
		internal ResourceMappings Mappings { get { return (ResourceMappings)base.Mappings; } }
		protected override void UnBind() {
			if (customFieldsBinder != null) {
				((IDisposable)customFieldsBinder).Dispose();
				customFieldsBinder = null;
			}
			if (binder != null) {
				((IDisposable)binder).Dispose();
				binder = null;
			}
			CustomFields.Clear();
		}
		/// <summary>
		/// Mirrors the label's binding and also wires Visible and Group when those mappings are
		/// set.
		/// </summary>
		protected override void Bind() {
			binder = DataBinder.New(this, SourceObject, false);
			customFieldsBinder = DataBinder.New(CustomFields, SourceObject, false);
			if (Mappings.Id != null) MappingsHelper.BindObject(this, binder, "Id", x => x.Mappings.Id, x => x.Id, (x, v) => x.Id = v);
			if (Mappings.Caption != null) MappingsHelper.BindString(this, binder, "Caption", x => x.Mappings.Caption, x => x.Caption, (x, v) => x.Caption = v);
			if (Mappings.Color != null) MappingsHelper.BindColor(this, binder, "Color", Mappings.ColorSavingType, x => x.Mappings.Color, x => x.Color, (x, v) => x.Color = v);
			if (Mappings.Visible != null) MappingsHelper.BindBoolean(this, binder, "Visible", x => x.Mappings.Visible, x => x.Visible, (x, v) => x.Visible = v);
			if (Mappings.Group != null) MappingsHelper.BindObject(this, binder, "Group", x => x.Mappings.Group, x => x.Group, (x, v) => x.Group = v);
			MappingsHelper.BindCustomFields(this, customFieldsBinder, Mappings);
		}
		public ResourceItem() : base(true) { }
		/// <summary>
		/// Lets a subclass choose not to create CustomFields.
		/// </summary>
		protected ResourceItem(bool initCustomFields) : base(initCustomFields) { }
		public string Caption {
			get { return caption; }
			set {
				SetProperty(ref caption, value, "Caption");
			}
		}
		public Color Color {
			get { return color; }
			set { SetColor(value); }
		}
		public bool Visible {
			get { return visible; }
			set {
				SetProperty(ref visible, value, "Visible");
			}
		}
		public object Group {
			get { return group; }
			set {
				SetProperty(ref group, value, "Group");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ResourceBrushSchema BrushSchema { get; private set; }
		internal bool IsColorSet { get; private set; }
		internal bool IsColorSetInternally { get; private set; }
		internal bool IsBrushSchemaSetInternally { get; private set; }
		/// <summary>
		/// An outside colour clears any internally assigned brush schema along with both internal
		/// flags, so the explicit colour is what applies.
		/// </summary>
		void SetColor(Color value) {
			IsColorSet = true;
			IsColorSetInternally = false;
			IsBrushSchemaSetInternally = false;
			BrushSchema = null;
			SetProperty(ref color, value, "Color");
		}
		/// <summary>
		/// Fills the colour only while none has come from outside; it does not touch BrushSchema.
		/// </summary>
		internal void SetColorInternally(Color value) {
			if (IsColorSet)
				return;
			IsColorSetInternally = true;
			SetProperty(ref color, value, "Color");
		}
		/// <summary>
		/// A null schema, or a colour already set from outside, clears the schema and its flag;
		/// otherwise the schema is stored and marked as internal.
		/// </summary>
		internal void SetBrushSchemaInternally(ResourceBrushSchema schema) {
			if (schema == null || IsColorSet) { 
				IsBrushSchemaSetInternally = false;
				BrushSchema = null;
				return;
			}
			IsBrushSchemaSetInternally = true;
			BrushSchema = schema;
		}
	}
	/// <summary>
	/// A reminder for one appointment. It must be attached through Init before Dismiss or Snooze
	/// can reach the scheduler.
	/// </summary>
	public class ReminderItem : NotifyPropertyChangedBase {
		DateTime alertTime;
		TimeSpan timeBeforeStart;
		SchedulerControl scheduler;
		AppointmentItem appointment;
		public DateTime AlertTime {
			get { return alertTime; }
			set { SetProperty(ref alertTime, value, "AlertTime");}
		}
		public TimeSpan TimeBeforeStart {
			get { return timeBeforeStart; }
			// A new lead time resets AlertTime through OnTimeBeforeStartChanged.
			set {SetProperty(ref timeBeforeStart, value, "TimeBeforeStart", OnTimeBeforeStartChanged);}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AppointmentItem Appointment { get { return appointment; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Subject { get { return appointment == null ? null : appointment.Subject; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Dismissed { get { return appointment == null ? true : false; } }
		public ReminderItem() { }
		public ReminderItem(TimeSpan timeBeforeStart) {
			TimeBeforeStart = timeBeforeStart;
		}
		/// <summary>
		/// Calling Init again with the same appointment is allowed and replaces the scheduler; a
		/// different appointment throws until UnInit detaches the reminder.
		/// </summary>
		internal void Init(SchedulerControl scheduler, AppointmentItem appointment) {
			if (this.appointment != null && this.appointment != appointment)
				throw new InvalidOperationException("This reminder is already assigned to an appointment.");
			this.scheduler = scheduler;
			this.appointment = appointment;
		}
		/// <summary>
		/// Detaching makes Subject null and both Dismissed and IsDisposed true, and makes Dismiss
		/// and the one-argument Snooze throw.
		/// </summary>
		internal void UnInit() {
			scheduler = null;
			appointment = null;
		}
		/// <summary>
		/// Copies the fields directly, so no change notifications fire and AlertTime is not reset.
		/// The copy shares this reminder's scheduler, is attached to onwer and gets its own empty
		/// custom fields.
		/// </summary>
		internal ReminderItem Clone(AppointmentItem onwer) {
			ReminderItem result = new ReminderItem();
			result.alertTime = alertTime;
			result.timeBeforeStart = timeBeforeStart;
			result.scheduler = scheduler;
			result.appointment = onwer;
			return result;
		}
		/// <summary>
		/// AlertTime becomes DateTime.MinValue, so AlertTimeExpired returns true for any time until
		/// AlertTime is assigned again.
		/// </summary>
		void OnTimeBeforeStartChanged() {
			AlertTime = DateTime.MinValue;
		}
		/// <summary>
		/// The test is inclusive: an alert time of 10:00 is already expired at exactly 10:00.
		/// </summary>
		public bool AlertTimeExpired(DateTime currentTime) {
			return alertTime <= currentTime;
		}
		public void Dismiss() {
			if (scheduler == null)
				throw new InvalidOperationException("Reminder is not attached. Assign the reminder to the Appointment before performing  this action.");
			scheduler.DismissReminder(this);
		}
		/// <summary>
		/// Always returns true once the scheduler call returns.
		/// </summary>
		public bool Snooze(TimeSpan remindAfter) {
			if (scheduler == null)
				throw new InvalidOperationException("Reminder is not attached. Assign the reminder to the Appointment before performing  this action.");
			scheduler.SnoozeReminder(this, remindAfter);
			return true;
		}
		public bool Snooze(DateTime now, TimeSpan remindAfter) {
			scheduler.SnoozeReminder(this, remindAfter);
			return true;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CanAlert(DateTime after, int checkInterval) {
			if (after < AlertTime)
				throw new ArgumentException("after");
			if (appointment == null)
				return false;
			if (appointment.Type == AppointmentType.Normal)
				return true;
			if (appointment.Type == AppointmentType.DeletedOccurrence)
				return false;
			if (appointment.Type == AppointmentType.ChangedOccurrence)
				return true;
			// Example: AlertTime 9:45, TimeBeforeStart 15 min and checkInterval 1000 give an alarm
			// at 10:00 and a window end at 10:00:01, so after = 9:50 returns true and after =
			// 10:00:01 returns false.
			DateTime alarmTime = DateTimeHelper.AddTimeSpanWithoutOverfull(AlertTime, TimeBeforeStart);
			DateTime checkEnlargedEnd = alarmTime + TimeSpan.FromMilliseconds(checkInterval);
			DateTime checkEnd = DateTimeHelper.Max(checkEnlargedEnd, checkEnlargedEnd);
			return after < checkEnd;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsDisposed { get { return appointment == null; } }
		[Obsolete("Use AppointmentItem's Custom Fields instead."), EditorBrowsable(EditorBrowsableState.Never)]
		public ExpandoDictionaryObject CustomFields { get { return customFields; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DeferChangingToEndUpdate { get { return true; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsUpdateLocked { get { return false; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnAppointmentChanged() {
		}
		/// <summary>
		/// Each reminder creates its own dictionary; Clone does not copy its contents.
		/// </summary>
		ExpandoDictionaryObject customFields = new ExpandoDictionaryObject();
	}
	/// <summary>
	/// A reminder that has fired, paired with its appointment, together with text for how far away
	/// the appointment start is.
	/// </summary>
	public class TriggeredReminder : NotifyPropertyChangedBase {
		string timeBeforeAppointmentStartDisplayText;
		/// <summary>
		/// Both arguments are required; ArgumentNullException is thrown without a parameter name.
		/// </summary>
		internal TriggeredReminder(AppointmentItem item, ReminderItem reminder) {
			if (item == null || reminder == null)
				throw new ArgumentNullException();
			Appointment = item;
			Reminder = reminder;
		}
		public AppointmentItem Appointment { get; private set; }
		public ReminderItem Reminder { get; private set; }
		public DateTime AlertTime { get { return Reminder.AlertTime; } }
		public string TimeBeforeAppointmentStartDisplayText {
			get { return timeBeforeAppointmentStartDisplayText; }
			private set {
				this.SetProperty(ref timeBeforeAppointmentStartDisplayText, value, "TimeBeforeAppointmentStartDisplayText");
			}
		}
		internal TimeSpan TimeBeforeAppointmentStart { get; set; }
		internal TimeSpan TimeBeforeAppointmentStartUnit { get; set; }
		/// <summary>
		/// Call again as time passes; the text updates and raises change notification through the
		/// private setter.
		/// </summary>
		internal void UpdateTimeBeforeAppointmentStart(DateTime currentTime) {
			// Seconds and smaller parts are dropped, so an appointment starting on a whole minute
			// matches "now" for that entire minute.
			currentTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, currentTime.Hour, currentTime.Minute, 0);
			TimeBeforeAppointmentStart = CalculateTimeSpan(currentTime);
			if (Appointment.Start == currentTime) {
				TimeBeforeAppointmentStartDisplayText = SchedulerLocalizer.GetString(SchedulerStringId.RemindersWindow_Now);
				return;
			}
			string display = HumanReadableTimeSpanHelper.ToString(TimeBeforeAppointmentStart);
			// A start already in the past uses the localized overdue format with the rounded span
			// as {0}; a future start shows just the span.
			string format = Appointment.Start < currentTime ? SchedulerLocalizer.GetString(SchedulerStringId.RemindersWindow_OverdueTimeBeforeAppointmentStart) : "{0}";
			TimeBeforeAppointmentStartDisplayText = string.Format(format, display);
		}
		/// <summary>
		/// Rounds the absolute distance to the largest unit that fits (weeks from two weeks up,
		/// then days, hours, minutes) and records that unit in TimeBeforeAppointmentStartUnit.
		/// </summary>
		TimeSpan CalculateTimeSpan(DateTime currentTime) {
			long distance = Math.Abs((Appointment.Start - currentTime).Ticks);
			// A zero distance is treated as MinuteSpan, so the result is never zero.
			TimeSpan timeSpan = distance == 0 ? DateTimeHelper.MinuteSpan : TimeSpan.FromTicks(distance);
			decimal num = timeSpan.Ticks / (decimal)DateTimeHelper.WeekSpan.Ticks;
			// Example: 15 days is 2.14 weeks, which rounds to 2 and returns 14 days; 10 days is
			// only 1.43 weeks, so it falls through to the day branch and returns 10 days.
			if (num >= 2) {
				TimeBeforeAppointmentStartUnit = DateTimeHelper.WeekSpan;
				return TimeSpan.FromDays((int)Decimal.Round(num) * 7);
			}
			num = timeSpan.Ticks / (decimal)DateTimeHelper.DaySpan.Ticks;
			if (num >= 1) {
				TimeBeforeAppointmentStartUnit = DateTimeHelper.DaySpan;
				return TimeSpan.FromDays((int)Decimal.Round(num));
			}
			num = timeSpan.Ticks / (decimal)DateTimeHelper.HourSpan.Ticks;
			// Decimal.Round rounds halves to even: 90 minutes is 1.5 hours and gives 2, while 150
			// minutes is 2.5 hours and also gives 2.
			if (num >=1) {
				TimeBeforeAppointmentStartUnit = DateTimeHelper.HourSpan;
				return TimeSpan.FromHours((int)Decimal.Round(num));
			}
			num = timeSpan.Ticks / (decimal)DateTimeHelper.MinuteSpan.Ticks;
			if (num >= 1) {
				TimeBeforeAppointmentStartUnit = DateTimeHelper.MinuteSpan;
				return TimeSpan.FromMinutes((int)Decimal.Round(num));
			}
			// A distance under one minute is possible when the start has seconds, since
			// currentTime was truncated; it is returned unrounded, and the unit keeps its previous
			// value.
			return timeSpan;
		}
	}
	/// <summary>
	/// Base for storage items that mirror a source object through mappings; subclasses supply Bind
	/// and UnBind, and this class decides when each runs.
	/// </summary>
	public abstract class SourceObjectContainer : NotifyPropertyChangedBase {
		internal int index;
		object id, sourceObject;
		/// <summary>
		/// index starts at -1. The owner-aware CustomFields is created only on request; otherwise
		/// it stays null.
		/// </summary>
		protected SourceObjectContainer(bool initCustomFields = true) {
			index = -1;
			if (initCustomFields)
				CustomFields = new ExpandoDictionaryObject(this);
		}
		public object Id { get { return id; } set { SetProperty(ref id, value, "Id"); } }
		public object SourceObject { get { return sourceObject; } private set { SetProperty(ref sourceObject, value, "SourceObject"); } }
		public ExpandoDictionaryObject CustomFields { get; private set; }
		/// <summary>
		/// Subclasses cast this to their own mappings type, so mappings of another type make their
		/// Mappings getter throw InvalidCastException.
		/// </summary>
		internal MappingsBase Mappings { get; private set; }
		/// <summary>
		/// The previous binding is released first, even when the new source or mappings are null,
		/// and its custom fields cleared; a new item, with no source object yet, keeps its values,
		/// custom fields included, to fill its first one. A null source or null mappings leave the
		/// item unbound.
		/// </summary>
		internal void Bind(object sourceObject, MappingsBase mappings) {
			if(SourceObject != null)
				UnBind();
			SourceObject = sourceObject;
			Mappings = mappings;
			if (SourceObject != null && Mappings != null)
				Bind();
		}
		protected abstract void UnBind();
		protected abstract void Bind();
	}
}
