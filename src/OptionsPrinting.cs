/*
 * Holds a scheduler's print settings as freezable dependency properties: the print interval, the
 * resources to print, and for each report kind whether a calendar or interval is shown and how
 * many items go on a page. GetPrintResources picks the resources in a fixed order of precedence.
 * GetPrintAppointments takes that choice and the interval, falling back to the scheduler's visible
 * intervals, and filters the owner's appointments with them. Both methods read the owning
 * SchedulerControl on their fallback paths, so the component must be attached to a scheduler
 * before it prints.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduling {
	public class OptionsPrinting : SchedulerFreezableComponent {
		/// <summary>
		/// These readonly fields are assigned only through the out parameters of the registration
		/// chain in the static constructor.
		/// </summary>
		public static readonly DependencyProperty PrintIntervalProperty;
		public static readonly DependencyProperty PrintResourcesProperty;
		public static readonly DependencyProperty PrintResourcesSourceProperty;
		public static readonly DependencyProperty DailyReportShowCalendarProperty;
		public static readonly DependencyProperty DailyReportShowIntervalProperty;
		public static readonly DependencyProperty DailyReportDaysPerPageProperty;
		public static readonly DependencyProperty DailyReportResourcesPerPageProperty;
		public static readonly DependencyProperty WeeklyReportShowCalendarProperty;
		public static readonly DependencyProperty WeeklyReportShowIntervalProperty;
		public static readonly DependencyProperty WeeklyReportResourcesPerPageProperty;
		public static readonly DependencyProperty MonthlyReportShowCalendarProperty;
		public static readonly DependencyProperty MonthlyReportShowIntervalProperty;
		public static readonly DependencyProperty MonthlyReportResourcesPerPageProperty;
		public static readonly DependencyProperty TimelineReportShowCalendarProperty;
		public static readonly DependencyProperty TimelineReportShowIntervalProperty;
		public static readonly DependencyProperty TimelineReportResourcesPerPageProperty;
		public static readonly DependencyProperty TimelineReportIntervalsPerPageProperty;
		/// <summary>
		/// This is the only ShowCalendar flag registered with false as its default; the other four
		/// default to true.
		/// </summary>
		public static readonly DependencyProperty TrifoldReportShowCalendarProperty;
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingPrintInterval")]
		public DateTimeRange PrintInterval {
			get { return (DateTimeRange)GetValue(PrintIntervalProperty); }
			set { SetValue(PrintIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingPrintResources")]
		public IEnumerable<ResourceItem> PrintResources {
			get { return (IEnumerable<ResourceItem>)GetValue(PrintResourcesProperty); }
			set { SetValue(PrintResourcesProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingPrintResourcesSource")]
		public IEnumerable<object> PrintResourcesSource {
			get { return (IEnumerable<object>)GetValue(PrintResourcesSourceProperty); }
			set { SetValue(PrintResourcesSourceProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingDailyReportShowCalendar")]
		public bool DailyReportShowCalendar {
			get { return (bool)GetValue(DailyReportShowCalendarProperty); }
			set { SetValue(DailyReportShowCalendarProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingDailyReportShowInterval")]
		public bool DailyReportShowInterval {
			get { return (bool)GetValue(DailyReportShowIntervalProperty); }
			set { SetValue(DailyReportShowIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingDailyReportDaysPerPage")]
		public int DailyReportDaysPerPage {
			get { return (int)GetValue(DailyReportDaysPerPageProperty); }
			set { SetValue(DailyReportDaysPerPageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingDailyReportResourcesPerPage")]
		public int DailyReportResourcesPerPage {
			get { return (int)GetValue(DailyReportResourcesPerPageProperty); }
			set { SetValue(DailyReportResourcesPerPageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingWeeklyReportShowCalendar")]
		public bool WeeklyReportShowCalendar {
			get { return (bool)GetValue(WeeklyReportShowCalendarProperty); }
			set { SetValue(WeeklyReportShowCalendarProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingWeeklyReportShowInterval")]
		public bool WeeklyReportShowInterval {
			get { return (bool)GetValue(WeeklyReportShowIntervalProperty); }
			set { SetValue(WeeklyReportShowIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingWeeklyReportResourcesPerPage")]
		public int WeeklyReportResourcesPerPage {
			get { return (int)GetValue(WeeklyReportResourcesPerPageProperty); }
			set { SetValue(WeeklyReportResourcesPerPageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingMonthlyReportShowCalendar")]
		public bool MonthlyReportShowCalendar {
			get { return (bool)GetValue(MonthlyReportShowCalendarProperty); }
			set { SetValue(MonthlyReportShowCalendarProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingMonthlyReportShowInterval")]
		public bool MonthlyReportShowInterval {
			get { return (bool)GetValue(MonthlyReportShowIntervalProperty); }
			set { SetValue(MonthlyReportShowIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingMonthlyReportResourcesPerPage")]
		public int MonthlyReportResourcesPerPage {
			get { return (int)GetValue(MonthlyReportResourcesPerPageProperty); }
			set { SetValue(MonthlyReportResourcesPerPageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingTimelineReportShowCalendar")]
		public bool TimelineReportShowCalendar {
			get { return (bool)GetValue(TimelineReportShowCalendarProperty); }
			set { SetValue(TimelineReportShowCalendarProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingTimelineReportShowInterval")]
		public bool TimelineReportShowInterval {
			get { return (bool)GetValue(TimelineReportShowIntervalProperty); }
			set { SetValue(TimelineReportShowIntervalProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingTimelineReportResourcesPerPage")]
		public int TimelineReportResourcesPerPage {
			get { return (int)GetValue(TimelineReportResourcesPerPageProperty); }
			set { SetValue(TimelineReportResourcesPerPageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingTimelineReportIntervalsPerPage")]
		public int TimelineReportIntervalsPerPage {
			get { return (int)GetValue(TimelineReportIntervalsPerPageProperty); }
			set { SetValue(TimelineReportIntervalsPerPageProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("OptionsPrintingTrifoldReportShowCalendar")]
		public bool TrifoldReportShowCalendar {
			get { return (bool)GetValue(TrifoldReportShowCalendarProperty); }
			set { SetValue(TrifoldReportShowCalendarProperty, value); }
		}
		/// <summary>
		/// Hides the base Owner with a typed view of it. The cast throws if the owner is not a
		/// SchedulerControl, and a null owner stays null.
		/// </summary>
		new SchedulerControl Owner { get { return (SchedulerControl)base.Owner; } }
		/// <summary>
		/// Registers every property with its default in one chain. The out parameters are what fill
		/// the readonly fields above, which is why this has to run in the static constructor.
		/// </summary>
		static OptionsPrinting() {
			DependencyPropertyRegistrator<OptionsPrinting>.New()
				.Register(x => x.PrintInterval, out PrintIntervalProperty, DateTimeRange.Empty)
				.Register(x => x.PrintResources, out PrintResourcesProperty, (IEnumerable<ResourceItem>)null)
				.Register(x => x.PrintResourcesSource, out PrintResourcesSourceProperty, (IEnumerable<object>)null)
				.Register(x => x.DailyReportShowCalendar, out DailyReportShowCalendarProperty, true)
				.Register(x => x.DailyReportShowInterval, out DailyReportShowIntervalProperty, true)
				.Register(x => x.DailyReportDaysPerPage, out DailyReportDaysPerPageProperty, 0)
				.Register(x => x.DailyReportResourcesPerPage, out DailyReportResourcesPerPageProperty, 0)
				.Register(x => x.WeeklyReportShowCalendar, out WeeklyReportShowCalendarProperty, true)
				.Register(x => x.WeeklyReportShowInterval, out WeeklyReportShowIntervalProperty, true)
				.Register(x => x.WeeklyReportResourcesPerPage, out WeeklyReportResourcesPerPageProperty, 0)
				.Register(x => x.MonthlyReportShowCalendar, out MonthlyReportShowCalendarProperty, true)
				.Register(x => x.MonthlyReportShowInterval, out MonthlyReportShowIntervalProperty, true)
				.Register(x => x.MonthlyReportResourcesPerPage, out MonthlyReportResourcesPerPageProperty, 0)
				.Register(x => x.TimelineReportShowCalendar, out TimelineReportShowCalendarProperty, true)
				.Register(x => x.TimelineReportShowInterval, out TimelineReportShowIntervalProperty, true)
				.Register(x => x.TimelineReportResourcesPerPage, out TimelineReportResourcesPerPageProperty, 0)
				.Register(x => x.TimelineReportIntervalsPerPage, out TimelineReportIntervalsPerPageProperty, 0)
				.Register(x => x.TrifoldReportShowCalendar, out TrifoldReportShowCalendarProperty, false);
		}
		/// <summary>
		/// The registered defaults of the two collections are null. SetCurrentValue gives each
		/// instance its own empty list without changing the value source, so a later binding or
		/// style can still supply the value.
		/// </summary>
		public OptionsPrinting() {
			SetCurrentValue(PrintResourcesProperty, new List<ResourceItem>());
			SetCurrentValue(PrintResourcesSourceProperty, new List<object>());
		}
		/// <summary>
		/// Precedence is: PrintResources if it has items, then mapped PrintResourcesSource if it
		/// has items, then the owner's visible resources. For example, with PrintResources empty
		/// and three source objects of which one has no ResourceItem, two items come back. If no
		/// source object matches at all, the result is empty; it does not fall back to the visible
		/// resources. The mapping is lazy, so it runs against ResourceItems each time the result is
		/// enumerated.
		/// </summary>
		internal IEnumerable<ResourceItem> GetPrintResources() {
			if(PrintResources != null && PrintResources.Any())
				return PrintResources;
			if(PrintResourcesSource != null && PrintResourcesSource.Any())
				return PrintResourcesSource.Select(x => Owner.ResourceItems.GetBySourceObject(x)).Where(x => x != null);
			return Owner.ResourceItems.VisibleResources;
		}
		/// <summary>
		/// What prints: the appointments of the print interval, the scheduler's visible one while
		/// none is set, that have one of the print resources, or none; occurrences in place of
		/// their patterns, by start.
		/// </summary>
		internal IEnumerable<AppointmentItem> GetPrintAppointments() {
			// For an empty PrintInterval with non-null VisibleIntervals, the ranges are folded
			// with Union, starting from Empty. Two visible ranges, one per day, give one interval
			// spanning both. If VisibleIntervals is null, the empty PrintInterval is passed on
			// unchanged.
			DateTimeRange interval = PrintInterval.IsEmpty && Owner.VisibleIntervals != null ? Owner.VisibleIntervals.Aggregate(DateTimeRange.Empty, (x, y) => x.Union(y)) : PrintInterval;
			// ToList evaluates the chosen resources once, so the filter below does not repeat the
			// mapping for every appointment.
			List<object> resourceIds = GetPrintResources().Select(x => x.Id).ToList();
			// When no resource ids were found, null is passed to HasAtLeastOneResource in place of
			// the empty list.
			return Owner.GetAppointments(interval, true).Where(x => x.HasAtLeastOneResource(resourceIds.Count == 0 ? null : resourceIds, true));
		}
	}
}
