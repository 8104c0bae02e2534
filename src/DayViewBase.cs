/*
 * Abstract base for day-style scheduler views. It declares the view's dependency properties and
 * turns the scheduler's visible intervals into per-day visible intervals clipped to the visible
 * time, or to work time when only work time is shown. The read-only ActualVisibleTime sits at the
 * center: it is recalculated whenever VisibleTime, ShowWorkTimeOnly or the scheduler's work time
 * changes, and each change of it refreshes the intervals and the active view. OnAttached
 * subscribes to the scheduler's WorkTimeChanged event and OnDetaching unsubscribes.
 * RecreateVisualData builds a date-grouped or resource-grouped visual data object, which the
 * top-row-time, time indicator and time marker handlers then use. Zooming steps through the
 * TimeScales list, and TimeRulers can be filled from TimeRulersSource through an attached items
 * behavior.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Xpf.Scheduling.Visual;
using DevExpress.Xpf.Scheduling.VisualData;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Tells XAML tooling which control type each style property of the view is applied to, so the
	/// Style assigned to each property must target that control type.
	/// </summary>
	[StyleTypedProperty(Property = "CellStyle", StyleTargetType = typeof(DayCellControl))]
	[StyleTypedProperty(Property = "AllDayCellStyle", StyleTargetType = typeof(AllDayCellControl))]
	[StyleTypedProperty(Property = "AppointmentStyle", StyleTargetType = typeof(DayAppointmentControl))]
	[StyleTypedProperty(Property = "AllDayAppointmentStyle", StyleTargetType = typeof(AllDayAppointmentControl))]
	[StyleTypedProperty(Property = "TimeRulerCellStyle", StyleTargetType = typeof(TimeRulerCellControl))]
	public abstract class DayViewBase : SchedulerViewBase {
		#region Dependency properties
		public static readonly DependencyProperty ShowAllDayAppointmentStatusProperty;
		public static readonly DependencyProperty ShowAllDayAppointmentIntervalProperty;
		public static readonly DependencyProperty ShowAllDayAppointmentLocationProperty;
		public static readonly DependencyProperty ShowAllDayAppointmentDescriptionProperty;
		public static readonly DependencyProperty ShowAllDayAppointmentArrowImagesProperty;
		public static readonly DependencyProperty ShowAllDayAppointmentRecurrenceImageProperty;
		public static readonly DependencyProperty ShowAllDayAppointmentReminderImageProperty;
		public static readonly DependencyProperty AllDayAppointmentIntervalStringFormatProperty;
		public static readonly DependencyProperty AllDayAppointmentFullIntervalStringFormatProperty;
		public static readonly DependencyProperty AllDayAppointmentLeftArrowTextStringFormatProperty;
		public static readonly DependencyProperty AllDayAppointmentRightArrowTextStringFormatProperty;
		/// <summary>
		/// Read-only from outside: only this class sets it, through the private key and
		/// SetActualVisibleTime, and every change runs OnActualVisibleTimeChanged.
		/// </summary>
		public static readonly DependencyProperty ActualVisibleTimeProperty;
		static readonly DependencyPropertyKey ActualVisibleTimePropertyKey;
		public static readonly DependencyProperty DateHeaderUseUpperCaseProperty;
		public static readonly DependencyProperty DateHeaderStringFormatProperty;
		public static readonly DependencyProperty DateHeaderStringFormatsProperty;
		public static readonly DependencyProperty ShowAllDayAreaProperty;
		public static readonly DependencyProperty ShowTimeIndicatorOverAppointmentProperty;
		public static readonly DependencyProperty ShowWorkTimeOnlyProperty;
		public static readonly DependencyProperty SnapToCellsModeProperty;
		public static readonly DependencyProperty TimeIndicatorVisibilityProperty;
		public static readonly DependencyProperty TimeMarkerVisibilityProperty;
		public static readonly DependencyProperty CellMinHeightProperty;
		public static readonly DependencyProperty AllDayAppointmentMinHeightProperty;
		public static readonly DependencyProperty AppointmentMinHeightProperty;
		public static readonly DependencyProperty AllDaySeparatorSizeProperty;
		public static readonly DependencyProperty AllDayAreaMinHeightProperty;
		/// <summary>
		/// Holds the per-view items behavior that generates TimeRuler objects from TimeRulersSource
		/// and TimeRulerTemplate. It is registered as a plain attached property, not through the
		/// registrator chain, and is only read by the two items-behavior handlers.
		/// </summary>
		[IgnoreDependencyPropertiesConsistencyChecker]
		internal static readonly DependencyProperty TimeRulerAttachedBehaviorProperty;
		public static readonly DependencyProperty TimeRulersProperty;
		public static readonly DependencyProperty TimeRulersSourceProperty;
		public static readonly DependencyProperty TimeRulerTemplateProperty;
		public static readonly DependencyProperty TimeScaleProperty;
		public static readonly DependencyProperty TimeScalesProperty;
		public static readonly DependencyProperty TimeRulerSizeProperty;
		public static readonly DependencyProperty VisibleTimeProperty;
		public static readonly DependencyProperty CellStyleProperty;
		public static readonly DependencyProperty CellContentTemplateProperty;
		public static readonly DependencyProperty CellContentTemplateSelectorProperty;
		public static readonly DependencyProperty AllDayCellStyleProperty;
		public static readonly DependencyProperty AllDayCellContentTemplateProperty;
		public static readonly DependencyProperty AllDayCellContentTemplateSelectorProperty;
		public static readonly DependencyProperty AppointmentStyleProperty;
		public static readonly DependencyProperty AppointmentContentTemplateProperty;
		public static readonly DependencyProperty AppointmentContentTemplateSelectorProperty;
		public static readonly DependencyProperty AllDayAppointmentStyleProperty;
		public static readonly DependencyProperty AllDayAppointmentContentTemplateProperty;
		public static readonly DependencyProperty AllDayAppointmentContentTemplateSelectorProperty;
		public static readonly DependencyProperty TimeRulerCellStyleProperty;
		public static readonly DependencyProperty TopRowTimeProperty;
		public static readonly DependencyProperty IsHorizontalScrollSnappingEnabledProperty;
		public static readonly DependencyProperty IsHorizontalPerPixelScrollingEnabledProperty;
		public static readonly DependencyProperty IsVerticalPerPixelScrollingEnabledProperty;
		#endregion
		/// <summary>
		/// Runs once per type before any instance exists and registers every property declared
		/// above with its default value and its change and coerce callbacks. Change callbacks fire
		/// only when a value actually changes, so setting a property to its current value does
		/// nothing.
		/// </summary>
		static DayViewBase() {
			// The DateHeaderStringFormats default is chosen from SchedulerControl.UseClassicStyle
			// when this type initializes, so changing that flag later does not change the default.
			// The day view also overrides several inherited appointment-display defaults; for
			// example, status is on and interval is off. The four all-day string formats are
			// validated and coerced by FormatHelper. SnapToCellsMode, CellMinHeight,
			// AppointmentMinHeight, ShowAllDayArea, TimeScale and ActualVisibleTime queue an
			// ActiveViewChanged update. Several sizes, including TimeRulerSize,
			// AllDayAreaMinHeight and AllDaySeparatorSize, as well as TimeScales, have no callback
			// registered here.
			DependencyPropertyRegistrator<DayViewBase>.New()
				.Register(d => d.DateHeaderUseUpperCase, out DateHeaderUseUpperCaseProperty, true,
					dxv => { dxv.UpdateViewControl(); })
				.Register(d => d.DateHeaderStringFormat, out DateHeaderStringFormatProperty, null,
					dxv => { dxv.UpdateViewControl(); })
				.Register(d => d.DateHeaderStringFormats, out DateHeaderStringFormatsProperty, SchedulerControl.UseClassicStyle ? FormatHelper.DayViewDateHeaderStringFormats_Classic : FormatHelper.DayViewDateHeaderStringFormats,
					dxv => { dxv.UpdateViewControl(); })
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentStatusProperty, true)
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentIntervalProperty, false)
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentLocationProperty, true)
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentDescriptionProperty, false)
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentArrowImagesProperty, false)
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentRecurrenceImageProperty, true)
				.OverrideMetadata(SchedulerViewBase.ShowAppointmentReminderImageProperty, true)
				.Register(d => d.ShowAllDayAppointmentStatus, out ShowAllDayAppointmentStatusProperty, true)
				.Register(d => d.ShowAllDayAppointmentInterval, out ShowAllDayAppointmentIntervalProperty, false)
				.Register(d => d.ShowAllDayAppointmentLocation, out ShowAllDayAppointmentLocationProperty, true)
				.Register(d => d.ShowAllDayAppointmentDescription, out ShowAllDayAppointmentDescriptionProperty, false)
				.Register(d => d.ShowAllDayAppointmentArrowImages, out ShowAllDayAppointmentArrowImagesProperty, true)
				.Register(d => d.ShowAllDayAppointmentRecurrenceImage, out ShowAllDayAppointmentRecurrenceImageProperty, true)
				.Register(d => d.ShowAllDayAppointmentReminderImage, out ShowAllDayAppointmentReminderImageProperty, true)
				.Register(d => d.AllDayAppointmentIntervalStringFormat, out AllDayAppointmentIntervalStringFormatProperty, FormatHelper.AppointmentIntervalStringFormat, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentIntervalStringFormat(newValue), (x, v) => FormatHelper.CoerceAppointmentIntervalStringFormat(v))
				.Register(d => d.AllDayAppointmentFullIntervalStringFormat, out AllDayAppointmentFullIntervalStringFormatProperty, FormatHelper.AppointmentFullIntervalStringFormat, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentFullIntervalStringFormat(newValue), (x, v) => FormatHelper.CoerceAppointmentFullIntervalStringFormat(v))
				.Register(d => d.AllDayAppointmentLeftArrowTextStringFormat, out AllDayAppointmentLeftArrowTextStringFormatProperty, FormatHelper.AppointmentLeftArrowTextStringFormat, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentLeftArrowTextStringFormat(newValue), (x, v) => FormatHelper.CoerceAppointmentLeftArrowTextStringFormat(v))
				.Register(d => d.AllDayAppointmentRightArrowTextStringFormat, out AllDayAppointmentRightArrowTextStringFormatProperty, FormatHelper.AppointmentRightArrowTextStringFormat, (x, oldValue, newValue) => FormatHelper.ValidateAppointmentRightArrowTextStringFormat(newValue), (x, v) => FormatHelper.CoerceAppointmentRightArrowTextStringFormat(v))

				.RegisterReadOnly(d => d.ActualVisibleTime, out ActualVisibleTimePropertyKey, out ActualVisibleTimeProperty, TimeSpanRange.Day, (x, oldValue, newValue) => x.OnActualVisibleTimeChanged(oldValue, newValue))
				.Register(d => d.ShowAllDayArea, out ShowAllDayAreaProperty, true, (x, oldValue, newValue) => x.OnShowAllDayAreaChanged(oldValue, newValue))
				.Register(d => d.ShowTimeIndicatorOverAppointment, out ShowTimeIndicatorOverAppointmentProperty, false)
				.Register(d => d.ShowWorkTimeOnly, out ShowWorkTimeOnlyProperty, false, (x, oldValue, newValue) => x.OnShowWorkTimeOnlyChanged(oldValue, newValue))
				.Register(d => d.SnapToCellsMode, out SnapToCellsModeProperty, SnapToCellsMode.Always, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged))
				.Register(d => d.TimeIndicatorVisibility, out TimeIndicatorVisibilityProperty, TimeIndicatorVisibility.Always, (x, oldValue, newValue) => x.OnTimeIndicatorVisibilityChanged(oldValue, newValue))
				.Register(d => d.TimeMarkerVisibility, out TimeMarkerVisibilityProperty, TimeMarkerVisibility.Always, x => x.OnTimeMarkerVisibilityChanged())
				.Register(d => d.CellMinHeight, out CellMinHeightProperty, 23.0, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged))
				.Register(d => d.AllDayAppointmentMinHeight, out AllDayAppointmentMinHeightProperty, 20.0)
				.Register(d => d.AppointmentMinHeight, out AppointmentMinHeightProperty, 20.0, x => x.QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged))
				.Register(d => d.AllDaySeparatorSize, out AllDaySeparatorSizeProperty, 0.0)
				.Register(d => d.AllDayAreaMinHeight, out AllDayAreaMinHeightProperty, 44.0)
				.Register(d => d.TimeRulers, out TimeRulersProperty, null,
					(x, oldValue, newValue) => x.OnTimeRulersChanged(oldValue, newValue), (x, value) => x.CoerceTimeRulers(value))
				.Register(d => d.TimeRulersSource, out TimeRulersSourceProperty, null,
					(x, e) => x.OnTimeRulersSourceChanged(e))
				.Register(d => d.TimeRulerTemplate, out TimeRulerTemplateProperty, null,
					(x, e) => x.OnTimeRulerTemplateChanged(e))
				.Register(d => d.TimeScale, out TimeScaleProperty, TimeSpan.FromMinutes(30), (x, oldValue, newValue) => x.OnTimeScaleChanged(oldValue, newValue))
				.Register(d => d.TimeScales, out TimeScalesProperty, null)
				.Register(d => d.TimeRulerSize, out TimeRulerSizeProperty, 52.0)
				.Register(d => d.VisibleTime, out VisibleTimeProperty, TimeSpanRange.Day, (x, oldValue, newValue) => x.OnVisibleTimeChanged(oldValue, newValue))
				.Register(d => d.CellStyle, out CellStyleProperty, null)
				.Register(d => d.CellContentTemplate, out CellContentTemplateProperty, null)
				.Register(d => d.CellContentTemplateSelector, out CellContentTemplateSelectorProperty, null)
				.Register(d => d.AllDayCellStyle, out AllDayCellStyleProperty, null)
				.Register(d => d.AllDayCellContentTemplate, out AllDayCellContentTemplateProperty, null)
				.Register(d => d.AllDayCellContentTemplateSelector, out AllDayCellContentTemplateSelectorProperty, null)
				.Register(d => d.AppointmentStyle, out AppointmentStyleProperty, null)
				.Register(d => d.AppointmentContentTemplate, out AppointmentContentTemplateProperty, null)
				.Register(d => d.AppointmentContentTemplateSelector, out AppointmentContentTemplateSelectorProperty, null)
				.Register(d => d.AllDayAppointmentStyle, out AllDayAppointmentStyleProperty, null)
				.Register(d => d.AllDayAppointmentContentTemplate, out AllDayAppointmentContentTemplateProperty, null)
				.Register(d => d.AllDayAppointmentContentTemplateSelector, out AllDayAppointmentContentTemplateSelectorProperty, null)
				.Register(d => d.TimeRulerCellStyle, out TimeRulerCellStyleProperty, null)

				.Register(d => d.TopRowTime, out TopRowTimeProperty, TimeSpan.FromHours(9), (x, oldValue, newValue) => x.OnTopRowTimeChanged(oldValue, newValue))

				.Register(d => d.IsHorizontalScrollSnappingEnabled, out IsHorizontalScrollSnappingEnabledProperty, false)
				.Register(d => d.IsHorizontalPerPixelScrollingEnabled, out IsHorizontalPerPixelScrollingEnabledProperty, true)
				.Register(d => d.IsVerticalPerPixelScrollingEnabled, out IsVerticalPerPixelScrollingEnabledProperty, true);

			TimeRulerAttachedBehaviorProperty = DependencyProperty.RegisterAttached("TimeRulerAttachedBehavior", typeof(ItemsAttachedBehaviorCore<DayViewBase, TimeRuler>), typeof(DayViewBase));
		}
		#region Properties
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentStatus")]
		public bool ShowAllDayAppointmentStatus {
			get { return (bool)GetValue(ShowAllDayAppointmentStatusProperty); }
			set { SetValue(ShowAllDayAppointmentStatusProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentInterval")]
		public bool ShowAllDayAppointmentInterval {
			get { return (bool)GetValue(ShowAllDayAppointmentIntervalProperty); }
			set { SetValue(ShowAllDayAppointmentIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentLocation")]
		public bool ShowAllDayAppointmentLocation {
			get { return (bool)GetValue(ShowAllDayAppointmentLocationProperty); }
			set { SetValue(ShowAllDayAppointmentLocationProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentDescription")]
		public bool ShowAllDayAppointmentDescription {
			get { return (bool)GetValue(ShowAllDayAppointmentDescriptionProperty); }
			set { SetValue(ShowAllDayAppointmentDescriptionProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentArrowImages")]
		public bool ShowAllDayAppointmentArrowImages {
			get { return (bool)GetValue(ShowAllDayAppointmentArrowImagesProperty); }
			set { SetValue(ShowAllDayAppointmentArrowImagesProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentRecurrenceImage")]
		public bool ShowAllDayAppointmentRecurrenceImage {
			get { return (bool)GetValue(ShowAllDayAppointmentRecurrenceImageProperty); }
			set { SetValue(ShowAllDayAppointmentRecurrenceImageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayAppointmentReminderImage")]
		public bool ShowAllDayAppointmentReminderImage {
			get { return (bool)GetValue(ShowAllDayAppointmentReminderImageProperty); }
			set { SetValue(ShowAllDayAppointmentReminderImageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentIntervalStringFormat")]
		public string AllDayAppointmentIntervalStringFormat {
			get { return (string)GetValue(AllDayAppointmentIntervalStringFormatProperty); }
			set { SetValue(AllDayAppointmentIntervalStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentFullIntervalStringFormat")]
		public string AllDayAppointmentFullIntervalStringFormat {
			get { return (string)GetValue(AllDayAppointmentFullIntervalStringFormatProperty); }
			set { SetValue(AllDayAppointmentFullIntervalStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentLeftArrowTextStringFormat")]
		public string AllDayAppointmentLeftArrowTextStringFormat {
			get { return (string)GetValue(AllDayAppointmentLeftArrowTextStringFormatProperty); }
			set { SetValue(AllDayAppointmentLeftArrowTextStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentRightArrowTextStringFormat")]
		public string AllDayAppointmentRightArrowTextStringFormat {
			get { return (string)GetValue(AllDayAppointmentRightArrowTextStringFormatProperty); }
			set { SetValue(AllDayAppointmentRightArrowTextStringFormatProperty, value); }
		}
		/// <summary>
		/// Equals VisibleTime unless ShowWorkTimeOnly is set, in which case it equals
		/// ActualWorkTime. See CalculateActualVisibleTime.
		/// </summary>
		public TimeSpanRange ActualVisibleTime {
			get { return (TimeSpanRange)GetValue(ActualVisibleTimeProperty); }
			private set { SetValue(ActualVisibleTimePropertyKey, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseDateHeaderUseUpperCase")]
		public bool DateHeaderUseUpperCase {
			get { return (bool)GetValue(DateHeaderUseUpperCaseProperty); }
			set { SetValue(DateHeaderUseUpperCaseProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseDateHeaderStringFormat")]
		public string DateHeaderStringFormat {
			get { return (string)GetValue(DateHeaderStringFormatProperty); }
			set { SetValue(DateHeaderStringFormatProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseDateHeaderStringFormats")]
		public IEnumerable<string> DateHeaderStringFormats {
			get { return (IEnumerable<string>)GetValue(DateHeaderStringFormatsProperty); }
			set { SetValue(DateHeaderStringFormatsProperty, value); }
		}
		/// <summary>
		/// A single DateHeaderStringFormat overrides the whole DateHeaderStringFormats list. When
		/// it is null the list is used as is; otherwise a one-element array holding that format is
		/// returned, so "ddd d" yields exactly one candidate format.
		/// </summary>
		internal IEnumerable<string> ActualDateHeaderStringFormats {
			get {
				if (DateHeaderStringFormat == null)
					return DateHeaderStringFormats;
				IEnumerable<string> result = new string[] { DateHeaderStringFormat };
				return result;
			}
		}
		/// <summary>
		/// Also controls the whole-day shortcut in IntersectWithVisibleIntervals, besides queuing
		/// an ActiveViewChanged update.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowAllDayArea")]
		public bool ShowAllDayArea {
			get { return (bool)GetValue(ShowAllDayAreaProperty); }
			set { SetValue(ShowAllDayAreaProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowTimeIndicatorOverAppointment")]
		public bool ShowTimeIndicatorOverAppointment {
			get { return (bool)GetValue(ShowTimeIndicatorOverAppointmentProperty); }
			set { SetValue(ShowTimeIndicatorOverAppointmentProperty, value); }
		}
		/// <summary>
		/// Switches ActualVisibleTime and the clipped visible intervals between VisibleTime and
		/// ActualWorkTime.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseShowWorkTimeOnly")]
		public bool ShowWorkTimeOnly {
			get { return (bool)GetValue(ShowWorkTimeOnlyProperty); }
			set { SetValue(ShowWorkTimeOnlyProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseSnapToCellsMode")]
		public SnapToCellsMode SnapToCellsMode {
			get { return (SnapToCellsMode)GetValue(SnapToCellsModeProperty); }
			set { SetValue(SnapToCellsModeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeIndicatorVisibility")]
		public TimeIndicatorVisibility TimeIndicatorVisibility {
			get { return (TimeIndicatorVisibility)GetValue(TimeIndicatorVisibilityProperty); }
			set { SetValue(TimeIndicatorVisibilityProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeMarkerVisibility")]
		public TimeMarkerVisibility TimeMarkerVisibility {
			get { return (TimeMarkerVisibility)GetValue(TimeMarkerVisibilityProperty); }
			set { SetValue(TimeMarkerVisibilityProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseCellMinHeight")]
		public double CellMinHeight {
			get { return (double)GetValue(CellMinHeightProperty); }
			set { SetValue(CellMinHeightProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentMinHeight")]
		public double AllDayAppointmentMinHeight {
			get { return (double)GetValue(AllDayAppointmentMinHeightProperty); }
			set { SetValue(AllDayAppointmentMinHeightProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAppointmentMinHeight")]
		public double AppointmentMinHeight {
			get { return (double)GetValue(AppointmentMinHeightProperty); }
			set { SetValue(AppointmentMinHeightProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDaySeparatorSize")]
		public double AllDaySeparatorSize {
			get { return (double)GetValue(AllDaySeparatorSizeProperty); }
			set { SetValue(AllDaySeparatorSizeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAreaMinHeight")]
		public double AllDayAreaMinHeight {
			get { return (double)GetValue(AllDayAreaMinHeightProperty); }
			set { SetValue(AllDayAreaMinHeightProperty, value); }
		}
		/// <summary>
		/// Each instance starts with its own empty collection from the constructor. OnInitialized
		/// fills it with defaults if it is still empty after initialization.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeRulers")]
		public TimeRulerCollection TimeRulers {
			get { return (TimeRulerCollection)GetValue(TimeRulersProperty); }
			set { SetValue(TimeRulersProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeRulersSource")]
		public IEnumerable TimeRulersSource {
			get { return (IEnumerable)GetValue(TimeRulersSourceProperty); }
			set { SetValue(TimeRulersSourceProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeRulerTemplate")]
		public DataTemplate TimeRulerTemplate {
			get { return (DataTemplate)GetValue(TimeRulerTemplateProperty); }
			set { SetValue(TimeRulerTemplateProperty, value); }
		}
		/// <summary>
		/// Defaults to 30 minutes. It is the step used when rounding selections and default
		/// selections, and ZoomIn and ZoomOut replace it with a neighbouring entry of TimeScales.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeScale")]
		public TimeSpan TimeScale {
			get { return (TimeSpan)GetValue(TimeScaleProperty); }
			set { SetValue(TimeScaleProperty, value); }
		}
		/// <summary>
		/// An ordered list that ZoomIn and ZoomOut walk by index. It has no change callback, so
		/// editing it does not by itself refresh the view.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeScales")]
		public TimeSpanCollection TimeScales {
			get { return (TimeSpanCollection)GetValue(TimeScalesProperty); }
			set { SetValue(TimeScalesProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeRulerSize")]
		public double TimeRulerSize {
			get { return (double)GetValue(TimeRulerSizeProperty); }
			set { SetValue(TimeRulerSizeProperty, value); }
		}
		/// <summary>
		/// Defaults to TimeSpanRange.Day. It has no effect on ActualVisibleTime while
		/// ShowWorkTimeOnly is true.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseVisibleTime")]
		public TimeSpanRange VisibleTime {
			get { return (TimeSpanRange)GetValue(VisibleTimeProperty); }
			set { SetValue(VisibleTimeProperty, value); }
		}
		/// <summary>
		/// The registered default of 9 hours is replaced in OnAttached by the scheduler's work
		/// start unless the property was set explicitly.
		/// </summary>
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTopRowTime")]
		public TimeSpan TopRowTime {
			get { return (TimeSpan)GetValue(TopRowTimeProperty); }
			set { SetValue(TopRowTimeProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseIsHorizontalScrollSnappingEnabled")]
		public bool IsHorizontalScrollSnappingEnabled {
			get { return (bool)GetValue(IsHorizontalScrollSnappingEnabledProperty); }
			set { SetValue(IsHorizontalScrollSnappingEnabledProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseIsHorizontalPerPixelScrollingEnabled")]
		public bool IsHorizontalPerPixelScrollingEnabled {
			get { return (bool)GetValue(IsHorizontalPerPixelScrollingEnabledProperty); }
			set { SetValue(IsHorizontalPerPixelScrollingEnabledProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseIsVerticalPerPixelScrollingEnabled")]
		public bool IsVerticalPerPixelScrollingEnabled {
			get { return (bool)GetValue(IsVerticalPerPixelScrollingEnabledProperty); }
			set { SetValue(IsVerticalPerPixelScrollingEnabledProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseCellStyle")]
		public Style CellStyle {
			get { return (Style)GetValue(CellStyleProperty); }
			set { SetValue(CellStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseCellContentTemplate")]
		public DataTemplate CellContentTemplate {
			get { return (DataTemplate)GetValue(CellContentTemplateProperty); }
			set { SetValue(CellContentTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseCellContentTemplateSelector")]
		public DataTemplateSelector CellContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(CellContentTemplateSelectorProperty); }
			set { SetValue(CellContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayCellStyle")]
		public Style AllDayCellStyle {
			get { return (Style)GetValue(AllDayCellStyleProperty); }
			set { SetValue(AllDayCellStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayCellContentTemplate")]
		public DataTemplate AllDayCellContentTemplate {
			get { return (DataTemplate)GetValue(AllDayCellContentTemplateProperty); }
			set { SetValue(AllDayCellContentTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayCellContentTemplateSelector")]
		public DataTemplateSelector AllDayCellContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(AllDayCellContentTemplateSelectorProperty); }
			set { SetValue(AllDayCellContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAppointmentStyle")]
		public Style AppointmentStyle {
			get { return (Style)GetValue(AppointmentStyleProperty); }
			set { SetValue(AppointmentStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAppointmentContentTemplate")]
		public DataTemplate AppointmentContentTemplate {
			get { return (DataTemplate)GetValue(AppointmentContentTemplateProperty); }
			set { SetValue(AppointmentContentTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAppointmentContentTemplateSelector")]
		public DataTemplateSelector AppointmentContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(AppointmentContentTemplateSelectorProperty); }
			set { SetValue(AppointmentContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentStyle")]
		public Style AllDayAppointmentStyle {
			get { return (Style)GetValue(AllDayAppointmentStyleProperty); }
			set { SetValue(AllDayAppointmentStyleProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentContentTemplate")]
		public DataTemplate AllDayAppointmentContentTemplate {
			get { return (DataTemplate)GetValue(AllDayAppointmentContentTemplateProperty); }
			set { SetValue(AllDayAppointmentContentTemplateProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseAllDayAppointmentContentTemplateSelector")]
		public DataTemplateSelector AllDayAppointmentContentTemplateSelector {
			get { return (DataTemplateSelector)GetValue(AllDayAppointmentContentTemplateSelectorProperty); }
			set { SetValue(AllDayAppointmentContentTemplateSelectorProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewBaseTimeRulerCellStyle")]
		public Style TimeRulerCellStyle {
			get { return (Style)GetValue(TimeRulerCellStyleProperty); }
			set { SetValue(TimeRulerCellStyleProperty, value); }
		}
		#endregion
		/// <summary>
		/// Replaces TimeRulers while the flag makes CoerceTimeRulers and OnTimeRulersChanged pass
		/// the value straight through, skipping SchedulerComponentHelper. SetCurrentValue keeps any
		/// binding on the property. The flag is cleared right after, so later assignments take the
		/// normal path again.
		/// </summary>
		internal void AssignTimeRulers(TimeRulerCollection value) {
			suppressTimeRulersChangeHandler = true;
			SetCurrentValue(TimeRulersProperty, value);
			suppressTimeRulersChangeHandler = false;
		}
		#region Coerce handlers
		/// <summary>
		/// On the normal path the value goes through SchedulerComponentHelper.CoerceProperty.
		/// During AssignTimeRulers it is returned unchanged.
		/// </summary>
		TimeRulerCollection CoerceTimeRulers(TimeRulerCollection value) {
			if (suppressTimeRulersChangeHandler)
				return value;
			return SchedulerComponentHelper.CoerceProperty<TimeRulerCollection>(this, value, false);
		}
		#endregion
		#region OnChanged Handlers
		/// <summary>
		/// Skipped during AssignTimeRulers; otherwise the old and new collections are handed to
		/// SchedulerComponentHelper.OnPropertyChanged.
		/// </summary>
		void OnTimeRulersChanged(TimeRulerCollection oldValue, TimeRulerCollection newValue) {
			if (suppressTimeRulersChangeHandler)
				return;
			SchedulerComponentHelper.OnPropertyChanged(this, oldValue, newValue);
		}
		#endregion
		/// <summary>
		/// Calculated by the visual data on every read, so VisualData must already be a
		/// DayViewVisualDataBase, which RecreateVisualData ensures.
		/// </summary>
		internal TimeSpan BottomRowTime { get { return ((DayViewVisualDataBase)VisualData).CalcBottomRowTime(); } }
		protected override bool IsRightCellContextMenuPlacementMode { get { return false; } }
		/// <summary>
		/// Three cases. With no scheduler it uses the default value of
		/// SchedulerControl.WorkTimeProperty. With custom work times it uses the total range of the
		/// per-resource cache, which is refreshed by UpdateInnerVisibleWorkTimeCore. Otherwise it
		/// uses the scheduler's plain WorkTime.
		/// </summary>
		internal override TimeSpanRange ActualWorkTime {
			get {
				if (Scheduler == null)
					return (TimeSpanRange)SchedulerControl.WorkTimeProperty.DefaultMetadata.DefaultValue;
				else if (Scheduler.IsCustomWorkTime)
					return customWorkTimesCache.TotalRange;
				else
					return Scheduler.WorkTime;
			}
		}
		/// <summary>
		/// Returns the readonly field. Its contents are replaced in place by
		/// UpdateVisibleIntervals, so holders of this reference see the updates.
		/// </summary>
		internal override TimeIntervalCollection InnerActualVisibleIntervals { get { return innerActualVisibleIntervals; } }
		/// <summary>
		/// The start is floored to TimeScale steps counted from the visible start on the start's
		/// date. The end is ceiled to steps counted from the visible start time of day. For
		/// example, with a 30-minute scale and a visible start of 0:00, 10:10–10:40 becomes
		/// 10:00–11:00.
		/// </summary>
		public override DateTimeRange RoundSelectedInterval(DateTimeRange interval) {
			TimeSpan startTimeOfDay = ActualVisibleTime.Start;
			DateTime startDate = interval.Start.Date.Add(startTimeOfDay);
			DateTime startTime = interval.Start;
			// An open start (MinValue) with a real end is replaced by the last tick before the
			// end, so the range begins in the cell that contains the end.
			if (interval.Start == DateTime.MinValue && interval.End != DateTime.MinValue)
				startTime = interval.End.AddTicks(-1);
			startTime = DateTimeHelper.Floor(startTime, TimeScale, startDate);
			DateTime endTime = DateTimeHelper.Ceil(interval.End, TimeScale, startTimeOfDay);
			return new DateTimeRange(startTime, endTime);
		}
		/// <summary>
		/// Scrolls the resource window only as far as needed. A resource before the window becomes
		/// the first visible one, and a resource at or past the window's end becomes the last. For
		/// example, with first=2, three resources per page and index 6, Floor(2+3)=5 ≤ 6, so first
		/// becomes 4 and resources 4–6 are shown.
		/// </summary>
		public override void EnsureResourceVisible(ResourceItem resource) {
			int index = VisibleResources.IndexOf(resource);
			double val = (double)index;
			double resPerPage = ResourcesPerPage;
			if (FirstVisibleResourceIndex > val)
				FirstVisibleResourceIndex = val;
			else if (Math.Floor(FirstVisibleResourceIndex + resPerPage) <= val)
				FirstVisibleResourceIndex = val - resPerPage + 1;
		}
		/// <summary>
		/// Finds the TimeScales entry nearest the current TimeScale and moves to the entry after
		/// it. If TimeScales held 60, 30 and 15 minutes in that order and TimeScale were 30, ZoomIn
		/// would set 15.
		/// </summary>
		public override void ZoomIn() {
			int currentTimeSlotIndex = TimeScales.FindNearestTimeSpanIndex(TimeScale);
			if (!CanZoomInCore(currentTimeSlotIndex)) return;
			TimeScale = TimeScales[currentTimeSlotIndex + 1];
		}
		/// <summary>
		/// Moves to the entry before the nearest one. In the 60/30/15 example, a TimeScale of 30
		/// becomes 60.
		/// </summary>
		public override void ZoomOut() {
			int currentTimeSlotIndex = TimeScales.FindNearestTimeSpanIndex(TimeScale);
			if (!CanZoomOutCore(currentTimeSlotIndex)) return;
			TimeScale = TimeScales[currentTimeSlotIndex - 1];
		}
		/// <summary>
		/// Uses the same nearest-index lookup as ZoomIn, so the command state matches what ZoomIn
		/// would do.
		/// </summary>
		internal override bool CanZoomIn() {
			return CanZoomInCore(TimeScales.FindNearestTimeSpanIndex(TimeScale));
		}
		internal override bool CanZoomOut() {
			return CanZoomOutCore(TimeScales.FindNearestTimeSpanIndex(TimeScale));
		}
		/// <summary>
		/// A new selection manager is created for each call, so no selection state is kept between
		/// moves.
		/// </summary>
		internal override void MoveSelection(SelectionAction direction, bool continueSelection) {
			DayViewCellSelectionManager selectionManager = new DayViewCellSelectionManager(Scheduler, this);
			selectionManager.MoveSelection(direction, continueSelection);
		}
		internal override AppointmentResizeController CreateResizeController() {
			return new AppointmentDayViewResizeController();
		}
		/// <summary>
		/// The new visual data is fully prepared, with cell containers created and cells
		/// invalidated, before it is published as VisualData. The top row is then applied under
		/// topRowTimeLocker. If that changes TopRowTime, OnTopRowTimeChanged finds the lock held
		/// and does not call SetTopRowTime a second time or queue UpdateMoreButtons.
		/// </summary>
		internal override void RecreateVisualData() {
			if (Scheduler == null) return;
			DayViewVisualDataBase visualData = CreateVisualData();
			visualData.CreateCellContainers();
			visualData.InvalidateCells();
			VisualData = visualData;
			topRowTimeLocker.DoLockedAction(() => {
				visualData.SetTopRowTime();
			});
		}
		/// <summary>
		/// Date grouping gets the group-by-date layout; any other group type falls back to the
		/// group-by-resource layout.
		/// </summary>
		DayViewVisualDataBase CreateVisualData() {
			if (Scheduler.ActualGroupType == SchedulerGroupType.Date)
				return new DayViewGroupByDateVisualData(this);
			return new DayViewGroupByResourceVisualData(this);
		}
		/// <summary>
		/// Wraps the current TimeScale in a fixed-size scale, so every cell has the same length.
		/// </summary>
		internal override ITimeScale GetBaseTimeScale() {
			return new FixedTimeScale(TimeScale);
		}
		/// <summary>
		/// Runs through the scheduler's action queue. If the appointment does not overlap the
		/// visible intervals (touching bounds do not count), the scheduler is first moved to the
		/// appointment's date. Then the visual data is asked to bring the appointment's range into
		/// view.
		/// </summary>
		internal override void MakeAppointmentVisible(AppointmentItem appointment) {
			Scheduler.ActionQueue.Immediate(() => {
				if (!InnerActualVisibleIntervals.Interval.IntersectsWithExcludingBoundsEx(appointment.ToTimeInterval()))
					Scheduler.Start = appointment.Start.Date;
				((DayViewVisualDataBase)VisualData).EnsureIntervalVisible(new DateTimeRange(appointment.Start, appointment.End));
			});
		}
		/// <summary>
		/// Starts from the visible range start and moves it up to the work-day start if it is
		/// earlier, then floors it to TimeScale and selects one cell. For example, a visible start
		/// of 0:00 with work from 9:00 and a 30-minute scale gives 9:00–9:30.
		/// </summary>
		internal override DateTimeRange CreateDefaultSelectedInterval() {
			DateTime startTime = GetVisibleRange().Start;
			DateTime startOfWorkDay = startTime.Date + ActualWorkTime.Start;
			if (startTime < startOfWorkDay)
				startTime = startOfWorkDay;
			startTime = DateTimeHelper.Floor(startTime, TimeScale);
			return new DateTimeRange(startTime, startTime + TimeScale);
		}
		/// <summary>
		/// Always returns at least one range when there is no scheduler or no custom work time: the
		/// default work time, or the work time for the interval's start day and the scheduler's
		/// work days. With custom work times the cache decides per interval and resource.
		/// </summary>
		internal IEnumerable<TimeSpanRange> TryGetWorkTimes(DateTimeRange interval, ResourceItem resource) {
			if (Scheduler == null)
				return new List<TimeSpanRange>() { (TimeSpanRange)SchedulerControl.WorkTimeProperty.DefaultMetadata.DefaultValue };
			if (Scheduler.IsCustomWorkTime)
				return customWorkTimesCache.FindRanges(interval, resource);
			else
				return new List<TimeSpanRange>() { GetActualWorkTime(interval.Start, Scheduler.WorkDays) };
		}
		/// <summary>
		/// Shortcut for whole-day selections when the all-day area is shown. If the selection
		/// starts and ends at midnight and its overlap with the scheduler's visible intervals is
		/// non-empty and still midnight-aligned, that overlap is returned as is, so all-day
		/// selections are not clipped to visible hours.
		/// </summary>
		internal override DateTimeRange IntersectWithVisibleIntervals(DateTimeRange selection) {
			if (ShowAllDayArea)
				if (selection.Start == selection.Start.Date)
					if (selection.End == selection.End.Date) {
						DateTimeRange visibleRange = Scheduler.InnerVisibleIntervals.Interval.ToDateTimeRange().Intersect(selection);
						if (visibleRange != DateTimeRange.Empty)
							if (visibleRange.Start == visibleRange.Start.Date)
								if (visibleRange.End == visibleRange.End.Date)
									return visibleRange;
					}
			// Fallback: the union of the selection's overlaps with each clipped visible interval.
			// It stays Empty when nothing overlaps, and the first non-empty overlap seeds the
			// result.
			DateTimeRange result = DateTimeRange.Empty;
			foreach (TimeInterval interval in InnerActualVisibleIntervals) {
				DateTimeRange intervalRange = interval.ToDateTimeRange();
				DateTimeRange intersectionResult = intervalRange.Intersect(selection);
				if (!intersectionResult.IsEmpty)
					if (result.IsEmpty)
						result = intersectionResult;
					else
						result = result.Union(intervalRange.Intersect(selection));
			}
			return result;
		}
		/// <summary>
		/// The base placement is tried first; a focused time ruler cell is tried only when the base
		/// found no target.
		/// </summary>
		protected override bool SetContextMenuPlacementTargetFromCell() {
			return base.SetContextMenuPlacementTargetFromCell() || SetTimeRulerContextMenu();
		}
		/// <summary>
		/// Searches the scheduler's visual tree from its root for a focused time ruler cell. When
		/// one is found, it passes the cell and time-ruler menu types to AllowContextMenu and
		/// places the menu on that element.
		/// </summary>
		bool SetTimeRulerContextMenu() {
			FrameworkElement targetElement = LayoutHelper.FindElement(Scheduler.schedulerRoot, (e) => ContextMenuTimeRulerPredicate(e));
			if (targetElement == null)
				return false;
			AllowContextMenu(ContextMenuType.CellContextMenu, ContextMenuType.TimeRulerContextMenu);
			SetContextMenuPlacementTargetCore(targetElement);
			return true;
		}
		/// <summary>
		/// Only a TimeRulerCellControl that currently has focus qualifies, so an unfocused ruler
		/// never receives the menu.
		/// </summary>
		bool ContextMenuTimeRulerPredicate(FrameworkElement element) {
			if (!(element is TimeRulerCellControl))
				return false;
			TimeRulerCellControl timeRulerCell = (TimeRulerCellControl)element;
			return timeRulerCell != null && timeRulerCell.IsFocused;
		}
		/// <summary>
		/// The base update always runs. The clipped intervals are rebuilt only when the view is
		/// attached and active, using work time when ShowWorkTimeOnly is set and VisibleTime
		/// otherwise. They are copied into the existing readonly collection through TransformTo
		/// instead of replacing it.
		/// </summary>
		internal override void UpdateVisibleIntervals(TimeIntervalCollection visibleIntervals) {
			base.UpdateVisibleIntervals(visibleIntervals);
			if (Scheduler == null || !IsActive)
				return;
			TimeIntervalCollection innerActualVisibleIntervals = CreateActualIntervals(ShowWorkTimeOnly ? ActualWorkTime : VisibleTime, visibleIntervals);
			InnerActualVisibleIntervals.TransformTo(innerActualVisibleIntervals);
		}
		/// <summary>
		/// The custom work-time cache must be refreshed before ActualVisibleTime is recalculated,
		/// because ActualWorkTime reads the cache's total range when custom work times are on.
		/// </summary>
		internal override void UpdateInnerVisibleWorkTime(TimeIntervalCollection visibleIntervals) {
			if (Scheduler == null || !IsActive)
				return;
			this.UpdateInnerVisibleWorkTimeCore(visibleIntervals, this.Scheduler.VisibleResources);
			SetActualVisibleTime(CalculateActualVisibleTime());
		}
		/// <summary>
		/// Lets derived views set the read-only ActualVisibleTime, which triggers
		/// OnActualVisibleTimeChanged when the value differs.
		/// </summary>
		protected void SetActualVisibleTime(TimeSpanRange value) {
			ActualVisibleTime = value;
		}
		/// <summary>
		/// Matters only while work time is shown: changing the visible resources can change the
		/// custom work-time cache, so the intervals are clipped again to ActualWorkTime.
		/// </summary>
		internal override void UpdateVisibleIntervalsAfterUpdateVisibleResources(TimeIntervalCollection visibleIntervals) {
			if (!IsActive || !ShowWorkTimeOnly)
				return;
			TimeIntervalCollection innerActualVisibleIntervals = CreateActualIntervals(ActualWorkTime, visibleIntervals);
			InnerActualVisibleIntervals.TransformTo(innerActualVisibleIntervals);
		}
		#region Attaching
		/// <summary>
		/// Subscribes to work-time changes so that ActualVisibleTime follows them. Unless
		/// TopRowTime was set explicitly, it is moved to the scheduler's work start through
		/// SetCurrentValue; for example, a work start of 8:00 replaces the 9:00 default.
		/// </summary>
		protected override void OnAttached() {
			base.OnAttached();
			Scheduler.WorkTimeChanged += OnWorkTimeChanged;
			if (!DayViewSettingsSyncHelper.IsPropertySet(this, TopRowTimeProperty))
				SetCurrentValue(TopRowTimeProperty, Scheduler.WorkTime.Start);
		}
		/// <summary>
		/// Unsubscribes before the base detaches, while Scheduler still refers to the control that
		/// was subscribed to.
		/// </summary>
		protected override void OnDetaching() {
			Scheduler.WorkTimeChanged -= OnWorkTimeChanged;
			base.OnDetaching();
		}
		#endregion
		/// <summary>
		/// Fill in default rulers and scales only when none were supplied, for example from XAML,
		/// before initialization ended. This keeps values set by the user. A view already active
		/// was built without them, so it is built again.
		/// </summary>
		protected override void OnInitialized(EventArgs e) {
			base.OnInitialized(e);
			if (TimeRulers.Count == 0)
				TimeRulers.InitializeDefault();
			if (TimeScales.Count == 0)
				TimeScales.InitializeDefault();
			UpdateViewControl();
		}
		/// <summary>
		/// Inner visible intervals for day views use the day-based interval collection.
		/// </summary>
		protected override TimeIntervalCollection CreateInnerVisibleIntervals() {
			return new DayIntervalCollection();
		}
		/// <summary>
		/// VisibleTime unless ShowWorkTimeOnly, in which case ActualWorkTime. With no scheduler
		/// that falls back to the default work time.
		/// </summary>
		TimeSpanRange CalculateActualVisibleTime() {
			if (!ShowWorkTimeOnly)
				return VisibleTime;
			return ActualWorkTime;
		}
		/// <summary>
		/// Each scheduler interval is cloned and reshaped into its visible hours. The start moves
		/// forward by visibleTime.Start, and the end becomes the interval start plus
		/// visibleTime.End, capped at what fits before DateTime.MaxValue so the addition cannot
		/// overflow. For example, a day starting at midnight with a visible time of 8:00–17:00
		/// becomes 8:00–17:00 on that day.
		/// </summary>
		TimeIntervalCollection CreateActualIntervals(TimeSpanRange visibleTime, TimeIntervalCollection visibleIntervals) {
			TimeIntervalCollection visIntervals = new TimeIntervalCollection();
			foreach (TimeInterval interval in visibleIntervals) {
				TimeInterval visInterval = interval.Clone(true);
				DateTime visIntervalStart = visInterval.Start + visibleTime.Start;
				TimeSpan fitInDay = DateTime.MaxValue - visInterval.Start;
				TimeSpan visDuration = fitInDay < visibleTime.End ? fitInDay : visibleTime.End;
				DateTime visIntervalEnd = visInterval.Start + visDuration;
				visInterval.Start = visIntervalStart;
				visInterval.End = visIntervalEnd;
				visIntervals.Add(visInterval);
			}
			return visIntervals;
		}
		/// <summary>
		/// Only custom work times need a cache refresh. Otherwise ActualWorkTime reads
		/// Scheduler.WorkTime directly, so there is nothing to update.
		/// </summary>
		void UpdateInnerVisibleWorkTimeCore(TimeIntervalCollection visibleIntervals, IList<ResourceItem> visibleResources) {
			if (Scheduler.IsCustomWorkTime) {
				CalculateWorkTimes(customWorkTimesCache, visibleIntervals, visibleResources);
			}
		}
		/// <summary>
		/// A negative index means no usable match in TimeScales. Otherwise zooming in needs a
		/// following entry: with 3 scales, index 1 can zoom in but index 2 cannot.
		/// </summary>
		bool CanZoomInCore(int currentSlotIndex) {
			if (currentSlotIndex < 0)
				return false;
			return currentSlotIndex + 1 < TimeScales.Count;
		}
		/// <summary>
		/// Zooming out needs a preceding entry, so index 0 cannot zoom out.
		/// </summary>
		bool CanZoomOutCore(int currentSlotIndex) {
			if (currentSlotIndex < 0)
				return false;
			return currentSlotIndex - 1 >= 0;
		}
		#region Property change handlers
		/// <summary>
		/// Reaches the view only through ActualVisibleTime. When ShowWorkTimeOnly is set, the
		/// recalculated value does not change, and nothing is refreshed.
		/// </summary>
		void OnVisibleTimeChanged(TimeSpanRange oldValue, TimeSpanRange newValue) {
			SetActualVisibleTime(CalculateActualVisibleTime());
		}
		/// <summary>
		/// Before any visual data exists there is nothing to scroll; RecreateVisualData applies the
		/// top row time later. The locker skips this work while RecreateVisualData is itself
		/// applying the top row.
		/// </summary>
		void OnTopRowTimeChanged(TimeSpan oldValue, TimeSpan newValue) {
			if (VisualData == null)
				return;
			topRowTimeLocker.DoLockedActionIfNotLocked(() => {
				((DayViewVisualDataBase)VisualData).SetTopRowTime();
				QueueOrRunApplyChanges(SchedulerChangeActions.UpdateMoreButtons);
			});
		}
		/// <summary>
		/// Refreshes the custom work-time cache for the current intervals and resources first, so
		/// that the recalculated ActualVisibleTime sees the new work time.
		/// </summary>
		void OnWorkTimeChanged(object sender, EventArgs e) {
			if (Scheduler != null)
				UpdateInnerVisibleWorkTimeCore(Scheduler.InnerVisibleIntervals, Scheduler.VisibleResources);
			SetActualVisibleTime(CalculateActualVisibleTime());
		}
		void OnShowWorkTimeOnlyChanged(bool oldValue, bool newValue) {
			SetActualVisibleTime(CalculateActualVisibleTime());
		}
		/// <summary>
		/// Every actual change of ActualVisibleTime reclips the visible intervals and then queues a
		/// refresh of the active view, in that order.
		/// </summary>
		void OnActualVisibleTimeChanged(TimeSpanRange oldValue, TimeSpanRange newValue) {
			Update(UpdateActions.UpdateIntervals);
			QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged);
		}
		void OnShowAllDayAreaChanged(bool oldValue, bool newValue) {
			QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged);
		}
		void OnTimeScaleChanged(TimeSpan oldValue, TimeSpan newValue) {
			QueueOrRunApplyChanges(SchedulerChangeActions.ActiveViewChanged);
		}
		/// <summary>
		/// Generates TimeRuler objects into the TimeRulers collection from the new source, creating
		/// each with a new TimeRuler and applying TimeRulerTemplate through the attached behavior.
		/// </summary>
		void OnTimeRulersSourceChanged(DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<DayViewBase, TimeRuler>.OnItemsSourcePropertyChanged(this, e, TimeRulerAttachedBehaviorProperty, TimeRulerTemplateProperty, null, null,
				owner => TimeRulers, owner => new TimeRuler());
		}
		void OnTimeRulerTemplateChanged(DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<DayViewBase, TimeRuler>.OnItemsGeneratorTemplatePropertyChanged(this, e, TimeRulerAttachedBehaviorProperty);
		}
		/// <summary>
		/// Does nothing until visual data exists; the indicators built with the visual data then
		/// use the current value.
		/// </summary>
		void OnTimeIndicatorVisibilityChanged(TimeIndicatorVisibility oldValue, TimeIndicatorVisibility newValue) {
			if (VisualData != null)
				((DayViewVisualDataBase)VisualData).UpdateTimeIndicators();
		}
		/// <summary>
		/// Does nothing until visual data exists, like the time indicator handler.
		/// </summary>
		void OnTimeMarkerVisibilityChanged() {
			if (VisualData != null)
				((DayViewVisualDataBase)VisualData).RecalcTimeMarkerVisibility();
		}
		#endregion
		/// <summary>
		/// Created once in the constructor and then only refilled, never replaced. See
		/// UpdateVisibleIntervals.
		/// </summary>
		readonly TimeIntervalCollection innerActualVisibleIntervals;
		/// <summary>
		/// Held while RecreateVisualData applies the top row time, so OnTopRowTimeChanged does not
		/// apply it again.
		/// </summary>
		readonly Locker topRowTimeLocker = new Locker();
		/// <summary>
		/// Per-resource custom work times. It is filled only when the scheduler uses custom work
		/// time and is read by ActualWorkTime and TryGetWorkTimes.
		/// </summary>
		readonly CustomDayWorkTimesCache customWorkTimesCache = new CustomDayWorkTimesCache();
		/// <summary>
		/// True only for the duration of AssignTimeRulers.
		/// </summary>
		bool suppressTimeRulersChangeHandler;
		/// <summary>
		/// Gives each instance its own TimeRulers and TimeScales collections through
		/// SetCurrentValue, since the registered defaults are null. A collection stored as a
		/// metadata default would be shared by every view.
		/// </summary>
		protected DayViewBase() {
			innerActualVisibleIntervals = new TimeIntervalCollection();
			SetCurrentValue(TimeRulersProperty, new TimeRulerCollection());
			SetCurrentValue(TimeScalesProperty, new TimeSpanCollection());
		}
	}
}
