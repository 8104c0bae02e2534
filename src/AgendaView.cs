/*
 * Shows the scheduler's appointments as an agenda: a list of chosen days, each with its
 * appointments. The Days collection, DayCount and Scheduler.Start are kept in step. A change to
 * any one of them rewrites the others, and two Locker fields stop those writes from feeding back
 * into each other's handlers. When the scheduler has a custom limit interval, new days and start
 * dates are coerced into it. Each change then rebuilds the visible intervals, one per distinct
 * day, and the layout-appointment cache is refreshed for those intervals on request.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls;
using DevExpress.XtraScheduler;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Core;
using DevExpress.Mvvm.UI.Native;
namespace DevExpress.Xpf.Scheduling {
 [StyleTypedProperty(Property="AppointmentStyle", StyleTargetType=typeof(DevExpress.Xpf.Scheduling.Visual.AgendaAppointmentControl))]
 public class AgendaView : ListViewBase {
  /// <summary>
  /// These static readonly fields are assigned only through the out parameters in the static
  /// constructor, which is the one place readonly statics may be written.
  /// </summary>
  public static readonly DependencyProperty ShowAppointmentStatusProperty;
  public static readonly DependencyProperty ShowAppointmentIntervalProperty;
  public static readonly DependencyProperty ShowAppointmentLocationProperty;
  public static readonly DependencyProperty ShowAppointmentDescriptionProperty;
  public static readonly DependencyProperty ShowAppointmentArrowImagesProperty;
  public static readonly DependencyProperty ShowAppointmentRecurrenceImageProperty;
  public static readonly DependencyProperty ShowAppointmentReminderImageProperty;
  public static readonly DependencyProperty AppointmentIntervalStringFormatProperty;
  public static readonly DependencyProperty AppointmentFullIntervalStringFormatProperty;
  public static readonly DependencyProperty AppointmentLeftArrowTextStringFormatProperty;
  public static readonly DependencyProperty AppointmentRightArrowTextStringFormatProperty;
  public static readonly DependencyProperty AppointmentAllDayTextProperty;
  public static readonly DependencyProperty ShowAppointmentLabelProperty;
  public static readonly DependencyProperty ShowAppointmentResourceProperty;
  public static readonly DependencyProperty DayCountProperty;
  public static readonly DependencyProperty DaysProperty;
  public static readonly DependencyProperty AppointmentStyleProperty;
  public static readonly DependencyProperty AppointmentContentTemplateProperty;
  public static readonly DependencyProperty AppointmentContentTemplateSelectorProperty;
  public static readonly DependencyProperty GridControlStyleProperty;
  public static readonly DependencyProperty TableViewStyleProperty;
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentStatus"),
  ]
  public bool ShowAppointmentStatus { get { return (bool)GetValue(ShowAppointmentStatusProperty); } set { SetValue(ShowAppointmentStatusProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentInterval"),
  ]
  public bool ShowAppointmentInterval { get { return (bool)GetValue(ShowAppointmentIntervalProperty); } set { SetValue(ShowAppointmentIntervalProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentLocation"),
  ]
  public bool ShowAppointmentLocation { get { return (bool)GetValue(ShowAppointmentLocationProperty); } set { SetValue(ShowAppointmentLocationProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentDescription"),
  ]
  public bool ShowAppointmentDescription { get { return (bool)GetValue(ShowAppointmentDescriptionProperty); } set { SetValue(ShowAppointmentDescriptionProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentArrowImages"),
  ]
  public bool ShowAppointmentArrowImages { get { return (bool)GetValue(ShowAppointmentArrowImagesProperty); } set { SetValue(ShowAppointmentArrowImagesProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentRecurrenceImage"),
  ]
  public bool ShowAppointmentRecurrenceImage { get { return (bool)GetValue(ShowAppointmentRecurrenceImageProperty); } set { SetValue(ShowAppointmentRecurrenceImageProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentReminderImage"),
  ]
  public bool ShowAppointmentReminderImage { get { return (bool)GetValue(ShowAppointmentReminderImageProperty); } set { SetValue(ShowAppointmentReminderImageProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewAppointmentIntervalStringFormat"),
  ]
  public string AppointmentIntervalStringFormat { get { return (string)GetValue(AppointmentIntervalStringFormatProperty); } set { SetValue(AppointmentIntervalStringFormatProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewAppointmentFullIntervalStringFormat"),
  ]
  public string AppointmentFullIntervalStringFormat { get { return (string)GetValue(AppointmentFullIntervalStringFormatProperty); } set { SetValue(AppointmentFullIntervalStringFormatProperty, value); } }
  public string AppointmentLeftArrowTextStringFormat { get { return (string)GetValue(AppointmentLeftArrowTextStringFormatProperty); } set { SetValue(AppointmentLeftArrowTextStringFormatProperty, value); } }
  public string AppointmentRightArrowTextStringFormat { get { return (string)GetValue(AppointmentRightArrowTextStringFormatProperty); } set { SetValue(AppointmentRightArrowTextStringFormatProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewAppointmentAllDayText"),
  ]
  public string AppointmentAllDayText { get { return (string)GetValue(AppointmentAllDayTextProperty); } set { SetValue(AppointmentAllDayTextProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentLabel"),
  ]
  public bool ShowAppointmentLabel { get { return (bool)GetValue(ShowAppointmentLabelProperty); } set { SetValue(ShowAppointmentLabelProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewShowAppointmentResource"),
  ]
  public bool ShowAppointmentResource { get { return (bool)GetValue(ShowAppointmentResourceProperty); } set { SetValue(ShowAppointmentResourceProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewDayCount"),
  ]
  public int DayCount { get { return (int)GetValue(DayCountProperty); } set { SetValue(DayCountProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewDays"),
  ]
  public IEnumerable<DateTime> Days { get { return (IEnumerable<DateTime>)GetValue(DaysProperty); } set { SetValue(DaysProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewAppointmentStyle"),
  ]
  public Style AppointmentStyle { get { return (Style)GetValue(AppointmentStyleProperty); } set { SetValue(AppointmentStyleProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewAppointmentContentTemplate"),
  ]
  public DataTemplate AppointmentContentTemplate { get { return (DataTemplate)GetValue(AppointmentContentTemplateProperty); } set { SetValue(AppointmentContentTemplateProperty, value); } }
  [
  DevExpressXpfSchedulingLocalizedDescription("AgendaViewAppointmentContentTemplateSelector"),
  ]
  public DataTemplateSelector AppointmentContentTemplateSelector { get { return (DataTemplateSelector)GetValue(AppointmentContentTemplateSelectorProperty); } set { SetValue(AppointmentContentTemplateSelectorProperty, value); } }
  public Style GridControlStyle { get { return (Style)GetValue(GridControlStyleProperty); } set { SetValue(GridControlStyleProperty, value); } }
  public Style TableViewStyle { get { return (Style)GetValue(TableViewStyleProperty); } set { SetValue(TableViewStyleProperty, value); } }
  /// <summary>
  /// Every Show* flag defaults to true, DayCount to 1, and Days, styles and templates to null. Only
  /// DayCount and Days have change callbacks that act on the view itself.
  /// </summary>
  static AgendaView() {
   var dProp = DependencyPropertyRegistrator<AgendaView>.New();
   dProp.OverrideDefaultStyleKey();
   dProp.Register(x => x.ShowAppointmentStatus, out ShowAppointmentStatusProperty, true);
   dProp.Register(x => x.ShowAppointmentInterval, out ShowAppointmentIntervalProperty, true);
   dProp.Register(x => x.ShowAppointmentLocation, out ShowAppointmentLocationProperty, true);
   dProp.Register(x => x.ShowAppointmentDescription, out ShowAppointmentDescriptionProperty, true);
   dProp.Register(x => x.ShowAppointmentArrowImages, out ShowAppointmentArrowImagesProperty, true);
   dProp.Register(x => x.ShowAppointmentRecurrenceImage, out ShowAppointmentRecurrenceImageProperty, true);
   dProp.Register(x => x.ShowAppointmentReminderImage, out ShowAppointmentReminderImageProperty, true);
   // For the format strings, the first lambda passes each new value to the matching FormatHelper
   // validator, and the second routes incoming values through the matching coerce method.
   dProp.Register(x => x.AppointmentIntervalStringFormat, out AppointmentIntervalStringFormatProperty, FormatHelper.AppointmentIntervalStringFormat3, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentIntervalStringFormat3(newValue), (x, v) => FormatHelper.CoerceAppointmentIntervalStringFormat3(v));
   dProp.Register(x => x.AppointmentFullIntervalStringFormat, out AppointmentFullIntervalStringFormatProperty, FormatHelper.AppointmentIntervalStringFormat2, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentIntervalStringFormat2(newValue), (x, v) => FormatHelper.CoerceAppointmentIntervalStringFormat2(v));
   dProp.Register(x => x.AppointmentLeftArrowTextStringFormat, out AppointmentLeftArrowTextStringFormatProperty, FormatHelper.AppointmentLeftArrowTextStringFormat, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentLeftArrowTextStringFormat(newValue), (x, v) => FormatHelper.CoerceAppointmentLeftArrowTextStringFormat(v));
   dProp.Register(x => x.AppointmentRightArrowTextStringFormat, out AppointmentRightArrowTextStringFormatProperty, FormatHelper.AppointmentRightArrowTextStringFormat, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentRightArrowTextStringFormat(newValue), (x, v) => FormatHelper.CoerceAppointmentRightArrowTextStringFormat(v));
   // The localized all-day text is read once, when the type is initialized, and becomes the
   // default for every instance.
   dProp.Register(x => x.AppointmentAllDayText, out AppointmentAllDayTextProperty, SchedulerLocalizer.GetString(SchedulerStringId.Appointment_AllDay));
   dProp.Register(x => x.ShowAppointmentLabel, out ShowAppointmentLabelProperty, true);
   dProp.Register(x => x.ShowAppointmentResource, out ShowAppointmentResourceProperty, true);
   dProp.Register(x => x.DayCount, out DayCountProperty, 1, (x, oldValue, newValue) => x.OnDayCountChanged(oldValue, newValue));
   dProp.Register(x => x.Days, out DaysProperty, (IEnumerable<DateTime>)null, (x, oldValue, newValue) => x.OnDaysChanged(oldValue, newValue));
   dProp.Register(x => x.AppointmentStyle, out AppointmentStyleProperty, (Style)null);
   dProp.Register(x => x.AppointmentContentTemplate, out AppointmentContentTemplateProperty, (DataTemplate)null);
   dProp.Register(x => x.AppointmentContentTemplateSelector, out AppointmentContentTemplateSelectorProperty, (DataTemplateSelector)null);
   dProp.Register(x => x.GridControlStyle, out GridControlStyleProperty, (Style)null);
   dProp.Register(x => x.TableViewStyle, out TableViewStyleProperty, (Style)null);
  }
  public AgendaView() {
   innerVisibleIntervals = new TimeIntervalCollection();
   daysChangedLocker = new Locker();
   dayCountChangedLocker = new Locker();
   // The cache loads appointments through the virtual GetCachedAppointments, so a subclass that
   // overrides it changes what the cache holds.
   layoutAppointmentsCache = new AppointmentsCache(x => GetCachedAppointments(x));
   layoutAppointmentsIntervals = new List<DateTimeRange>();
   hitInfoBuilder = new SchedulerHitInfoBuilder();
  }
  public override ViewType Type { get { return ViewType.AgendaView; } }
  internal AgendaLimitIntervalCalculator LimitIntervalCalculator { get; set; }
  /// <summary>
  /// This is false until the visible intervals have a non-zero duration, so the limit logic stays
  /// idle before the first interval update even if a custom limit is set.
  /// </summary>
  internal bool HasLimitInterval { get { return Scheduler.IsCustomLimitInterval && innerVisibleIntervals.Duration != TimeSpan.Zero; } }
  readonly TimeIntervalCollection innerVisibleIntervals;
  internal TimeIntervalCollection InnerActualVisibleIntervals { get { return innerVisibleIntervals; } }
  /// <summary>
  /// While daysChangedLocker is held, OnDaysCollectionChangedCore and the Days rebuild in
  /// OnDayCountChanged are skipped. dayCountChangedLocker is held around every write of DayCount
  /// from this class.
  /// </summary>
  readonly Locker daysChangedLocker;
  readonly Locker dayCountChangedLocker;
  readonly SchedulerHitInfoBuilder hitInfoBuilder;
  internal override HitInfoBuilderBase HitInfoBuilder { get { return hitInfoBuilder; } }
  internal override DateTimeRange VisibleInterval { get { return innerVisibleIntervals.Interval.ToDateTimeRange(); } }
  /// <summary>
  /// The work is queued on the scheduler's action queue. If the appointment does not overlap the
  /// visible span, bounds excluded, Start is first moved to the appointment's start date. The
  /// visual data is then asked to bring the item into view.
  /// </summary>
  internal override void MakeAppointmentVisible(AppointmentItem appointment) {
   Scheduler.ActionQueue.Immediate(() =>  {
    if(!InnerActualVisibleIntervals.Interval.IntersectsWithExcludingBoundsEx(appointment.ToTimeInterval()))
     Scheduler.Start = appointment.Start.Date;
    ((ListViewVisualDataBase)VisualData).MakeAppointmentVisible(appointment);
   });
  }
  /// <summary>
  /// The next set of days is derived from the current Days, and Navigate applies the limit-interval
  /// checks.
  /// </summary>
  public override void NavigateForward() {
   Navigate(DaysHelper.CreateNextDays(Days));
  }
  public override void NavigateBackward() {
   Navigate(DaysHelper.CreatePrevDays(Days));
  }
  /// <summary>
  /// Queries the appointment tree for the given client interval. Subclasses can override it to
  /// change what the layout cache loads.
  /// </summary>
  protected virtual List<AppointmentItem> GetCachedAppointments(DateTimeRange clientInterval) {
   return Scheduler.AppointmentItems.TreeController.GetAppointments(clientInterval, true, true);
  }
  readonly AppointmentsCache layoutAppointmentsCache;
  readonly List<DateTimeRange> layoutAppointmentsIntervals;
  /// <summary>
  /// Clearing runs before rebuilding, so when both flags arrive together the cache is emptied and
  /// then pointed at the current visible intervals. The visual data is then told its appointments
  /// are stale.
  /// </summary>
  internal override void UpdateLayoutAppointments(SchedulerChangeActions actions) {
   if(actions.Contains(SchedulerChangeActions.ClearLayoutAppointments))
    layoutAppointmentsCache.Clear();
   if(actions.Contains(SchedulerChangeActions.UpdateLayoutAppointments)) {
    layoutAppointmentsIntervals.Clear();
    if(InnerActualVisibleIntervals != null)
     layoutAppointmentsIntervals.AddRange(InnerActualVisibleIntervals.Select(x => x.ToDateTimeRange()));
    layoutAppointmentsCache.UpdateIntervals(layoutAppointmentsIntervals);
    ((AgendaViewVisualData)VisualData).InvalidateAppointments();
   }
  }
  /// <summary>
  /// A non-null calculator means a limit-driven update is already running, so the method returns
  /// instead of nesting. The selection is trimmed to the limit interval before any coercion. If the
  /// start had to move, the method stops after UpdateScheduler.Start and leaves Days untouched
  /// here.
  /// </summary>
  internal void OnLimitIntervalChanged() {
   if(!HasLimitInterval || LimitIntervalCalculator != null)
    return;
   LimitIntervalCalculator = new AgendaLimitIntervalCalculator(this);
   DateTime start = Scheduler.Start;
   DateTime coerceStart = LimitIntervalCalculator.CoerceStart(start);
   Scheduler.AppointmentSelectionController.UpdateSelectedAppointmentsByInterval(Scheduler.LimitInterval.ToTimeInterval());
   if(coerceStart != start) {
    Scheduler.UpdateStart(coerceStart);
    LimitIntervalCalculator = null;
    return;
   }
   // Days is written under daysChangedLocker, so the Days change handler does not resync Start and
   // DayCount from these coerced days.
   daysChangedLocker.DoLockedAction(() =>  {
    Days = LimitIntervalCalculator.Days;
   });
   LimitIntervalCalculator = null;
   Update(UpdateActions.UpdateIntervals);
   QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
  }
  /// <summary>
  /// There are three paths. A limit with no calculator creates one and coerces Start. A limit while
  /// a calculator is already set, for example when this runs nested inside another limit update,
  /// reuses that calculator's days without coercing again. With no limit, the existing days are
  /// shifted to the new start date.
  /// </summary>
  internal void OnStartChanged() {
   DateTime start = Scheduler.Start;
   if(HasLimitInterval) {
    if(LimitIntervalCalculator == null) {
     LimitIntervalCalculator = new AgendaLimitIntervalCalculator(this);
     DateTime coerceStart = LimitIntervalCalculator.CoerceStart(start);
     if(start != coerceStart)
      Scheduler.Start = coerceStart;
     daysChangedLocker.DoLockedAction(() => { Days = LimitIntervalCalculator.Days; });
     // The calculator is cleared so the next call outside a limit update builds a fresh one.
     LimitIntervalCalculator = null;
    }
    else {
     daysChangedLocker.DoLockedAction(() => { Days = LimitIntervalCalculator.Days; });
    }
   }
   else {
    daysChangedLocker.DoLockedAction(() => { Days = DaysHelper.CreateShiftedDays(Days, start.Date); });
   }
   Update(UpdateActions.UpdateIntervals);
   QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
  }
  /// <summary>
  /// Does nothing while the view is inactive or detached. The new per-day intervals and the
  /// scheduler's current collection both go to VisibleIntervalsHelper.Update, the view's own
  /// collection is transformed to the same intervals, and the selection is updated against the
  /// scheduler's collection.
  /// </summary>
  internal void UpdateVisibleIntervals() {
   if(Scheduler == null || !IsActive)
    return;
   var actualVisibleIntervals = VisibleIntervalsHelper.CreateDaysIntervals(GetActualDays(Scheduler.Start));
   var oldValue = Scheduler.InnerVisibleIntervals;
   VisibleIntervalsHelper.Update(actualVisibleIntervals, oldValue);
   innerVisibleIntervals.TransformTo(actualVisibleIntervals);
   Scheduler.AppointmentSelectionController.UpdateSelectedAppointmentsByIntervals(oldValue);
  }
  /// <summary>
  /// Only UpdateIntervals is handled, and only once the scheduler has created its visible-interval
  /// collection.
  /// </summary>
  internal override void Update(UpdateActions actions) {
   if(Scheduler != null && IsActive && Scheduler.InnerVisibleIntervals != null && actions.Contains(UpdateActions.UpdateIntervals))
    UpdateVisibleIntervals();
  }
  internal override void RecreateVisualData() {
   // The selection subscription is dropped before the visual data instance is replaced.
   UnSubscribeSelection();
   VisualData = new AgendaViewVisualData(this);
  }
  /// <summary>
  /// Activation rebuilds Days as DayCount continuous days from Start. The locker keeps the Days
  /// handler from recomputing Start and DayCount from days that were just derived from them.
  /// </summary>
  protected override void OnIsActiveChangedCore() {
   daysChangedLocker.DoLockedAction(() => {
    Days = DaysHelper.CreateContinuousDays(Scheduler.Start, DayCount);
   });
   base.OnIsActiveChangedCore();
  }
  protected override TimeIntervalCollection CreateInnerVisibleIntervals() {
   return new DayIntervalCollection();
  }
  /// <summary>
  /// Keeps the target collection in step with innerVisibleIntervals in one direction, converting
  /// each TimeInterval to a DateTimeRange.
  /// </summary>
  protected override IDisposable CreateVisibleIntervalsBinding(ObservableCollection<DateTimeRange> targetVisibleIntervals) {
   return CollectionBindingHelper.BindOneWay<DateTimeRange, TimeInterval>(targetVisibleIntervals, x => x.ToDateTimeRange(), innerVisibleIntervals, false, true);
  }
  /// <summary>
  /// Cached appointments for the interval are filtered down to those whose resources the scheduler
  /// reports as visible.
  /// </summary>
  internal override IEnumerable<AppointmentItem> GetLayoutAppointments(DateTimeRange interval) {
   return ((IEnumerable<AppointmentItem>)layoutAppointmentsCache.GetAppointments(interval)).Where(a => Scheduler.CheckValidAppointmentVisibleResources(a));
  }
  /// <summary>
  /// Each actual day d becomes the half-open range [d, d+1 day).
  /// </summary>
  internal override IEnumerable<DateTimeRange> GetIntervals() {
   return GetActualDays(Scheduler.Start).Select(d => new DateTimeRange(d, d.AddDays(1)));
  }
  /// <summary>
  /// Days is set here without a locker, so the Days handler still runs and resyncs Start and
  /// DayCount before the visible intervals are rebuilt.
  /// </summary>
  void Navigate(IList<DateTime> newDays) {
   if(!HasLimitInterval || LimitIntervalHelper.CheckValidDays(Scheduler.LimitInterval, newDays)) {
    Days = newDays;
    UpdateVisibleIntervals();
   }
   else if(HasLimitInterval) {
    IEnumerable<DateTime> coercedDays = LimitIntervalHelper.CoerceDaysOnShift(Scheduler.LimitInterval, Days, newDays);
    if(coercedDays != null) {
     Days = coercedDays;
     UpdateVisibleIntervals();
    }
   }
  }
  /// <summary>
  /// A DayCount write made by the Days handler holds daysChangedLocker, so the days are not rebuilt
  /// in that case. The interval update below still runs either way. Setting Days inside the rebuild
  /// re-enters the Days handler, which is skipped because daysChangedLocker is held.
  /// </summary>
  void OnDayCountChanged(int oldValue, int newValue) {
   dayCountChangedLocker.DoLockedAction(() =>  {
    daysChangedLocker.DoLockedActionIfNotLocked(() =>  {
     ObservableCollection<DateTime> newDays = DaysHelper.CreateContinuousDays(Scheduler.Start, DayCount);
     Days = newDays;
     int count = newDays.Count;
     // If the helper returns a different number of days than requested, for example 3 days when 5
     // were asked for, DayCount is written back as 3. That nested call finds daysChangedLocker
     // held and only updates the intervals.
     if(newValue != count)
      DayCount = count;
    });
    Update(UpdateActions.UpdateIntervals);
    QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
   });
  }
  /// <summary>
  /// Moves the CollectionChanged handler from the old collection to the new one, so in-place edits
  /// to an observable Days collection trigger the same resync as replacing it.
  /// </summary>
  void OnDaysChanged(object oldValue, object newValue) {
   var oldCollection = oldValue as INotifyCollectionChanged;
   var newCollection = newValue as INotifyCollectionChanged;
   if(oldCollection != null)
    oldCollection.CollectionChanged -= OnDaysCollectionChanged;
   if(newCollection != null)
    newCollection.CollectionChanged += OnDaysCollectionChanged;
   OnDaysCollectionChangedCore();
  }
  void OnDaysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
   OnDaysCollectionChangedCore();
  }
  /// <summary>
  /// Skipped before a scheduler is attached and while daysChangedLocker is held. The Days
  /// assignments inside re-enter OnDaysChanged, which subscribes to the new collection but skips
  /// this core because the locker is held.
  /// </summary>
  void OnDaysCollectionChangedCore() {
   if(Scheduler == null)
    return;
   daysChangedLocker.DoLockedActionIfNotLocked(() =>  {
    if(HasLimitInterval)
     Days = LimitIntervalHelper.CoerceDays(Scheduler.LimitInterval, Scheduler.Start, Days);
    else if(Days == null || Days.Count() < 1)
     Days = new ObservableCollection<DateTime>() { Scheduler.Start };
    // Start follows the earliest listed day and is written inside the scheduler's
    // StartChangedLocker.
    Scheduler.StartChangedLocker.DoLockedAction(() => {
     Scheduler.Start = Days.Min();
    });
    // DayCount counts raw entries while GetActualDays removes duplicates. A Days holding the same
    // date twice gives DayCount 2 but only one visible interval.
    dayCountChangedLocker.DoLockedAction(() => {
     DayCount = Days.Count();
    });
    Update(UpdateActions.UpdateIntervals);
    QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
   });
  }
  /// <summary>
  /// Times are stripped, duplicates removed and the result sorted. For example, {d 15:00, d 09:00,
  /// d−1} becomes {d−1, d}. A null or empty Days yields only the start date.
  /// </summary>
  IEnumerable<DateTime> GetActualDays(DateTime start) {
   if(Days == null || Days.Count() == 0)
    return start.Date.Yield();
   return Days.Select(x => x.Date).Distinct().OrderBy(x => x);
  }
 }
}
