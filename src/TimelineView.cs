/*
 * Implements the scheduler's timeline view, whose visible time span and cells come from an ordered
 * set of time scales. A TimeScaleController reads the TimeScales collection through a getter and
 * is the centre of the view: UpdateScaleController pushes Scheduler.Start and IntervalCount into
 * it, and visible intervals, the default selection, navigation targets and rounding are all read
 * back from its main scale. Changes to the collection, to a scale's IsEnabled or ShowHeaders
 * flags, to work days, work time or IntervalCount all lead back to UpdateScaleController and then
 * queue a VisibleIntervalsChanged apply. Zooming does not touch the controller directly; it only
 * flips IsEnabled on neighbouring scales and lets the per-scale handlers rebuild on a later
 * dispatcher pass. When the scheduler has a limit interval, navigation and scrolling coerce the
 * new start against it while a TimelineLimitIntervalCalculator is installed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Native;
namespace DevExpress.Xpf.Scheduling
{
	#region TimelineView
	
	/// <summary>
	/// Timeline view of the scheduler; most settings are dependency properties whose change
	/// callbacks either queue an ActiveViewChanged apply or rebuild the scale controller and
	/// visible intervals.
	/// </summary>
	[StyleTypedProperty(Property = "CellStyle", StyleTargetType = typeof(TimelineCellControl))][StyleTypedProperty(Property = "AppointmentStyle", StyleTargetType = typeof(TimelineAppointmentControl))]
	public class TimelineView : SchedulerViewBase {
		public static readonly DependencyProperty AppointmentContentTemplateProperty;
		public static readonly DependencyProperty AppointmentContentTemplateSelectorProperty;
		public static readonly DependencyProperty AppointmentMinHeightProperty;
		public static readonly DependencyProperty AppointmentMinWidthProperty;
		public static readonly DependencyProperty AppointmentStyleProperty;
		public static readonly DependencyProperty CellContentTemplateProperty;
		public static readonly DependencyProperty CellContentTemplateSelectorProperty;
		public static readonly DependencyProperty CellStyleProperty;
		public static readonly DependencyProperty IsVerticalScrollSnappingEnabledProperty;
		public static readonly DependencyProperty IsVerticalPerPixelScrollingEnabledProperty;
		public static readonly DependencyProperty IntervalCountProperty;
		public static readonly DependencyProperty SnapToCellsModeProperty;
		public static readonly DependencyProperty StretchAppointmentsProperty;
		public static readonly DependencyProperty ResourceMinHeightProperty;
		public static readonly DependencyProperty ResourceAutoHeightProperty;
		public static readonly DependencyProperty TimeIndicatorVisibilityProperty;
		public static readonly DependencyProperty ShowTimeIndicatorOverAppointmentProperty;
		/// <summary>
		/// Attached property that stores the ItemsAttachedBehaviorCore instance which generates
		/// TimeScales items from TimeScalesSource; it is registered by hand at the end of the
		/// static constructor rather than through the registrator chain.
		/// </summary>
		[IgnoreDependencyPropertiesConsistencyChecker]
		protected static readonly DependencyProperty TimeScaleAttachedBehaviorProperty;
		public static readonly DependencyProperty TimeScalesProperty;
		public static readonly DependencyProperty TimeScalesSourceProperty;
		public static readonly DependencyProperty TimeScaleStyleProperty;
		public static readonly DependencyProperty TimeScaleTemplateProperty;
		public static readonly DependencyProperty TimeScaleTemplateSelectorProperty;
		/// <summary>
		/// Shows status, location, arrow, recurrence and reminder images on appointments by
		/// default, and hides interval and description. The TimeScales callback runs the base
		/// OnPropertyChanged first and then rewires collection handlers; values pass through
		/// CoerceProperty. SnapToCellsMode, AppointmentMinWidth and StretchAppointments queue an
		/// ActiveViewChanged apply, while AppointmentMinHeight, ResourceMinHeight and the other
		/// plain registrations carry no callback here. IntervalCount defaults to 10 ranges of the
		/// main scale.
		/// </summary>
		static TimelineView() {
			  var dProp = DependencyPropertyRegistrator<TimelineView>.New()
				.OverrideDefaultStyleKey()
				.OverrideMetadata(ShowAppointmentStatusProperty, true)
				.OverrideMetadata(ShowAppointmentIntervalProperty, false)
				.OverrideMetadata(ShowAppointmentLocationProperty, true)
				.OverrideMetadata(ShowAppointmentDescriptionProperty, false)
				.OverrideMetadata(ShowAppointmentArrowImagesProperty, true)
				.OverrideMetadata(ShowAppointmentRecurrenceImageProperty, true)
				.OverrideMetadata(ShowAppointmentReminderImageProperty, true)
				.Register(x => x.TimeScales, out TimeScalesProperty, null,
					(x, oldValue, newValue) => { x.OnPropertyChanged(oldValue, newValue); x.OnTimeScalesChanged(oldValue, newValue); },
					(x, value) => x.CoerceProperty(value))
				.Register(x => x.TimeScalesSource, out TimeScalesSourceProperty, null, OnTimeScalesSourceChanged)
				.Register(x => x.TimeScaleStyle, out TimeScaleStyleProperty, null, OnTimeScaleTemplateChanged)
				.Register(x => x.TimeScaleTemplate, out TimeScaleTemplateProperty, null, OnTimeScaleTemplateChanged)
				.Register(x => x.TimeScaleTemplateSelector, out TimeScaleTemplateSelectorProperty, null, OnTimeScaleTemplateChanged)
				.Register(x => x.IntervalCount, out IntervalCountProperty, 10, (x, oldValue, newValue) => x.OnIntervalCountChanged(oldValue, newValue))
				.Register(x => x.SnapToCellsMode, out SnapToCellsModeProperty, SnapToCellsMode.Always, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged))
				.Register(x => x.AppointmentMinHeight, out AppointmentMinHeightProperty, 20.0)
				.Register(x => x.AppointmentMinWidth, out AppointmentMinWidthProperty, 7.0, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged))
				.Register(x => x.StretchAppointments, out StretchAppointmentsProperty, false, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged))
				.Register(x => x.ResourceMinHeight, out ResourceMinHeightProperty, 60.0)
				.Register(x => x.ResourceAutoHeight, out ResourceAutoHeightProperty, false)
				.Register(x => x.TimeIndicatorVisibility, out TimeIndicatorVisibilityProperty, Visibility.Visible)
				.Register(x => x.ShowTimeIndicatorOverAppointment, out ShowTimeIndicatorOverAppointmentProperty, false)
				.Register(x => x.CellStyle, out CellStyleProperty)
				.Register(x => x.CellContentTemplate, out CellContentTemplateProperty)
				.Register(x => x.CellContentTemplateSelector, out CellContentTemplateSelectorProperty)
				.Register(x => x.AppointmentStyle, out AppointmentStyleProperty)
				.Register(x => x.AppointmentContentTemplate, out AppointmentContentTemplateProperty)
				.Register(x => x.AppointmentContentTemplateSelector, out AppointmentContentTemplateSelectorProperty)
				.Register(x => x.IsVerticalScrollSnappingEnabled, out IsVerticalScrollSnappingEnabledProperty, false)
				.Register(x => x.IsVerticalPerPixelScrollingEnabled, out IsVerticalPerPixelScrollingEnabledProperty, true);

			// Typed as the behavior itself, so one generator instance per view is kept in this
			// slot and reused by both callbacks below.
			TimeScaleAttachedBehaviorProperty = DependencyProperty.RegisterAttached("TimeScaleAttachedBehavior", typeof(ItemsAttachedBehaviorCore<TimelineView, TimeScaleBase>),
				typeof(TimelineView));
		}
		/// <summary>
		/// When TimeScalesSource is set, the shared behavior fills TimeScales from it using the
		/// template, selector and style properties passed in; the last argument is a factory that
		/// creates a FixedTimeScale.
		/// </summary>
		private static void OnTimeScalesSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<TimelineView, TimeScaleBase>.OnItemsSourcePropertyChanged(sender, e, TimeScaleAttachedBehaviorProperty,
				TimeScaleTemplateProperty, TimeScaleTemplateSelectorProperty, TimeScaleStyleProperty, x => x.TimeScales, x => new FixedTimeScale());
		}
		/// <summary>
		/// Style, template and selector changes all route here, so any of the three regenerates the
		/// items through the behavior held in the attached property.
		/// </summary>
		private static void OnTimeScaleTemplateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<TimelineView, TimeScaleBase>.OnItemsGeneratorTemplatePropertyChanged(sender, e, TimeScaleAttachedBehaviorProperty);
		}
		/// <summary>
		/// Filled by CalculateWorkTimes from UpdateInnerVisibleWorkTime and read by
		/// TryGetWorkTimes, only while the scheduler uses custom work time.
		/// </summary>
		readonly CustomTimelineWorkTimesCache customWorkTimesCache;
		/// <summary>
		/// The controller reads TimeScales through a delegate on each use, so assigning a new
		/// collection needs no rebinding; the second delegate supplies
		/// TimeScaleCollection.CreateDefaultScales.
		/// </summary>
		readonly TimeScaleController scaleController;
		/// <summary>
		/// The registered default for TimeScales is null, so each view gets its own collection
		/// here; SetCurrentValue keeps the value source intact, so a later binding or local value
		/// still wins, and the assignment runs OnTimeScalesChanged, which subscribes to the new
		/// collection.
		/// </summary>
		public TimelineView() {
			scaleController = new TimeScaleController(() => TimeScales, () => TimeScaleCollection.CreateDefaultScales());
			customWorkTimesCache = new CustomTimelineWorkTimesCache();
			SetCurrentValue(TimeScalesProperty, new TimeScaleCollection());
		}
		#region Properties
		public override ViewType Type { get { return ViewType.TimelineView; } }
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewTimeScales")]
		public TimeScaleCollection TimeScales {
			get { return (TimeScaleCollection)GetValue(TimeScalesProperty); }
			set { SetValue(TimeScalesProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewTimeScalesSource")]
		public IEnumerable TimeScalesSource {
			get { return (IEnumerable)GetValue(TimeScalesSourceProperty); }
			set { SetValue(TimeScalesSourceProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewTimeScaleStyle")]
		public Style TimeScaleStyle {
			get { return (Style)GetValue(TimeScaleStyleProperty); }
			set { SetValue(TimeScaleStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewTimeScaleTemplate")]
		public DataTemplate TimeScaleTemplate {
			get { return (DataTemplate)GetValue(TimeScaleTemplateProperty); }
			set { SetValue(TimeScaleTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewTimeScaleTemplateSelector")]
		public DataTemplateSelector TimeScaleTemplateSelector {
			get { return (DataTemplateSelector)GetValue(TimeScaleTemplateSelectorProperty); }
			set { SetValue(TimeScaleTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewIntervalCount")]
		public int IntervalCount {
			get { return (int)GetValue(IntervalCountProperty); }
			set { SetValue(IntervalCountProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewSnapToCellsMode")]
		public SnapToCellsMode SnapToCellsMode {
			get { return (SnapToCellsMode)GetValue(SnapToCellsModeProperty); }
			set { SetValue(SnapToCellsModeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewAppointmentMinHeight")]
		public double AppointmentMinHeight {
			get { return (double)GetValue(AppointmentMinHeightProperty); }
			set { SetValue(AppointmentMinHeightProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewAppointmentMinWidth")]
		public double AppointmentMinWidth {
			get { return (double)GetValue(AppointmentMinWidthProperty); }
			set { SetValue(AppointmentMinWidthProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewStretchAppointments")]
		public bool StretchAppointments {
			get { return (bool)GetValue(StretchAppointmentsProperty); }
			set { SetValue(StretchAppointmentsProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewResourceMinHeight")]
		public double ResourceMinHeight {
			get { return (double)GetValue(ResourceMinHeightProperty); }
			set { SetValue(ResourceMinHeightProperty, value); } 
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewResourceAutoHeight")]
		public bool ResourceAutoHeight {
			get { return (bool)GetValue(ResourceAutoHeightProperty); }
			set { SetValue(ResourceAutoHeightProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewTimeIndicatorVisibility")]
		public Visibility TimeIndicatorVisibility {
			get { return (Visibility)GetValue(TimeIndicatorVisibilityProperty); }
			set { SetValue(TimeIndicatorVisibilityProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewShowTimeIndicatorOverAppointment")]
		public bool ShowTimeIndicatorOverAppointment {
			get { return (bool)GetValue(ShowTimeIndicatorOverAppointmentProperty); }
			set { SetValue(ShowTimeIndicatorOverAppointmentProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewCellStyle")]
		public Style CellStyle {
			get { return (Style)GetValue(CellStyleProperty); }
			set { SetValue(CellStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewCellContentTemplate")]
		public DataTemplate CellContentTemplate {
			get { return (DataTemplate)GetValue(CellContentTemplateProperty); }
			set { SetValue(CellContentTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewCellContentTemplateSelector")]
		public DataTemplateSelector CellContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(CellContentTemplateSelectorProperty); }
			set { SetValue(CellContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewAppointmentStyle")]
		public Style AppointmentStyle {
			get { return (Style)GetValue(AppointmentStyleProperty); }
			set { SetValue(AppointmentStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewAppointmentContentTemplate")]
		public DataTemplate AppointmentContentTemplate {
			get { return (DataTemplate)GetValue(AppointmentContentTemplateProperty); }
			set { SetValue(AppointmentContentTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewAppointmentContentTemplateSelector")]
		public DataTemplateSelector AppointmentContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(AppointmentContentTemplateSelectorProperty); }
			set { SetValue(AppointmentContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("TimelineViewIsVerticalScrollSnappingEnabled")]
		public bool IsVerticalScrollSnappingEnabled {
			get { return (bool)GetValue(IsVerticalScrollSnappingEnabledProperty); }
			set { SetValue(IsVerticalScrollSnappingEnabledProperty, value); }
		}
		public bool IsVerticalPerPixelScrollingEnabled {
			get { return (bool)GetValue(IsVerticalPerPixelScrollingEnabledProperty); }
			set { SetValue(IsVerticalPerPixelScrollingEnabledProperty, value); }
		}
		/// <summary>
		/// The timeline uses the scheduler's inner visible intervals directly as its actual visible
		/// intervals.
		/// </summary>
		internal override TimeIntervalCollection InnerActualVisibleIntervals { get { return Scheduler.InnerVisibleIntervals; } }
		internal virtual TimeScaleController ScaleController { get { return scaleController; } }
		#endregion
		protected override bool IsRightCellContextMenuPlacementMode {
			get { return true; }
		}
		#region Methods
		/// <summary>
		/// Moves one page forward: the range after the start of the last visible interval begins
		/// the new page. Example with a day scale and IntervalCount 10: days 1 to 10 visible, the
		/// last starts on day 10, the next range starts on day 11, which becomes the new start.
		/// </summary>
		public override void NavigateForward() {
			DateTime nextDate = ScaleController.GetNextTimeRange(Scheduler.InnerVisibleIntervals[Scheduler.InnerVisibleIntervals.Count - 1].Start).Start;
			NavigateCore(nextDate, IntervalCount);
		}
		/// <summary>
		/// Steps back IntervalCount ranges from the first visible start, one range at a time, so
		/// ranges of unequal length each count once. Example: first visible day 11, IntervalCount
		/// 10, ten steps give day 1.
		/// </summary>
		public override void NavigateBackward() {
			DateTime prevDate = Scheduler.InnerVisibleIntervals[0].Start;
			for(int i = 0; i < IntervalCount; i++) {
				prevDate = scaleController.GetPrevTimeRange(prevDate).Start;
			}
			NavigateCore(prevDate, -IntervalCount);
		}
		internal override void NavigateNextInterval() {
			NavigateForward();
		}
		internal override void NavigatePrevInterval() {
			NavigateBackward();
		}
		/// <summary>
		/// Without a limit interval the start is applied as is. With one, the start is coerced from
		/// the current visible span and the shift count, then set while a
		/// TimelineLimitIntervalCalculator is installed and cleared again; if a calculator is
		/// already installed the request is dropped.
		/// </summary>
		void NavigateCore(DateTime newStart, int changeIntervals) {
			if(!HasLimitInterval) {
				Scheduler.Start = newStart;
				return;
			}
			if(LimitIntervalCalculator == null) {
				DateTime newTimelineStart = LimitIntervalHelper.CoerceTimelineStartOnShift(Scheduler.LimitInterval, scaleController, InnerActualVisibleIntervals.Interval.ToDateTimeRange(), newStart, changeIntervals);
				LimitIntervalCalculator = new TimelineLimitIntervalCalculator(this);
				Scheduler.Start = newTimelineStart;
				LimitIntervalCalculator = null;
			}
		}
		/// <summary>
		/// Shifts every enabled scale one step further along ActualScales, carrying its ShowHeaders
		/// to the scale that replaces it. The loop runs from the last scale down: with actual
		/// [Hour, Day, Week, Month] and Day and Week enabled, Week gives way to Month, then Day to
		/// Week, ending with Week and Month. Going upward would enable Week from Day and then
		/// disable it again when Week itself is processed. CanZoomInCore only checks that the last
		/// enabled scale has a successor.
		/// </summary>
		public override void ZoomIn() {
			var scales = ScaleController.GetSortedAndEnabledScales(true);
			var actualScales = ScaleController.ActualScales.ToList();
			if(!CanZoomInCore(scales, actualScales))
				return;
			int availableScalesCount = scales.Count;
			for(int i = availableScalesCount - 1; i >= 0; i--) {
				int currentIndex = actualScales.IndexOf((TimeScaleBase)scales[i]);
				TimeScaleBase currentScale = actualScales[currentIndex];
				currentScale.IsEnabled = false;
				TimeScaleBase increasedAvailableScale = actualScales[currentIndex + 1];
				increasedAvailableScale.ShowHeaders = currentScale.ShowHeaders;
				increasedAvailableScale.IsEnabled = true;
			}
		}
		/// <summary>
		/// Mirror of ZoomIn: each enabled scale gives way to the one before it, processed from the
		/// first upward so a scale just enabled is not disabled again. With [Hour, Day, Week,
		/// Month] and Day and Week enabled, the result is Hour and Day.
		/// </summary>
		public override void ZoomOut() {
			var scales = ScaleController.GetSortedAndEnabledScales(true);
			var actualScales = ScaleController.ActualScales.ToList();
			if(!CanZoomOutCore(scales, actualScales))
				return;
			int availableScalesCount = scales.Count;
			for(int i = 0; i < availableScalesCount; i++) {
				int currentIndex = actualScales.IndexOf((TimeScaleBase)scales[i]);
				TimeScaleBase currentScale = actualScales[currentIndex];
				currentScale.IsEnabled = false;
				TimeScaleBase decreasedAvailableScale = actualScales[currentIndex - 1];
				decreasedAvailableScale.ShowHeaders = currentScale.ShowHeaders;
				decreasedAvailableScale.IsEnabled = true;
			}
		}
		/// <summary>
		/// Snaps a selection to main-scale boundaries: the start is floored, and the end becomes
		/// the end of the range before the one containing it, which is the start of that containing
		/// range. With a day scale, an end of day 3 00:00 lies in day 3, the range before ends at
		/// day 3 00:00, so it is kept. When GetTimeRange reports an empty range the end is ceiled
		/// instead. Empty input and a missing main scale return the interval unchanged.
		/// </summary>
		public override DateTimeRange RoundSelectedInterval(DateTimeRange interval) {
			if(interval.IsEmpty)
				return interval;
			TimeScaleInfo mainScaleInfo = ScaleController.MainScaleInfo;
			if(mainScaleInfo == null)
				return interval;
			ITimeScale timeScale = mainScaleInfo.Scale;
			bool isEmpty = true;
			DateTimeRange prevScaleRange = timeScale.GetTimeRange(interval.End, out isEmpty);
			return new DateTimeRange(timeScale.Floor(interval.Start), isEmpty ? timeScale.Ceil(interval.End) : timeScale.GetPrevTimeRange(prevScaleRange.Start).End);
		}
		/// <summary>
		/// Two modes. With ResourceAutoHeight the view finds its TimelineViewControl and that
		/// control's SchedulerScrollViewer among the visual children and compares the resource
		/// index with the scroller's offset, measured here in resources; without a visible scroller
		/// it just sets the first index. Otherwise the paged window moves the least needed.
		/// </summary>
		public override void EnsureResourceVisible(ResourceItem resource) {
			int index = VisibleResources.IndexOf(resource);
			if(ResourceAutoHeight) {
				var timelineControl = Scheduler == null ? null : LayoutTreeHelper.GetVisualChildren(Scheduler).OfType<TimelineViewControl>().FirstOrDefault();
				var scroller = timelineControl == null ? null : LayoutTreeHelper.GetVisualChildren(timelineControl).OfType<SchedulerScrollViewer>().FirstOrDefault();
				if(scroller == null || !scroller.IsVisible) {
					FirstVisibleResourceIndex = index;
					return;
				}
				// Example: offset 3 and viewport 4 show indices 3 to 6; index 6 passes (7 <= 7),
				// index 7 does not.
				bool inViewport = index >= scroller.VerticalOffset && index + 1 <= scroller.VerticalOffset + scroller.ViewportHeight;
				if(inViewport) {
					return;
				}
				FirstVisibleResourceIndex = index;
			} else {
				if(FirstVisibleResourceIndex > index) {
					FirstVisibleResourceIndex = index;
				} else if(FirstVisibleResourceIndex + ResourcesPerPage <= index) {
					// Example: first index 0, ResourcesPerPage 5, index 7 gives first index 3, so
					// rows 3 to 7 show with the target last.
					FirstVisibleResourceIndex = index - ResourcesPerPage + 1;
				}
			}
		}
		/// <summary>
		/// Runs the start change and the new cell selection as one action-queue batch inside
		/// LockSelectionIntersectionWithVisibleInterval, so both steps happen under that lock.
		/// </summary>
		internal void UpdateStart(DateTime start, DateTimeRange selectedRange) {
			Scheduler.ActionQueue.Batch(() => {
				using(LockSelectionIntersectionWithVisibleInterval()) {
					Scheduler.UpdateStart(start);
					Scheduler.UpdateCellSelection(selectedRange);
				}
			});
		}
		/// <summary>
		/// Three sources of work time: with no scheduler, the single default value of
		/// SchedulerControl.WorkTimeProperty; with custom work time, the cached ranges for this
		/// interval and resource; otherwise one range from GetActualWorkTime for the interval start
		/// and the scheduler's work days.
		/// </summary>
		internal IEnumerable<TimeSpanRange> TryGetWorkTimes(DateTimeRange interval, ResourceItem resource) {
			if(Scheduler == null)
				return new List<TimeSpanRange> { (TimeSpanRange)SchedulerControl.WorkTimeProperty.DefaultMetadata.DefaultValue };
			if(Scheduler.IsCustomWorkTime)
				return customWorkTimesCache.FindRanges(interval, resource);
			return new List<TimeSpanRange> { GetActualWorkTime(interval.Start, Scheduler.WorkDays) };
		}
		/// <summary>
		/// Same inputs as ZoomIn, evaluated without changing any scale.
		/// </summary>
		internal override bool CanZoomIn() {
			var scales = ScaleController.GetSortedAndEnabledScales(true);
			var actualScales = ScaleController.ActualScales.ToList();
			return CanZoomInCore(scales, actualScales);
		}
		/// <summary>
		/// Same inputs as ZoomOut, evaluated without changing any scale.
		/// </summary>
		internal override bool CanZoomOut() {
			var scales = ScaleController.GetSortedAndEnabledScales(true);
			var actualScales = ScaleController.ActualScales.ToList();
			return CanZoomOutCore(scales, actualScales);
		}
		/// <summary>
		/// Keyboard movement of the cell selection. The anchor is the edge that moves: if the
		/// selection now starts before the controller's selected interval, the selection start;
		/// otherwise the start of the last base-scale range inside the selection. Left and Right
		/// step one range from the anchor and stop on an invalid range; Up and Down change the
		/// resource index, clamped at the first and last; Home and End take the base range at the
		/// first or last visible interval.
		/// </summary>
		internal override void MoveSelection(SelectionAction direction, bool continueSelection) {
			ITimeScale baseTimeScale = GetBaseTimeScale();
			IList<ResourceItem> visibleResources = Scheduler.VisibleResources;
			IList<DateTimeRange> visibleIntervals = Scheduler.VisibleIntervals;
			DateTimeRange selectedInterval = Scheduler.SelectedInterval;
			DateTime start = selectedInterval.Start < Scheduler.CellSelectionController.SelectedInterval.Start ? selectedInterval.Start : baseTimeScale.GetPrevTimeRange(selectedInterval.End).Start;
			DateTimeRange targetInterval = selectedInterval;
			int index = visibleResources.IndexOf(Scheduler.SelectedResource);
			bool isResourceChanging = false;
			bool isEmpty;
			switch(direction) {
				case SelectionAction.Right:
					targetInterval = ScaleController.GetNextTimeRange(start);
					if(!Scheduler.CheckValidRange(targetInterval))
						return;
					break;
				case SelectionAction.Left:
					targetInterval = ScaleController.GetPrevTimeRange(start);
					if(!Scheduler.CheckValidRange(targetInterval))
						return;
					break;
				case SelectionAction.Down: {
						index = index < visibleResources.Count - 1 ? index + 1 : index;
						isResourceChanging = true;
						break;
					}
				case SelectionAction.Up: {
						index = index > 0 ? index - 1 : index;
						isResourceChanging = true;
						break;
					}
				case SelectionAction.Home:
					targetInterval = baseTimeScale.GetTimeRange(visibleIntervals.First().Start, out isEmpty);
					break;
				case SelectionAction.End:
					targetInterval = baseTimeScale.GetTimeRange(visibleIntervals.Last().Start, out isEmpty);
					break;
			}
			var innerVisibleIntervals = Scheduler.InnerVisibleIntervals;
			// A target before the visible span becomes the new start; one at or past the end
			// scrolls by a single interval, using the second visible interval's start, or the
			// target itself when only one interval is visible.
			if(targetInterval.Start < innerVisibleIntervals.Start)
				Scheduler.Start = targetInterval.Start;
			if(targetInterval.Start >= innerVisibleIntervals.End)
				Scheduler.Start = innerVisibleIntervals.Count > 1 ? innerVisibleIntervals[1].Start : targetInterval.Start;
			if(continueSelection)
				Scheduler.CellSelectionController.ContinueSelection(targetInterval, false);
			else if(isResourceChanging) {
				ResourceItem targetResource = visibleResources[index];
				Scheduler.CellSelectionController.ChangeSelectedResource(targetResource);
				EnsureResourceVisible(targetResource);
			} else
				Scheduler.CellSelectionController.SetSelection(targetInterval);
		}
		/// <summary>
		/// Scrolls only when the appointment misses the visible span entirely, bounds excluded, so
		/// one that merely touches an edge still moves the start to the appointment's start.
		/// </summary>
		internal override void MakeAppointmentVisible(AppointmentItem appointment) {
			var visibleInterval = InnerActualVisibleIntervals.Interval;
			var apointmentInterval = DateTimeRangeHelper.ToTimeInterval(appointment);
			if(!visibleInterval.IntersectsWithExcludingBoundsEx(apointmentInterval)) {
				Scheduler.Start = appointment.Start;
			}
		}
		internal override void RecreateVisualData() {
			VisualData = new TimelineViewVisualData(this);
		}
		/// <summary>
		/// Dereferences MainScaleInfo without the null check used elsewhere in the view, so a main
		/// scale must exist when this is called.
		/// </summary>
		internal override ITimeScale GetBaseTimeScale() {
			return ScaleController.MainScaleInfo.Scale;
		}
		internal override AppointmentResizeController CreateResizeController() {
			return new AppointmentTimelineViewResizeController();
		}
		/// <summary>
		/// The timeline keeps selections as given instead of cutting them to the visible intervals.
		/// </summary>
		internal override DateTimeRange IntersectWithVisibleIntervals(DateTimeRange selection) {
			return selection;
		}
		/// <summary>
		/// The visible intervals are the main scale's interval infos, which the controller builds
		/// from the start and IntervalCount handed to it in Update; with no main scale the result
		/// is an empty collection.
		/// </summary>
		internal override TimeIntervalCollection CalculateVisibleIntervals(DateTime start) {
			TimeIntervalCollection visibleIntervals = CreateInnerVisibleIntervals();
			TimeScaleInfo mainScaleInfo = ScaleController.MainScaleInfo;
			if(mainScaleInfo == null)
				return visibleIntervals;
			foreach(TimeScaleIntervalInfo intervalInfo in mainScaleInfo.IntervalInfos)
				visibleIntervals.Add(new TimeInterval(intervalInfo.Start, intervalInfo.End));
			return visibleIntervals;
		}
		/// <summary>
		/// The first main-scale interval is the default selection; with no main scale it is
		/// DateTimeRange.Empty.
		/// </summary>
		internal override DateTimeRange CreateDefaultSelectedInterval() {
			TimeScaleInfo mainScaleInfo = ScaleController.MainScaleInfo;
			if(mainScaleInfo == null)
				return DateTimeRange.Empty;
			var timeScaleInfoInterval=mainScaleInfo.IntervalInfos.First();
			return new DateTimeRange(timeScaleInfoInterval.Start, timeScaleInfoInterval.End);
		}
		/// <summary>
		/// Scroll counterpart of NavigateCore: without a limit the controller is moved by the
		/// interval count and its start copied to the scheduler; with a limit the controller's
		/// current start and the count go to the same coercion under a temporary calculator.
		/// </summary>
		internal void UpdateStartOnScroll(int changeIntervals) {
			if(Scheduler == null)
				return;
			if(!HasLimitInterval) {
				scaleController.Move(changeIntervals);
				Scheduler.Start = scaleController.Start;
				return;
			}
			if(LimitIntervalCalculator == null) {
				DateTime newTimelineStart = LimitIntervalHelper.CoerceTimelineStartOnShift(Scheduler.LimitInterval, scaleController, InnerActualVisibleIntervals.Interval.ToDateTimeRange(), scaleController.Start, changeIntervals);
				LimitIntervalCalculator = new TimelineLimitIntervalCalculator(this);
				Scheduler.Start = newTimelineStart;
				LimitIntervalCalculator = null;
			}
		}
		/// <summary>
		/// Rebuilds the custom work-time cache only for an active view with custom work time.
		/// Intervals of a day or longer are dropped; the rest are reduced to their distinct dates,
		/// each widened to a whole day. Example: 08:00 to 09:00 and 09:00 to 10:00 on one date give
		/// a single 24-hour interval from midnight of that date.
		/// </summary>
		internal override void UpdateInnerVisibleWorkTime(TimeIntervalCollection visibleIntervals) {
			if(Scheduler == null || !IsActive || !Scheduler.IsCustomWorkTime)
				return;
			var intervals = visibleIntervals.Where(x => x.Duration < TimeSpan.FromDays(1))
				.ToList();
			var dates = intervals.Select(x => x.Start.Date).Distinct().ToList();
			var actualIntervals = new TimeIntervalCollection();
			dates.Select(x => new TimeInterval(x, TimeSpan.FromDays(1))).ToList().ForEach(x => actualIntervals.Add(x));
			CalculateWorkTimes(customWorkTimesCache, actualIntervals, Scheduler.VisibleResources);
		}
		/// <summary>
		/// Refreshes the controller for the new start without recomputing visible intervals, then
		/// copies the controller's start back to the scheduler inside StartChangedLocker, so the
		/// scheduler ends on the start the scales settled on.
		/// </summary>
		protected override void OnStartChangedCore(DateTime start) {
			UpdateScaleController(false, false);
			Scheduler.StartChangedLocker.DoLockedAction(() => Scheduler.Start = ScaleController.Start);
		}
		/// <summary>
		/// Work days and work time both feed the scale controller, so their change events are
		/// followed only while the view is attached.
		/// </summary>
		protected override void OnAttached() {
			base.OnAttached();
			Scheduler.WorkDaysChanged += OnWorkDaysChanged;
			Scheduler.WorkTimeChanged += OnWorkTimeChanged;
		}
		/// <summary>
		/// Unsubscribes before the base detaches, while Scheduler is still set.
		/// </summary>
		protected override void OnDetaching() {
			Scheduler.WorkDaysChanged -= OnWorkDaysChanged;
			Scheduler.WorkTimeChanged -= OnWorkTimeChanged;
			base.OnDetaching();
		}
		/// <summary>
		/// Defaults load only when the collection is still empty at initialization, so scales added
		/// earlier in markup or code are kept.
		/// </summary>
		protected override void OnInitialized(EventArgs e) {
			base.OnInitialized(e);
			if(TimeScales.Count == 0)
				TimeScales.LoadDefaults();
		}
		protected override void OnIsActiveChangedCore() {
			// The scales take the start first: the base works the visible intervals out from them.
			ScaleController.Update(Scheduler.Start, IntervalCount);
			base.OnIsActiveChangedCore();
			// Repeats the controller update with the current start and this time recomputes the
			// visible intervals as well.
			UpdateScaleController(false, true);
			QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
		}
		#endregion
		#region RawVisibleIntervals
		protected override TimeIntervalCollection CreateInnerVisibleIntervals() {
			return new TimeIntervalCollection();
		}
		#endregion
		#region ZoomeInAndZoomeOut
		/// <summary>
		/// Example: four actual scales with the last enabled one at index 2 gives true, at index 3
		/// false; a scale missing from ActualScales gives false.
		/// </summary>
		bool CanZoomInCore(IList<ITimeScale> availableScales, IList<TimeScaleBase> actualScales) {
			int index = actualScales.IndexOf((TimeScaleBase)availableScales[availableScales.Count - 1]);
			if(index < 0)
				return false;
			return index < actualScales.Count - 1;
		}
		/// <summary>
		/// True only if the first enabled scale has a predecessor; a scale missing from
		/// ActualScales yields -1 and so false.
		/// </summary>
		bool CanZoomOutCore(IList<ITimeScale> availableScales, IList<TimeScaleBase> actualScales) {
			int index = actualScales.IndexOf((TimeScaleBase)availableScales[0]);
			return index > 0;
		}
		#endregion
		#region Handle Events
		/// <summary>
		/// Work-day changes rebuild the scales and visible intervals from the current start.
		/// </summary>
		void OnWorkDaysChanged(object sender, EventArgs e) {
			UpdateScaleController(false);
		}
		/// <summary>
		/// Work-time changes rebuild the scales and visible intervals in the same way.
		/// </summary>
		void OnWorkTimeChanged(object sender, EventArgs e) {
			UpdateScaleController(false);
		}
		/// <summary>
		/// A new count changes how many main-scale ranges are visible, so the controller and
		/// visible intervals are rebuilt before the apply is queued.
		/// </summary>
		void OnIntervalCountChanged(int oldValue, int newValue) {
			UpdateScaleController(false);
			QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
		}
		/// <summary>
		/// Moves the CollectionChanged subscription from the old collection to the new one, then
		/// rebuilds the scales.
		/// </summary>
		void OnTimeScalesChanged(TimeScaleCollection oldValue, TimeScaleCollection newValue) {
			if(oldValue != null)
				oldValue.CollectionChanged -= OnTimeScalesCollectionChanged;
			if(newValue != null)
				newValue.CollectionChanged += OnTimeScalesCollectionChanged;
			UpdateScaleController(false);
			QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
		}
		/// <summary>
		/// Rebuilds the scales, detaches per-scale handlers from removed items, attaches them to
		/// added ones, then queues the apply.
		/// </summary>
		void OnTimeScalesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			UpdateScaleController(false);
			if(e.OldItems != null) {
				foreach(ITimeScale scale in e.OldItems) {
					scale.IsEnabledChanged -= OnScaleIsEnabledChanged;
					scale.ShowHeadersChanged -= OnScaleShowHeadersChanged;
				}
			}
			if(e.NewItems != null) {
				foreach(ITimeScale scale in e.NewItems) {
					scale.IsEnabledChanged += OnScaleIsEnabledChanged;
					scale.ShowHeadersChanged += OnScaleShowHeadersChanged;
				}
			}
			QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
		}
		void OnScaleIsEnabledChanged(object sender, ValueChangedEventArgs<bool> e) {
			BeginUpdateSceleController();
		}
		void OnScaleShowHeadersChanged(object sender, ValueChangedEventArgs<bool> e) {
			BeginUpdateSceleController();
		}
		/// <summary>
		/// Posts the rebuild to the dispatcher instead of running it at once, so several flag
		/// changes in one call, such as the IsEnabled flips in ZoomIn and ZoomOut, are seen by the
		/// controller in their final state.
		/// </summary>
		void BeginUpdateSceleController() {
			Dispatcher.BeginInvoke((Action)(() => {
				UpdateScaleController(false);
				QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
			}));
		}
		#endregion
		/// <summary>
		/// No-op while the view is inactive. Every caller in this view passes false for force; with
		/// updateVisibleIntervals true, the visible intervals are recomputed from the same start
		/// that the controller received.
		/// </summary>
		void UpdateScaleController(bool force, bool updateVisibleIntervals = true) {
			if(!IsActive)
				return;
			DateTime start = Scheduler.Start;
			ScaleController.Update(start, IntervalCount, force);
			if(updateVisibleIntervals)
				UpdateVisibleIntervals(start);
		}
	}
	#endregion
}
