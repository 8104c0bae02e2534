/*
 * Serves as the abstract base for scheduler views. It holds the view's display options as
 * dependency properties and turns scheduler changes into recalculated visible intervals, selection
 * and layout appointments, while subclasses supply the interval calculation, time scale and
 * navigation. Start and limit-interval changes pass through a short-lived LimitIntervalCalculator
 * that coerces the start and selection before Update recalculates intervals and
 * VisibleIntervalsChanged is queued. UpdateLayoutAppointments fills the shared appointment cache
 * and interval list, which AllCachedAppointments, GetCachedAppointments and
 * CreateNavigationCommands then read. The same class also chooses the context-menu placement
 * target from the selected appointment or cell, and derives the actual scroll bar and resource
 * navigator visibility from the group type.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Input;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Themes;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Xaml;
namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// These attributes tell designers which control type each of the two header style properties
	/// targets.
	/// </summary>
	[StyleTypedProperty(Property = "DateHeaderStyle", StyleTargetType = typeof(DateHeaderControl))]
	[StyleTypedProperty(Property = "ResourceHeaderStyle", StyleTargetType = typeof(ResourceHeaderControl))]
	public abstract class SchedulerViewBase : ViewBase {
		/// <summary>
		/// Each Actual* property pairs a public read-only identifier with a private key, and the
		/// private setters that use those keys are called only from
		/// UpdateActualScrollBarVisibilities.
		/// </summary>
		public static readonly DependencyProperty ActualResourceNavigatorVisibilityProperty;
		static readonly DependencyPropertyKey ActualResourceNavigatorVisibilityPropertyKey;
		public static readonly DependencyProperty ActualHorizontalScrollBarVisibilityProperty;
		static readonly DependencyPropertyKey ActualHorizontalScrollBarVisibilityPropertyKey;
		public static readonly DependencyProperty ActualVerticalScrollBarVisibilityProperty;
		static readonly DependencyPropertyKey ActualVerticalScrollBarVisibilityPropertyKey;
		/// <summary>
		/// User-chosen scroll bar settings; the values actually applied are the Actual* properties
		/// derived from them.
		/// </summary>
		public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty;
		public static readonly DependencyProperty VerticalScrollBarVisibilityProperty;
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
		public static readonly DependencyProperty MoreButtonsVisibilityProperty;
		public static readonly DependencyProperty NavigationButtonsVisibilityProperty;
		public static readonly DependencyProperty ShowDayHeadersProperty;
		public static readonly DependencyProperty ShowResourceHeadersProperty;
		public static readonly DependencyProperty ShowResourceNavigatorProperty;
		public static readonly DependencyProperty GroupSeparatorSizeProperty;
		/// <summary>
		/// A double, registered with a default of 0.0.
		/// </summary>
		public static readonly DependencyProperty ResourcesPerPageProperty;
		/// <summary>
		/// A double index, registered with a default of 0.0; its change callback forwards the new
		/// position to the view's visual data.
		/// </summary>
		public static readonly DependencyProperty FirstVisibleResourceIndexProperty;
		public static readonly DependencyProperty DateHeaderStyleProperty;
		public static readonly DependencyProperty DateHeaderContentTemplateProperty;
		public static readonly DependencyProperty DateHeaderContentTemplateSelectorProperty;
		public static readonly DependencyProperty ResourceHeaderStyleProperty;
		public static readonly DependencyProperty ResourceHeaderContentTemplateProperty;
		public static readonly DependencyProperty ResourceHeaderContentTemplateSelectorProperty;
		public static readonly DependencyProperty AppointmentsOpacityAnimationProperty;
		public static readonly DependencyProperty AppointmentsDeferredRenderingProperty;
		public static readonly DependencyProperty AppointmentsDeferredRenderingRangeProperty;
		public static readonly DependencyProperty IsAppointmentsOpacityAnimationEnabledProperty;
		/// <summary>
		/// While this lock is held, CanIntersectWithVisibleIntervals returns false; it is taken
		/// through LockSelectionIntersectionWithVisibleInterval and released by disposing the
		/// returned handle.
		/// </summary>
		readonly Locker validateSelectionByVisibleIntervalLocker;
		/// <summary>
		/// Guards the two paths that touch FirstVisibleResourceIndex, SetFirstVisibleResourceIndex
		/// and the property's change callback, which both run their work through
		/// DoLockedActionIfNotLocked on this single locker.
		/// </summary>
		readonly Locker firstVisibleResourceIndexLocker;
		readonly SchedulerHitInfoBuilder hitInfoBuilder;
		readonly NavigationButtonsCalculator navigationButtonsCalculator;
		/// <summary>
		/// Appointments of the current layout, loaded per interval through the virtual
		/// GetCachedAppointments(DateTimeRange) and queried by interval and resource id.
		/// </summary>
		readonly AppointmentsCache layoutAppointmentsCache;
		/// <summary>
		/// Date ranges of the current visible intervals, rebuilt in UpdateLayoutAppointments and
		/// shared with the cache and the navigation buttons calculator.
		/// </summary>
		readonly List<DateTimeRange> layoutAppointmentsIntervals;
		/// <summary>
		/// Holds the one-way binding that feeds the public visible-intervals collection;
		/// CreateVisibleIntervals disposes it before creating a replacement.
		/// </summary>
		IDisposable visibleIntervalsBinding;
		public Visibility ActualResourceNavigatorVisibility {
			get { return (Visibility)GetValue(ActualResourceNavigatorVisibilityProperty); }
			private set { SetValue(ActualResourceNavigatorVisibilityPropertyKey, value); }
		}
		public ScrollBarVisibility ActualHorizontalScrollBarVisibility {
			get { return (ScrollBarVisibility)GetValue(ActualHorizontalScrollBarVisibilityProperty); }
			private set { SetValue(ActualHorizontalScrollBarVisibilityPropertyKey, value); }
		}
		public ScrollBarVisibility ActualVerticalScrollBarVisibility {
			get { return (ScrollBarVisibility)GetValue(ActualVerticalScrollBarVisibilityProperty); }
			private set { SetValue(ActualVerticalScrollBarVisibilityPropertyKey, value); }
		}
		public ScrollBarVisibility HorizontalScrollBarVisibility {
			get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
			set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
		}
		public ScrollBarVisibility VerticalScrollBarVisibility {
			get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
			set { SetValue(VerticalScrollBarVisibilityProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentStatus")]
		public bool ShowAppointmentStatus {
			get { return (bool)GetValue(ShowAppointmentStatusProperty); }
			set { SetValue(ShowAppointmentStatusProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentInterval")]
		public bool ShowAppointmentInterval {
			get { return (bool)GetValue(ShowAppointmentIntervalProperty); }
			set { SetValue(ShowAppointmentIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentLocation")]
		public bool ShowAppointmentLocation {
			get { return (bool)GetValue(ShowAppointmentLocationProperty); }
			set { SetValue(ShowAppointmentLocationProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentDescription")]
		public bool ShowAppointmentDescription {
			get { return (bool)GetValue(ShowAppointmentDescriptionProperty); }
			set { SetValue(ShowAppointmentDescriptionProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentArrowImages")]
		public bool ShowAppointmentArrowImages {
			get { return (bool)GetValue(ShowAppointmentArrowImagesProperty); }
			set { SetValue(ShowAppointmentArrowImagesProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentRecurrenceImage")]
		public bool ShowAppointmentRecurrenceImage {
			get { return (bool)GetValue(ShowAppointmentRecurrenceImageProperty); }
			set { SetValue(ShowAppointmentRecurrenceImageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowAppointmentReminderImage")]
		public bool ShowAppointmentReminderImage {
			get { return (bool)GetValue(ShowAppointmentReminderImageProperty); }
			set { SetValue(ShowAppointmentReminderImageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseAppointmentIntervalStringFormat")]
		public string AppointmentIntervalStringFormat {
			get { return (string)GetValue(AppointmentIntervalStringFormatProperty); }
			set { SetValue(AppointmentIntervalStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseAppointmentFullIntervalStringFormat")]
		public string AppointmentFullIntervalStringFormat {
			get { return (string)GetValue(AppointmentFullIntervalStringFormatProperty); }
			set { SetValue(AppointmentFullIntervalStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseAppointmentLeftArrowTextStringFormat")]
		public string AppointmentLeftArrowTextStringFormat {
			get { return (string)GetValue(AppointmentLeftArrowTextStringFormatProperty); }
			set { SetValue(AppointmentLeftArrowTextStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseAppointmentRightArrowTextStringFormat")]
		public string AppointmentRightArrowTextStringFormat {
			get { return (string)GetValue(AppointmentRightArrowTextStringFormatProperty); }
			set { SetValue(AppointmentRightArrowTextStringFormatProperty, value); }
		}
		public MoreButtonVisibility MoreButtonsVisibility {
			get { return (MoreButtonVisibility)GetValue(MoreButtonsVisibilityProperty); }
			set { SetValue(MoreButtonsVisibilityProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseNavigationButtonsVisibility")]
		public NavigationButtonVisibility NavigationButtonsVisibility {
			get { return (NavigationButtonVisibility)GetValue(NavigationButtonsVisibilityProperty); }
			set { SetValue(NavigationButtonsVisibilityProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowDayHeaders")]
		public bool ShowDayHeaders {
			get { return (bool)GetValue(ShowDayHeadersProperty); }
			set { SetValue(ShowDayHeadersProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowResourceHeaders")]
		public bool ShowResourceHeaders {
			get { return (bool)GetValue(ShowResourceHeadersProperty); }
			set { SetValue(ShowResourceHeadersProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseShowResourceNavigator")]
		public bool ShowResourceNavigator {
			get { return (bool)GetValue(ShowResourceNavigatorProperty); }
			set { SetValue(ShowResourceNavigatorProperty, value); }
		}
		public double GroupSeparatorSize {
			get { return (double)GetValue(GroupSeparatorSizeProperty); }
			set { SetValue(GroupSeparatorSizeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseResourcesPerPage")]
		public double ResourcesPerPage {
			get { return (double)GetValue(ResourcesPerPageProperty); }
			set { SetValue(ResourcesPerPageProperty, value); }
		}
		public double FirstVisibleResourceIndex {
			get { return (double)GetValue(FirstVisibleResourceIndexProperty); }
			set { SetValue(FirstVisibleResourceIndexProperty, value); }
		}
		public Style DateHeaderStyle {
			get { return (Style)GetValue(DateHeaderStyleProperty); }
			set { SetValue(DateHeaderStyleProperty, value); }
		}
		public DataTemplate DateHeaderContentTemplate {
			get { return (DataTemplate)GetValue(DateHeaderContentTemplateProperty); }
			set { SetValue(DateHeaderContentTemplateProperty, value); }
		}
		public DataTemplateSelector DateHeaderContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(DateHeaderContentTemplateSelectorProperty); }
			set { SetValue(DateHeaderContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseResourceHeaderStyle")]
		public Style ResourceHeaderStyle {
			get { return (Style)GetValue(ResourceHeaderStyleProperty); }
			set { SetValue(ResourceHeaderStyleProperty, value); }
		}
		public DataTemplate ResourceHeaderContentTemplate {
			get { return (DataTemplate)GetValue(ResourceHeaderContentTemplateProperty); }
			set { SetValue(ResourceHeaderContentTemplateProperty, value); }
		}
		public DataTemplateSelector ResourceHeaderContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(ResourceHeaderContentTemplateSelectorProperty); }
			set { SetValue(ResourceHeaderContentTemplateSelectorProperty, value); }
		}
		public DoubleAnimation AppointmentsOpacityAnimation {
			get { return (DoubleAnimation)GetValue(AppointmentsOpacityAnimationProperty); }
			set { SetValue(AppointmentsOpacityAnimationProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseAppointmentsDeferredRendering")]
		public bool AppointmentsDeferredRendering {
			get { return (bool)GetValue(AppointmentsDeferredRenderingProperty); }
			set { SetValue(AppointmentsDeferredRenderingProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("SchedulerViewBaseAppointmentsDeferredRenderingRange")]
		public int AppointmentsDeferredRenderingRange {
			get { return (int)GetValue(AppointmentsDeferredRenderingRangeProperty); }
			set { SetValue(AppointmentsDeferredRenderingRangeProperty, value); }
		}
		public bool IsAppointmentsOpacityAnimationEnabled {
			get { return (bool)GetValue(IsAppointmentsOpacityAnimationEnabledProperty); }
			set { SetValue(IsAppointmentsOpacityAnimationEnabledProperty, value); }
		}
		static SchedulerViewBase() {
			// The string-format properties are validated and coerced through FormatHelper. Changes
			// to the scroll bar settings and ShowResourceNavigator recompute the actual
			// visibilities, and the more-button and navigation-button settings queue their own
			// apply actions. A new FirstVisibleResourceIndex goes to
			// OnFirstVisibleResourceIndexChanged.
			DependencyPropertyRegistrator<SchedulerViewBase>.New()
			.RegisterReadOnly(x => x.ActualHorizontalScrollBarVisibility, out ActualHorizontalScrollBarVisibilityPropertyKey, out ActualHorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto)
			.RegisterReadOnly(x => x.ActualVerticalScrollBarVisibility, out ActualVerticalScrollBarVisibilityPropertyKey, out ActualVerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto)
			.RegisterReadOnly(x => x.ActualResourceNavigatorVisibility, out ActualResourceNavigatorVisibilityPropertyKey, out ActualResourceNavigatorVisibilityProperty, Visibility.Visible)
			.Register(x => x.HorizontalScrollBarVisibility, out HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, x => x.UpdateActualScrollBarVisibilities())
			.Register(x => x.VerticalScrollBarVisibility, out VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, x => x.UpdateActualScrollBarVisibilities())
			.Register(x => x.ShowAppointmentStatus, out ShowAppointmentStatusProperty, true)
			.Register(x => x.ShowAppointmentInterval, out ShowAppointmentIntervalProperty, false)
			.Register(x => x.ShowAppointmentLocation, out ShowAppointmentLocationProperty, true)
			.Register(x => x.ShowAppointmentDescription, out ShowAppointmentDescriptionProperty, false)
			.Register(x => x.ShowAppointmentArrowImages, out ShowAppointmentArrowImagesProperty, false)
			.Register(x => x.ShowAppointmentRecurrenceImage, out ShowAppointmentRecurrenceImageProperty, true)
			.Register(x => x.ShowAppointmentReminderImage, out ShowAppointmentReminderImageProperty, true)
			.Register(x => x.AppointmentIntervalStringFormat, out AppointmentIntervalStringFormatProperty, FormatHelper.AppointmentIntervalStringFormat, (x, d, v) => FormatHelper.ValidateAppointmentIntervalStringFormat(v), (x, v) => FormatHelper.CoerceAppointmentIntervalStringFormat(v))
			.Register(x => x.AppointmentFullIntervalStringFormat, out AppointmentFullIntervalStringFormatProperty, FormatHelper.AppointmentFullIntervalStringFormat, (x, d, v) => FormatHelper.ValidateAppointmentFullIntervalStringFormat(v), (x, v) => FormatHelper.CoerceAppointmentFullIntervalStringFormat(v))
			.Register(x => x.AppointmentLeftArrowTextStringFormat, out AppointmentLeftArrowTextStringFormatProperty, FormatHelper.AppointmentLeftArrowTextStringFormat, (x, d, v) => FormatHelper.ValidateAppointmentLeftArrowTextStringFormat(v), (x, v) => FormatHelper.CoerceAppointmentLeftArrowTextStringFormat(v))
			.Register(x => x.AppointmentRightArrowTextStringFormat, out AppointmentRightArrowTextStringFormatProperty, FormatHelper.AppointmentRightArrowTextStringFormat, (x, d, v) => FormatHelper.ValidateAppointmentRightArrowTextStringFormat(v), (x, v) => FormatHelper.CoerceAppointmentRightArrowTextStringFormat(v))
			.Register(x => x.MoreButtonsVisibility, out MoreButtonsVisibilityProperty, MoreButtonVisibility.Auto, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.UpdateMoreButtons))
			.Register(x => x.NavigationButtonsVisibility, out NavigationButtonsVisibilityProperty, NavigationButtonVisibility.Auto, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.UpdateNavigationButtons))
			.Register(x => x.ShowDayHeaders, out ShowDayHeadersProperty, true)
			.Register(x => x.ShowResourceHeaders, out ShowResourceHeadersProperty, true)
			.Register(x => x.ShowResourceNavigator, out ShowResourceNavigatorProperty, true, x => x.UpdateActualScrollBarVisibilities())
			.Register(x => x.GroupSeparatorSize, out GroupSeparatorSizeProperty, 2.0)
			.Register(x => x.ResourcesPerPage, out ResourcesPerPageProperty, 0.0)
			.Register(x => x.FirstVisibleResourceIndex, out FirstVisibleResourceIndexProperty, 0.0, (x, oldValue, newValue) => x.OnFirstVisibleResourceIndexChanged(oldValue, newValue))
			.Register(x => x.DateHeaderStyle, out DateHeaderStyleProperty, (Style)null)
			.Register(x => x.DateHeaderContentTemplate, out DateHeaderContentTemplateProperty, (DataTemplate)null)
			.Register(x => x.DateHeaderContentTemplateSelector, out DateHeaderContentTemplateSelectorProperty, (DataTemplateSelector)null)
			.Register(x => x.ResourceHeaderStyle, out ResourceHeaderStyleProperty, (Style)null)
			.Register(x => x.ResourceHeaderContentTemplate, out ResourceHeaderContentTemplateProperty, (DataTemplate)null)
			.Register(x => x.ResourceHeaderContentTemplateSelector, out ResourceHeaderContentTemplateSelectorProperty, (DataTemplateSelector)null)
			.Register(x => x.AppointmentsOpacityAnimation, out AppointmentsOpacityAnimationProperty, (DoubleAnimation)null)
			.Register(x => x.AppointmentsDeferredRendering, out AppointmentsDeferredRenderingProperty, false)
			.Register(x => x.AppointmentsDeferredRenderingRange, out AppointmentsDeferredRenderingRangeProperty, 7)
			.Register(x => x.IsAppointmentsOpacityAnimationEnabled, out IsAppointmentsOpacityAnimationEnabledProperty, false);
		}
		/// <summary>
		/// The cache factory lambda takes one argument, so it binds to the protected virtual
		/// GetCachedAppointments(DateTimeRange), and a subclass override changes what the cache
		/// loads.
		/// </summary>
		protected SchedulerViewBase()
			: base() {
			this.validateSelectionByVisibleIntervalLocker = new Locker();
			this.firstVisibleResourceIndexLocker = new Locker();
			this.visibleIntervalsBinding = null;
			this.hitInfoBuilder = new SchedulerHitInfoBuilder();
			this.layoutAppointmentsCache = new AppointmentsCache(x => GetCachedAppointments(x));
			this.layoutAppointmentsIntervals = new List<DateTimeRange>();
			this.navigationButtonsCalculator = new NavigationButtonsCalculator();
		}
		/// <summary>
		/// Set only while a start or limit-interval change is being processed, and reset to null
		/// afterwards. A non-null value makes OnLimitIntervalChanged return at once and makes
		/// OnStartChanged skip its own coercion.
		/// </summary>
		internal ILimitIntervalCalculator LimitIntervalCalculator { get; set; }
		/// <summary>
		/// These accessors return null, or the registered default value of the matching
		/// SchedulerControl property, when no scheduler is attached.
		/// </summary>
		internal TimeZoneInfo TimeZone { get { return Scheduler == null ? null : Scheduler.ActualTimeZone; } }
		internal virtual IList<ResourceItem> VisibleResources { get { return Scheduler == null ? null : Scheduler.VisibleResources; } }
		internal virtual TimeInterval SelectedInterval { get { return Scheduler == null ? null : Scheduler.Return(x => x.SelectedInterval.ToTimeInterval(), () => TimeInterval.Empty); } }
		internal virtual ResourceItem SelectedResource { get { return Scheduler == null ? null : Scheduler.Return(x => x.SelectedResource, () => ResourceItemEmpty.Resource); } }
		internal virtual TimeSpanRange ActualWorkTime {
			// Without a scheduler, this is the default value registered for
			// SchedulerControl.WorkTimeProperty, not a value computed here.
			get { return Scheduler == null ? (TimeSpanRange)SchedulerControl.WorkTimeProperty.DefaultMetadata.DefaultValue : Scheduler.WorkTime; }
		}
		/// <summary>
		/// Queries the cache across every current layout interval, limited to the ids of the
		/// scheduler's visible resources; it is null when no scheduler is attached.
		/// </summary>
		internal IEnumerable<AppointmentItem> AllCachedAppointments {
			get { return Scheduler == null ? null : layoutAppointmentsCache.GetAppointments(layoutAppointmentsIntervals, Scheduler.ResourceItems.VisibleResources.Select(x => x.Id).ToList()); }
		}
		internal override HitInfoBuilderBase HitInfoBuilder {
			get { return hitInfoBuilder; }
		}
		/// <summary>
		/// True only when the scheduler uses a custom limit interval and the view's visible
		/// intervals exist and span a non-zero duration.
		/// </summary>
		internal bool HasLimitInterval {
			get { return Scheduler.IsCustomLimitInterval && InnerActualVisibleIntervals != null && InnerActualVisibleIntervals.Duration != TimeSpan.Zero; }
		}
		internal SchedulerGroupType GroupType {
			get { return Scheduler == null ? (SchedulerGroupType)SchedulerControl.GroupTypeProperty.DefaultMetadata.DefaultValue : Scheduler.GroupType; }
		}
		/// <summary>
		/// The single range spanned by the view's whole visible-interval collection.
		/// </summary>
		internal override DateTimeRange VisibleInterval { get { return InnerActualVisibleIntervals.Interval.ToDateTimeRange(); } }
		protected abstract bool IsRightCellContextMenuPlacementMode { get; }
		internal abstract TimeIntervalCollection InnerActualVisibleIntervals { get; }
		/// <summary>
		/// Computes a new interval collection for the given start without applying it; Update and
		/// UpdateVisibleIntervals apply the result.
		/// </summary>
		internal abstract TimeIntervalCollection CalculateVisibleIntervals(DateTime start);
		internal abstract ITimeScale GetBaseTimeScale();
		internal abstract AppointmentResizeController CreateResizeController();
		internal abstract DateTimeRange CreateDefaultSelectedInterval();
		internal abstract void MoveSelection(SelectionAction direction, bool continueSelection);
		protected abstract void OnStartChangedCore(DateTime newValue);
		internal abstract void NavigateNextInterval();
		internal abstract void NavigatePrevInterval();
		/// <summary>
		/// There are three paths. Intervals together with resources: refresh group type and
		/// resources, then recalculate from Scheduler.Start and update both selection controllers.
		/// Intervals alone: recalculate from Scheduler.Start. Resources alone: keep the scheduler's
		/// current intervals and update only the resource-based appointment selection.
		/// </summary>
		internal override void Update(UpdateActions actions) {
			if (Scheduler == null)
				return;
			if (actions.Contains(UpdateActions.UpdateIntervals)) {
				// With UpdateIntervals requested, an inactive view or a scheduler without visible
				// intervals does nothing, even when UpdateResources is also set.
				if (!IsActive || Scheduler.InnerVisibleIntervals == null)
					return;
				if (actions.Contains(UpdateActions.UpdateResources)) {
					// Runs first so that the interval calculation and the controller updates below
					// read the refreshed group type and resource list.
					Scheduler.UpdateActualGroupTypeAndVisibleResources();
					TimeIntervalCollection visibleIntervals = CalculateVisibleIntervals(Scheduler.Start);
					UpdateInnerVisibleWorkTime(visibleIntervals);
					UpdateVisibleIntervals(visibleIntervals);
					UpdateCellSelectionController();
					UpdateAppointmentSelectionControllerByIntervals();
					UpdateAppointmentSelectionControllerByResources();
				}
				else
					UpdateVisibleIntervals(Scheduler.Start);
			}
			else if (actions.Contains(UpdateActions.UpdateResources)) {
				// The intervals are not recalculated here; the scheduler's current collection is
				// passed to the subclass hooks as it stands.
				Scheduler.UpdateActualGroupTypeAndVisibleResources();
				TimeIntervalCollection visibleIntervals = Scheduler.InnerVisibleIntervals;
				UpdateInnerVisibleWorkTime(visibleIntervals);
				UpdateVisibleIntervalsAfterUpdateVisibleResources(visibleIntervals);
				UpdateCellSelectionController();
				UpdateAppointmentSelectionControllerByResources();
			}
		}
		/// <summary>
		/// Coerces the new start only when a limit interval is active and no coercion is already in
		/// progress. If CoerceStart returns a different date, that date is written back to
		/// Scheduler.Start and used for the rest of the method.
		/// </summary>
		internal void OnStartChanged() {
			DateTime currentStart = Scheduler.Start;
			if (HasLimitInterval && LimitIntervalCalculator == null) {
				LimitIntervalCalculator = LimitIntervalHelper.CreateLimitIntervalCalculator(Scheduler);
				DateTime coercedStart = LimitIntervalCalculator.CoerceStart(currentStart);
				if (currentStart != coercedStart) {
					Scheduler.Start = coercedStart;
					currentStart = coercedStart;
				}
			}
			// This gets the coerced start when coercion ran. The calculator is
			// then cleared, so every later start change builds a new one from the current limit.
			OnStartChangedCore(currentStart);
			LimitIntervalCalculator = null;
			// Intervals are recalculated from the final start before VisibleIntervalsChanged is
			// queued, so anything handling that action sees the new intervals.
			Update(UpdateActions.UpdateIntervals);
			QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
		}
		/// <summary>
		/// Creates the calculator, trims selected appointments to the limit, then takes one of
		/// three exits. A start that must move is handed to VisibleIntervalsHelper with the coerced
		/// selection. A selection that must shrink is pushed to the cell selection. Otherwise the
		/// start is re-applied as in OnStartChanged. Every exit resets the calculator.
		/// </summary>
		internal void OnLimitIntervalChanged() {
			// Also returns when a calculator already exists, meaning a start or limit change is
			// already being processed.
			if (!HasLimitInterval || LimitIntervalCalculator != null)
				return;
			LimitIntervalCalculator = LimitIntervalHelper.CreateLimitIntervalCalculator(Scheduler);
			DateTime currentStart = Scheduler.Start;
			DateTime coercedStart = LimitIntervalCalculator.CoerceStart(currentStart);
			DateTimeRange currentSelectedInterval = Scheduler.SelectedInterval;
			DateTimeRange coercedSelection = LimitIntervalHelper.CoerceSelectedInterval(this, currentSelectedInterval);
			// Runs before any branch, so selected appointments are trimmed to the limit interval
			// even when start and selection need no change.
			Scheduler.AppointmentSelectionController.UpdateSelectedAppointmentsByInterval(Scheduler.LimitInterval.ToTimeInterval());
			if (coercedStart != currentStart) {
				VisibleIntervalsHelper.Update(this, coercedStart, coercedSelection);
				LimitIntervalCalculator = null;
				return;
			}
			if (coercedSelection != currentSelectedInterval) {
				Scheduler.UpdateCellSelection(coercedSelection);
				LimitIntervalCalculator = null;
				return;
			}
			OnStartChangedCore(coercedStart);
			LimitIntervalCalculator = null;
			Update(UpdateActions.UpdateIntervals);
			QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
		}
		/// <summary>
		/// The result depends only on whether the lock is held; the selection argument plays no
		/// part in it.
		/// </summary>
		internal bool CanIntersectWithVisibleIntervals(DateTimeRange selection) {
			return !validateSelectionByVisibleIntervalLocker.IsLocked;
		}
		/// <summary>
		/// Clips the selection to the overall span returned by GetVisibleRange.
		/// </summary>
		internal virtual DateTimeRange IntersectWithVisibleIntervals(DateTimeRange selection) {
			return GetVisibleRange().Intersect(selection);
		}
		/// <summary>
		/// Writes the property inside the shared locker, which OnFirstVisibleResourceIndexChanged
		/// also uses for its push to the visual data.
		/// </summary>
		internal void SetFirstVisibleResourceIndex(double value) {
			firstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => {
				FirstVisibleResourceIndex = value;
			});
		}
		/// <summary>
		/// The same sequence as Update's interval-only path: calculate, adjust work time, apply,
		/// then refresh cell and appointment selection. Work time is adjusted before the intervals
		/// are applied.
		/// </summary>
		internal void UpdateVisibleIntervals(DateTime start) {
			TimeIntervalCollection visibleIntervals = CalculateVisibleIntervals(start);
			UpdateInnerVisibleWorkTime(visibleIntervals);
			UpdateVisibleIntervals(visibleIntervals);
			UpdateCellSelectionController();
			UpdateAppointmentSelectionControllerByIntervals();
		}
		/// <summary>
		/// Dispose the returned handle to release the lock; until then,
		/// CanIntersectWithVisibleIntervals reports false.
		/// </summary>
		internal IDisposable LockSelectionIntersectionWithVisibleInterval() {
			return validateSelectionByVisibleIntervalLocker.Lock();
		}
		/// <summary>
		/// With no selected appointments, the target is the selected cell. With a selection, a
		/// selected visible appointment is tried first and the selected cell second, but only if
		/// the appointment container is found.
		/// </summary>
		internal override void SetContextMenuPlacementTarget() {
			if (Scheduler.SelectedAppointments.Count == 0) {
				// Unlocks the context menu and clears the previous placement before the search, so
				// settings from an earlier call do not carry over.
				SetupContextMenuPlacementTarget();
				if (SetContextMenuPlacementTargetFromCell())
					return;
			}
			else {
				var container = TryGetAppointmentContainer();
				if (container != null) {
					SetupContextMenuPlacementTarget();
					if (SetContextMenuPlacementTargetFromAppointment(container) || SetContextMenuPlacementTargetFromCell())
						return;
				}
			}
			// Reached when no target was set, including when the appointment container is missing;
			// the context menu is then locked.
			Scheduler.ContextMenuLocker.Lock();
		}
		/// <summary>
		/// Both actions may arrive in one call; the clear step runs first, so the update step
		/// refills a freshly emptied cache.
		/// </summary>
		internal override void UpdateLayoutAppointments(SchedulerChangeActions actions) {
			if (actions.Contains(SchedulerChangeActions.ClearLayoutAppointments)) {
				((ViewVisualData)VisualData).ClearCells();
				layoutAppointmentsCache.Clear();
				// The new appointment of the open in-place editor stays in the layout.
				AppointmentItem inplaceAppointment = Scheduler.InplaceEditorController.LayoutContextAppointment;
				// Only an appointment absent from AppointmentItems is re-added as a temporary
				// item.
				if (inplaceAppointment != null && !Scheduler.AppointmentItems.Contains(inplaceAppointment))
					layoutAppointmentsCache.AddTemporaryItem(inplaceAppointment);
				navigationButtonsCalculator.Clear();
			}
			if (actions.Contains(SchedulerChangeActions.UpdateLayoutAppointments)) {
				// When the view has no visible intervals, the list stays empty, the navigation
				// viewport is left unchanged and the cache is updated with no intervals.
				layoutAppointmentsIntervals.Clear();
				if (InnerActualVisibleIntervals != null) {
					layoutAppointmentsIntervals.AddRange(InnerActualVisibleIntervals.Select(x => x.ToDateTimeRange()));
					navigationButtonsCalculator.UpdateViewport(InnerActualVisibleIntervals.Interval.ToDateTimeRange());
				}
				layoutAppointmentsCache.UpdateIntervals(layoutAppointmentsIntervals);
				ViewVisualData visualData = (ViewVisualData)VisualData;
				// Cells are processed before the appointments are invalidated.
				visualData.ProcessCells();
				visualData.InvalidateAppointments();
			}
		}
		internal void AddInplaceAppointment(AppointmentItem appointment) {
			// Registers the appointment as a temporary cache item and reprocesses cells for that
			// one appointment only.
			layoutAppointmentsCache.AddTemporaryItem(appointment);
			((ViewVisualData)VisualData).ProcessCells(appointment);
		}
		internal void RemoveInplaceAppointment(AppointmentItem appointment) {
			// Mirrors AddInplaceAppointment: drops the temporary item and reprocesses that
			// appointment's cells.
			layoutAppointmentsCache.RemoveTemporaryItem(appointment);
			((ViewVisualData)VisualData).ProcessCells(appointment);
		}
		/// <summary>
		/// The point is given in scheduler coordinates and translated into each
		/// SchedulerScrollViewer under the root. The bounds are inclusive, so for a 200×100 viewer
		/// a translated (200, 50) counts as inside and (-1, 50) does not.
		/// </summary>
		internal bool CheckHasScrollViewer(Point point) {
			var scrollViewers = LayoutTreeHelper.GetVisualChildren(Scheduler.schedulerRoot).OfType<SchedulerScrollViewer>();
			foreach (var viewer in scrollViewers) {
				Point translatedPoint = Scheduler.TranslatePoint(point, viewer);
				if (translatedPoint.X >= 0 && translatedPoint.Y >= 0 && translatedPoint.Y <= viewer.ActualHeight && translatedPoint.X <= viewer.ActualWidth)
					return true;
			}
			return false;
		}
		/// <summary>
		/// A null cache or interval list returns before clearing anything. Otherwise the cache is
		/// cleared and one pass per resource is made, or a single pass with the empty resource when
		/// there are none. For example, 2 resources and 7 intervals raise CustomWorkTime 14 times.
		/// </summary>
		internal void CalculateWorkTimes(CustomWorkTimesCacheBase cache, IList<TimeInterval> intervals, IList<ResourceItem> resources) {
			if (cache == null || intervals == null)
				return;
			cache.Clear();
			if (resources == null || resources.Count == 0) {
				CacheRangesFromIntervals(cache, intervals, ResourceItemEmpty.Resource);
				return;
			}
			int count = resources.Count;
			for (int i = 0; i < count; i++) {
				CacheRangesFromIntervals(cache, intervals, resources[i]);
			}
		}
		/// <summary>
		/// Returns TimeSpanRange.Zero for a day outside workDays; every work day gets the
		/// scheduler's single WorkTime.
		/// </summary>
		internal TimeSpanRange GetActualWorkTime(DateTime baseDate, WeekDays workDays) {
			if (!DaysHelper.IsWorkDay(baseDate.DayOfWeek, workDays))
				return TimeSpanRange.Zero;
			return Scheduler.WorkTime;
		}
		/// <summary>
		/// The resource must be non-null because its Id is read. With a scheduler attached,
		/// appointments are further filtered by CheckValidAppointmentVisibleResources.
		/// </summary>
		internal IEnumerable<AppointmentItem> GetCachedAppointments(DateTimeRange interval, ResourceItem resource) {
			var appointments = layoutAppointmentsCache.GetAppointments(interval, resource.Id);
			return Scheduler == null ? appointments : appointments.Where(a => Scheduler.CheckValidAppointmentVisibleResources(a));
		}
		/// <summary>
		/// Reads the cache and interval list as UpdateLayoutAppointments last left them.
		/// </summary>
		internal void CreateNavigationCommands(IEnumerable<IntervalResourceViewModel> viewModels) {
			navigationButtonsCalculator.CreateCommands(Scheduler, viewModels, NavigationButtonsVisibility, layoutAppointmentsCache, layoutAppointmentsIntervals);
		}
		/// <summary>
		/// Loader used by the layout cache for one interval; overriding it changes which
		/// appointments the whole view lays out.
		/// </summary>
		protected virtual List<AppointmentItem> GetCachedAppointments(DateTimeRange clientInterval) {
			return Scheduler.AppointmentItems.TreeController.GetAppointments(clientInterval, true, true);
		}
		/// <summary>
		/// Raises CustomWorkTime once per interval with WorkTime pre-filled by GetActualWorkTime,
		/// then stores the ranges that CreateWorkTimes picks from the handler's result. WorkDays is
		/// read once for the loop.
		/// </summary>
		void CacheRangesFromIntervals(CustomWorkTimesCacheBase cache, IList<TimeInterval> intervals, ResourceItem resource) {
			int count = intervals.Count;
			WeekDays workDays = Scheduler.WorkDays;
			for (int i = 0; i < count; i++) {
				DateTimeRange dateTimeRange = intervals[i].ToDateTimeRange();
				CustomWorkTimeEventArgs args = new CustomWorkTimeEventArgs(dateTimeRange, resource);
				TimeSpanRange defaultWorkTime = GetActualWorkTime(dateTimeRange.Start, workDays);
				args.WorkTime = defaultWorkTime;
				Scheduler.RaiseCustomWorkTime(args);
				cache.AddRanges(dateTimeRange, resource, CreateWorkTimes(args, defaultWorkTime));
			}
		}
		/// <summary>
		/// A non-empty WorkTimes list wins. Otherwise a valid WorkTime is used, and an invalid one
		/// falls back to the default. For example, a handler that sets an invalid WorkTime on a
		/// work day yields the scheduler's WorkTime.
		/// </summary>
		IEnumerable<TimeSpanRange> CreateWorkTimes(CustomWorkTimeEventArgs args, TimeSpanRange defaultWorkTime) {
			IEnumerable<TimeSpanRange> workTimes = args.WorkTimes;
			if (workTimes != null && workTimes.Count() > 0) {
				return workTimes;
			}
			TimeSpanRange workTime = args.WorkTime;
			return workTime.IsValid
				? new List<TimeSpanRange> { workTime }
				: new List<TimeSpanRange> { defaultWorkTime };
		}
		void SetupContextMenuPlacementTarget() {
			Scheduler.ContextMenuLocker.Unlock();
			Scheduler.schedulerRoot.ClearValue(BarManager.DXContextMenuPlacementProperty);
			Scheduler.schedulerRoot.ClearValue(BarManager.DXContextMenuPlacementTargetProperty);
		}
		/// <summary>
		/// Returns the content of the scroll viewer of the first ViewControlBase under the root, or
		/// null when either is missing.
		/// </summary>
		FrameworkElement TryGetAppointmentContainer() {
			var viewControlBase = LayoutHelper.FindElement(Scheduler.schedulerRoot, e => e is ViewControlBase) as ViewControlBase;
			if (viewControlBase == null)
				return null;
			var scrollViewer = viewControlBase.ScrollViewer;
			if (scrollViewer == null)
				return null;
			return scrollViewer.Content as FrameworkElement;
		}
		/// <summary>
		/// Allows only the appointment context menu and targets the first matching appointment
		/// control.
		/// </summary>
		bool SetContextMenuPlacementTargetFromAppointment(FrameworkElement container) {
			var element = LayoutHelper.FindElement(Scheduler.schedulerRoot, e => ContextMenuAppointmentControlPredicate(e, container));
			if (element == null)
				return false;
			AllowContextMenu(ContextMenuType.AppointmentContextMenu);
			SetContextMenuPlacementTargetCore(element);
			return true;
		}
		/// <summary>
		/// An all-day appointment skips the geometry test. Any other appointment must intersect the
		/// container's visible area, so selected appointments scrolled out of view are not chosen.
		/// </summary>
		bool ContextMenuAppointmentControlPredicate(FrameworkElement element, FrameworkElement container) {
			if (!(element is AppointmentControl))
				return false;
			AppointmentControl appointmentControl = (AppointmentControl)element;
			return appointmentControl != null && appointmentControl.IsSelected && appointmentControl.IsVisible
				&& (appointmentControl.ViewModel.Appointment.AllDay || CheckIntersectWith(appointmentControl, container));
		}
		bool ContextMenuCellControlPredicate(FrameworkElement element) {
			if (!(element is CellControl))
				return false;
			CellControl cellControl = (CellControl)element;
			return cellControl != null && cellControl.IsSelected;
		}
		/// <summary>
		/// Allows the cell and time-ruler menus. Right-side placement is set only when the subclass
		/// asks for it and the view is ungrouped or shows fewer than two resources; otherwise the
		/// placement cleared during setup stays cleared.
		/// </summary>
		protected virtual bool SetContextMenuPlacementTargetFromCell() {
			var element = LayoutHelper.FindElement(Scheduler.schedulerRoot, e => ContextMenuCellControlPredicate(e));
			if (element == null)
				return false;
			AllowContextMenu(ContextMenuType.CellContextMenu, ContextMenuType.TimeRulerContextMenu);
			if (Scheduler.ActualGroupType == SchedulerGroupType.None || VisibleResources.Count < 2) {
				if (IsRightCellContextMenuPlacementMode) {
					BarManager.SetDXContextMenuPlacement(Scheduler.schedulerRoot, PlacementMode.Right);
				}
			}
			SetContextMenuPlacementTargetCore(element);
			return true;
		}
		protected void AllowContextMenu(params ContextMenuType[] types) {
			Scheduler.ContextMenuLocker.AllowedContextMenuTypes = types;
		}
		protected void SetContextMenuPlacementTargetCore(UIElement value) {
			BarManager.SetDXContextMenuPlacementTarget(Scheduler.schedulerRoot, value);
		}
		/// <summary>
		/// Transforms the element's render bounds into container coordinates and tests them against
		/// the container's own size. For a container 300 high, an element spanning y 320 to 360
		/// does not intersect, while one whose edge touches y 300 does.
		/// </summary>
		bool CheckIntersectWith(UIElement element, FrameworkElement container) {
			Size size = element.RenderSize;
			Rect rect = element.TransformToAncestor(container).TransformBounds(new Rect(0, 0, size.Width, size.Height));
			Rect parentRect = new Rect(0, 0, container.ActualWidth, container.ActualHeight);
			return parentRect.IntersectsWith(rect);
		}
		protected DateTimeRange GetVisibleRange() {
			return InnerActualVisibleIntervals.Interval.ToDateTimeRange();
		}
		/// <summary>
		/// Copies the computed intervals into the scheduler's InnerVisibleIntervals; subclasses may
		/// override how they are applied.
		/// </summary>
		internal virtual void UpdateVisibleIntervals(TimeIntervalCollection visibleIntervals) {
			VisibleIntervalsHelper.Update(visibleIntervals, Scheduler.InnerVisibleIntervals);
		}
		/// <summary>
		/// Empty by default; Update and UpdateVisibleIntervals call it with the new intervals just
		/// before they are applied.
		/// </summary>
		internal virtual void UpdateInnerVisibleWorkTime(TimeIntervalCollection visibleIntervals) {
		}
		/// <summary>
		/// Empty by default; called in Update's resources-only path in place of applying intervals.
		/// </summary>
		internal virtual void UpdateVisibleIntervalsAfterUpdateVisibleResources(TimeIntervalCollection visibleIntervals) {
		}
		/// <summary>
		/// Pushes the scheduler's current selected interval and resource back into the cell
		/// selection controller after intervals or resources change.
		/// </summary>
		internal virtual void UpdateCellSelectionController() {
			Scheduler.CellSelectionController.SetSelection(Scheduler.SelectedInterval, Scheduler.SelectedResource);
		}
		internal virtual void UpdateAppointmentSelectionControllerByIntervals() {
			Scheduler.AppointmentSelectionController.UpdateSelectedAppointmentsByIntervals(Scheduler.InnerVisibleIntervals);
		}
		internal virtual void UpdateAppointmentSelectionControllerByResources() {
			Scheduler.AppointmentSelectionController.UpdateSelectedAppointmentsByResources(Scheduler.VisibleResources);
		}
		/// <summary>
		/// Does nothing before visual data exists, and otherwise runs through the locker it shares
		/// with SetFirstVisibleResourceIndex.
		/// </summary>
		void OnFirstVisibleResourceIndexChanged(object oldValue, object newValue) {
			if (VisualData != null) {
				firstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => ((ViewVisualData)VisualData).SetFirstVisibleResourceIndex());
			}
		}
		/// <summary>
		/// Queues ActiveViewChanged only for an active, initialized view that has a scheduler.
		/// </summary>
		protected void UpdateViewControl() {
			if (Scheduler == null || !IsActive)
				return;
			if (!IsInitialized)
				return;
			QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged);
		}
		/// <summary>
		/// Each call disposes the previous binding, so just one binding feeds a public collection.
		/// The returned read-only collection mirrors InnerActualVisibleIntervals as DateTimeRange
		/// values.
		/// </summary>
		protected override ReadOnlyObservableCollection<DateTimeRange> CreateVisibleIntervals() {
			var visibleIntervals = new ObservableCollection<DateTimeRange>();
			if (visibleIntervalsBinding != null) visibleIntervalsBinding.Dispose();
			visibleIntervalsBinding = CollectionBindingHelper.BindOneWay(visibleIntervals, (TimeInterval x) => x.ToDateTimeRange(), InnerActualVisibleIntervals, false, true);
			return new ReadOnlyObservableCollection<DateTimeRange>(visibleIntervals);
		}
		protected override void OnSchedulerDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
			base.OnSchedulerDependencyPropertyChanged(sender, e);
			// A change of the scheduler's actual group type alters the derived visibilities, so
			// they are recomputed here.
			if (e.Property == SchedulerControl.ActualGroupTypeProperty)
				UpdateActualScrollBarVisibilities();
		}
		protected override void OnAttached() {
			base.OnAttached();
			// Recomputed on attach because the derivation needs the scheduler's group type, which
			// is unavailable before.
			UpdateActualScrollBarVisibilities();
		}
		/// <summary>
		/// The navigator is collapsed whenever the view is ungrouped. An Auto scroll bar becomes
		/// Visible when grouped with the navigator shown, stays Auto when grouped without it, and
		/// becomes Hidden when ungrouped. Non-Auto settings pass through unchanged.
		/// </summary>
		void UpdateActualScrollBarVisibilities() {
			if (Scheduler == null)
				return;
			if (Scheduler.ActualGroupType == SchedulerGroupType.None)
				ActualResourceNavigatorVisibility = Visibility.Collapsed;
			else
				ActualResourceNavigatorVisibility = ShowResourceNavigator ? Visibility.Visible : Visibility.Collapsed;
			Func<ScrollBarVisibility, ScrollBarVisibility> ToActualScrollBarVisibility = (userScrollBarVisibility) => 
				userScrollBarVisibility == ScrollBarVisibility.Auto 
				? Scheduler.ActualGroupType != SchedulerGroupType.None 
					? ShowResourceNavigator 
						? ScrollBarVisibility.Visible 
						: ScrollBarVisibility.Auto 
					: ScrollBarVisibility.Hidden 
				: userScrollBarVisibility;
			// A timeline view derives its vertical scroll bar and copies the horizontal setting;
			// every other view does the reverse.
			if (Type == ViewType.TimelineView) {
				ActualHorizontalScrollBarVisibility = HorizontalScrollBarVisibility;
				ActualVerticalScrollBarVisibility = ToActualScrollBarVisibility(VerticalScrollBarVisibility);
			}
			else {
				ActualVerticalScrollBarVisibility = VerticalScrollBarVisibility;
				ActualHorizontalScrollBarVisibility = ToActualScrollBarVisibility(HorizontalScrollBarVisibility);
			}
		}
	}
}
