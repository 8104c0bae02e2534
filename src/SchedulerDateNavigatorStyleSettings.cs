/*
 * Keeps a date navigator and a SchedulerControl in step in both directions. Once Scheduler is set,
 * the scheduler's visible-interval, appointment-date and active-view events update the navigator's
 * selection, its bold dates and its enabled state, and SyncSchedulerWithNavigator pushes a user's
 * date selection back to the scheduler. A SchedulerLocker guards these updates so a change made by
 * one side is not echoed back as a new change. Bold dates are rebuilt from appointments in the
 * navigator's visible range, and a CustomizeSpecialDates handler can replace them. The event
 * handlers and SetSelectedDates use the service fields cached in RegisterDefaultServices, so that
 * method must run before a scheduler is attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Utils;
using Dependency = DevExpress.Mvvm.UI.Native;
using DateTimeRange = DevExpress.Mvvm.DateTimeRange;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors.DateNavigator;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
namespace DevExpress.Xpf.Scheduling {
	public class SchedulerDateNavigatorStyleSettings : DateNavigatorOutlookStyleSettings {
		public static readonly System.Windows.DependencyProperty SchedulerProperty;
		/// <summary>
		/// Registers the three dependency properties with defaults of null, 6 and 14. Each change
		/// callback forwards the old and new values to an instance handler.
		/// </summary>
		static SchedulerDateNavigatorStyleSettings() {
			Dependency.DependencyPropertyRegistrator<SchedulerDateNavigatorStyleSettings>.New()
				.Register(
					d => d.Scheduler,
					out SchedulerProperty,
					(SchedulerControl)null,
					(SchedulerDateNavigatorStyleSettings sender, SchedulerControl oldValue, SchedulerControl newValue) => sender.OnSchedulerChanged(oldValue, newValue)
				)
				.Register(
					d => d.MaxSelectedConsecutiveWeeks,
					out MaxSelectedConsecutiveWeeksProperty,
					6,
					(SchedulerDateNavigatorStyleSettings sender, int oldValue, int newValue) => sender.OnMaxSelectedConsecutiveWeeksChanged(oldValue, newValue)
				)
				.Register(
					d => d.MaxSelectedNonConsecutiveDates,
					out MaxSelectedNonConsecutiveDatesProperty,
					14,
					(SchedulerDateNavigatorStyleSettings sender, int oldValue, int newValue) => sender.OnMaxSelectedNonConsecutiveDatesChanged(oldValue, newValue)
				);
		}
		public SchedulerControl Scheduler {
			get { return (SchedulerControl)GetValue(SchedulerProperty); }
			set { SetValue(SchedulerProperty, value); }
		}
		public static readonly System.Windows.DependencyProperty MaxSelectedConsecutiveWeeksProperty;
		public int MaxSelectedConsecutiveWeeks {
			get { return (int)GetValue(MaxSelectedConsecutiveWeeksProperty); }
			set { SetValue(MaxSelectedConsecutiveWeeksProperty, value); }
		}
		public static readonly System.Windows.DependencyProperty MaxSelectedNonConsecutiveDatesProperty;
		public int MaxSelectedNonConsecutiveDates {
			get { return (int)GetValue(MaxSelectedNonConsecutiveDatesProperty); }
			set { SetValue(MaxSelectedNonConsecutiveDatesProperty, value); }
		}
		/// <summary>
		/// The last navigator range that was acted on. NavigatorVisibleDateRangeChanged compares
		/// against it to ignore repeated notifications for the same range.
		/// </summary>
		TimeInterval lastActualVisibleInterval = TimeInterval.Empty;
		bool boldAppointmentDates = true;
		/// <summary>
		/// Replaced by SetSelectedDates with the same collection it hands to the editing service.
		/// </summary>
		IList<DateTime> lastSelectedDates = new ObservableCollection<DateTime>();
		IValueEditingService valueEditingService;
		INavigationService navigationService;
		IOptionsProviderService optionsProvider;
		SchedulerLocker notificationLocker;
		internal DateNavigator DateNavigator { get { return Navigator; } }
		internal IList<DateTime> LastSelectedDates { get { return lastSelectedDates; } set { lastSelectedDates = value; } }
		/// <summary>
		/// Created on first use. One locker is shared by both sync directions so that each
		/// direction can see whether the other is running.
		/// </summary>
		SchedulerLocker NotificationLocker {
			get {
				if (notificationLocker == null)
					notificationLocker = new SchedulerLocker();
				return notificationLocker;
			}
		}
		public event EventHandler<CustomizeSpecialDatesEventArgs> CustomizeSpecialDates;
		/// <summary>
		/// Recomputes the bold dates only when the value actually changes; when false,
		/// CreateSpecialDates yields an empty list.
		/// </summary>
		internal bool BoldAppointmentDates {
			get { return boldAppointmentDates; }
			set {
				if (boldAppointmentDates == value)
					return;
				boldAppointmentDates = value;
				UpdateSpecialDates();
			}
		}
		#region Sync Navigator and Scheduler
		/// <summary>
		/// DoLockedActionIfNotLocked skips the work while the lock is held, so a selection change
		/// caused by SetSelectedDates is not sent back to the scheduler. After the scheduler
		/// changes its view, the navigator selection is reset to the days the scheduler really
		/// shows, which can differ from the dates passed in. A null scheduler or null list does
		/// nothing.
		/// </summary>
		public void SyncSchedulerWithNavigator(IList<DateTime> selectedDates) {
			if (Scheduler == null || selectedDates == null)
				return;
			NotificationLocker.DoLockedActionIfNotLocked(() => {
				DateNavigatorOperationsHelper.ChangeViewAndUpdateIntervals(Scheduler, selectedDates);
				SetSelectedDates(DaysHelper.CreateDays(Scheduler.InnerVisibleIntervals));
			});
		}
		/// <summary>
		/// Skips a range with the same start and duration as the last one. With a custom limit
		/// interval, a range that does not overlap the limit is ignored and not remembered. Only a
		/// user scroll outside a locked sync may shift the scheduler to keep the selection visible;
		/// bold dates are refreshed for every accepted range.
		/// </summary>
		public void NavigatorVisibleDateRangeChanged(bool isScrolling) {
			TimeInterval interval = CalculateVisibleInterval();
			if (interval.Start == lastActualVisibleInterval.Start && interval.Duration == lastActualVisibleInterval.Duration)
				return; 
			if (Scheduler != null && Scheduler.IsCustomLimitInterval) {
				DateTimeRange visibleRange = Scheduler.LimitInterval;
				visibleRange = visibleRange.Intersect(DateTimeRangeHelper.ToDateTimeRange(interval));
				if (visibleRange.IsEmpty) return;
			}
			lastActualVisibleInterval = interval;
			if (isScrolling && !NotificationLocker.IsLocked)
				EnsureSelectionVisible();
			UpdateSpecialDates();
		}
		/// <summary>
		/// Restricts scrolling only in Month calendar view with a custom limit, when baseDate falls
		/// outside the old range. It builds a candidate range the same number of months long and
		/// allows the scroll only if that range meets the limit. Example: old range January 1 to
		/// March 31 gives 3 months; baseDate April 10 gives start February 1 and end April 30.
		/// </summary>
		internal bool ValidateScroll(DateTime baseDate, DateTime oldStart, DateTime oldEnd) {
			if (Navigator.CalendarView != DateNavigatorCalendarView.Month || Scheduler == null || !Scheduler.IsCustomLimitInterval || (baseDate >= oldStart && baseDate <= oldEnd))
				return true;
			// Zero or less when oldEnd lies in an earlier month than oldStart; such a range is
			// never scrollable.
			int monthDuration = GetMonthDuration(oldStart, oldEnd);
			if (monthDuration <= 0)
				return false;
			DateTime start = CreateScrollableStart(baseDate, oldStart, oldEnd);
			DateTime end = start.AddMonths(monthDuration).AddDays(-1);
			return IsIntersectedWithLimitInterval(start, end);
		}
		/// <summary>
		/// Scrolling forward moves oldStart ahead by the months from the month after oldEnd up to
		/// baseDate's month, inclusive. Scrolling back starts at the first day of baseDate's month.
		/// Example: oldEnd March 31 and baseDate April 10 count 1 month, so January 1 becomes
		/// February 1.
		/// </summary>
		DateTime CreateScrollableStart(DateTime baseDate, DateTime oldStart, DateTime oldEnd) {
			if (baseDate > oldEnd) {
				return oldStart.AddMonths(GetMonthDuration(oldEnd.AddMonths(1), baseDate));
			}
			return new DateTime(baseDate.Year, baseDate.Month, 1);
		}
		/// <summary>
		/// Counts calendar months inclusively, ignoring days: January to March of one year is 3,
		/// and the same month is 1.
		/// </summary>
		int GetMonthDuration(DateTime start, DateTime end) { 
			return (end.Month - start.Month) + (end.Year - start.Year) * 12 + 1;
		}
		bool IsIntersectedWithLimitInterval(DateTime start, DateTime end) {
			DateTimeRange range = Scheduler.LimitInterval;
			range = range.Intersect(new DateTimeRange(start, end));
			return !range.IsEmpty;
		}
		#endregion
		#region Services
		/// <summary>
		/// The value comes back null when no service container exists, which the cast accepts only
		/// for a reference-type T.
		/// </summary>
		protected internal T GetService<T>() {
			return (T)GetService(typeof(T));
		}
		protected internal object GetService(Type serviceType) {
			if (ServiceContainer == null)
				return null;
			return ServiceContainer.GetService(serviceType);
		}
		/// <summary>
		/// Order matters. The editing service is read after the base class registers its services,
		/// and the options and navigation services are read back after registration, so the fields
		/// hold whatever the container resolves.
		/// </summary>
		protected override void RegisterDefaultServices() {
			base.RegisterDefaultServices();
			RegisterService(typeof(INavigationService), new SchedulerMultipleSelectionNavigationStrategy(Navigator));
			RegisterService(typeof(IValueValidatingService), new SchedulerValueValidatingService(this));
			RegisterService(typeof(INavigationCallbackService), new SchedulerNavigationCallbackService(this));
			valueEditingService = GetService<IValueEditingService>();
			RegisterService(typeof(IOptionsProviderService), new SchedulerOptionsProviderService(this));
			optionsProvider = GetService<IOptionsProviderService>();
			navigationService = GetService<INavigationService>();
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// Detaches from the old scheduler and stops the options provider, then attaches to the new
		/// one. The navigator's initial selection is taken from the new scheduler's visible
		/// intervals when they already exist.
		/// </summary>
		void OnSchedulerChanged(SchedulerControl oldValue, SchedulerControl newValue) {
			if (oldValue != null) {
				oldValue.VisibleIntervalsChanged -= VisibleIntervalsChanged;
				oldValue.AppointmentDatesChanged -= AppointmentDatesChanged;
				oldValue.ActiveViewChanged -= OnActiveViewChanged;
				optionsProvider.Stop();
			}
			if (newValue != null) {
				newValue.VisibleIntervalsChanged += VisibleIntervalsChanged;
				newValue.AppointmentDatesChanged += AppointmentDatesChanged;
				newValue.ActiveViewChanged += OnActiveViewChanged;
				optionsProvider.Start();
				if (newValue.InnerVisibleIntervals != null) {
					SetSelectedDates(DaysHelper.CreateDays(newValue.InnerVisibleIntervals));
				}
				UpdateIsEnabled();
			}
		}
		void OnActiveViewChanged(object sender, ValueChangedEventArgs<ViewBase> e) {
			UpdateIsEnabled();
		}
		/// <summary>
		/// Does nothing when IsEnabled has been set on the navigator explicitly. Otherwise the
		/// navigator is disabled for ListView or when no view type is active. SetCurrentValue
		/// changes the value without replacing a binding.
		/// </summary>
		void UpdateIsEnabled() {
			if (Navigator == null || Scheduler == null)
				return;
			bool isEnabled = DayViewSettingsSyncHelper.IsPropertySet(Navigator, System.Windows.UIElement.IsEnabledProperty);
			if (isEnabled)
				return;
			if (Scheduler.ActiveViewType == null || Scheduler.ActiveViewType == ViewType.ListView)
				Navigator.SetCurrentValue(System.Windows.UIElement.IsEnabledProperty, false);
			else
				Navigator.SetCurrentValue(System.Windows.UIElement.IsEnabledProperty, true);
		}
		void AppointmentDatesChanged(object sender, EventArgs e) {
			UpdateSpecialDates();
		}
		/// <summary>
		/// Reselects the current dates through the navigation service so the new limit is applied
		/// to the existing selection.
		/// </summary>
		void OnMaxSelectedConsecutiveWeeksChanged(int oldValue, int newValue) {
			if (oldValue == newValue)
				return;
			RefreshNavigator();
		}
		void OnMaxSelectedNonConsecutiveDatesChanged(int oldValue, int newValue) {
			if (oldValue == newValue)
				return;
			RefreshNavigator();
		}
		void RefreshNavigator() {
			if (navigationService != null && valueEditingService != null)
				navigationService.Select(valueEditingService.SelectedDates, true);
		}
		void VisibleIntervalsChanged(object sender, VisibleIntervalsChangedEventArgs e) {
			SetSelectedDates(e.VisibleDates);
		}
		#endregion
		#region Update dates
		/// <summary>
		/// Ignored in ListView. It runs under the lock so the navigator's selection change is not
		/// synced back to the scheduler. An ObservableCollection passed in is used as is; any other
		/// sequence is copied. The navigator then moves to the first date.
		/// </summary>
		void SetSelectedDates(IEnumerable<DateTime> dates) {
			if (Scheduler == null || Scheduler.ActiveViewType == ViewType.ListView)
				return;
			NotificationLocker.DoLockedAction(() => {
				var selectedDatesCollection = dates as ObservableCollection<DateTime>;
				if (selectedDatesCollection == null)
					selectedDatesCollection = new ObservableCollection<DateTime>(dates);
				valueEditingService.SetSelectedDates(selectedDatesCollection, true);
				if (selectedDatesCollection.Count > 0)
					navigationService.Move(selectedDatesCollection.First());
				lastSelectedDates = selectedDatesCollection;
			});
		}
		void UpdateSpecialDates() {
			IList<DateTime> specialDates = CreateSpecialDates();
			Navigator.SpecialDates = RaiseCustomizeSpecialDates(specialDates);
		}
		/// <summary>
		/// A handler can return a replacement list; leaving SpecialDates null keeps the computed
		/// one.
		/// </summary>
		IList<DateTime> RaiseCustomizeSpecialDates(IList<DateTime> specialDates) {
			if (CustomizeSpecialDates == null)
				return specialDates;
			var args = new CustomizeSpecialDatesEventArgs(specialDates);
			CustomizeSpecialDates(this, args);
			return args.SpecialDates ?? specialDates;
		}
		ObservableCollection<DateTime> CreateSpecialDates() {
			var result = new ObservableCollection<DateTime>();
			if (!BoldAppointmentDates)
				return result;
			DateCollection appointmentDates = GetAppointmentDates(CalculateVisibleInterval());
			for (int i = 0, count = appointmentDates.Count; i < count; i++)
				result.Add(appointmentDates[i]);
			return result;
		}
		/// <summary>
		/// Turns each appointment into whole days: the start is cut to midnight and an end with a
		/// time part rounds up to the next midnight. Days from the later of lastDate and that
		/// start, up to the earlier of the interval end and that end, are added. lastDate then
		/// advances so days already covered are not walked again, and the loop stops at the
		/// interval end. Example: 10:00 on day 3 to 09:00 on day 5 adds days 3, 4 and 5.
		/// </summary>
		DateCollection GetAppointmentDates(TimeInterval interval) {
			var result = new DateCollection(64, DXCollectionUniquenessProviderType.HashtableLookup);
			if (Scheduler == null)
				return result;
			IEnumerable<AppointmentItem> apts = Scheduler.GetAppointments(new DateTimeRange(interval.Start, interval.End), true);			
			DateTime lastDate = interval.Start;
			foreach (AppointmentItem appointment in apts) {
				DateTime start = appointment.Start.Date;
				DateTime end = appointment.End.TimeOfDay != TimeSpan.Zero ? appointment.End.Date.AddDays(1) : appointment.End;
				var normalized = new TimeIntervalWrapper(new TimeInterval(start, end));
				if (lastDate > normalized.End) continue;
				DateTime rangeStart = DateTimeHelper.Max(lastDate, normalized.Start);
				DateTime rangeEnd = DateTimeHelper.Min(interval.End, normalized.End);
				for (DateTime date = rangeStart; date < rangeEnd; date = date.AddDays(1))
					result.Add(date);
				lastDate = normalized.End;
				if (lastDate >= interval.End) break;
			}
			return result;
		}
		/// <summary>
		/// Returns an empty interval when there is no navigator; otherwise the navigator fills in
		/// the start and end.
		/// </summary>
		TimeInterval CalculateVisibleInterval() {
			if (Navigator == null)
				return TimeInterval.Empty;
			DateTime visibleStart = DateTime.MinValue;
			DateTime visibleEnd = DateTime.MinValue;
			Navigator.CalculateVisibleDateRange(false, ref visibleStart, ref visibleEnd);
			return new TimeInterval(visibleStart, visibleEnd);
		}
		void EnsureSelectionVisible() {
			if (IsSelectionInvisible())
				ShiftSelectionToVisibleArea();
		}
		/// <summary>
		/// Returns false when the selection lies inside the editing service's StartDate to EndDate
		/// range. Otherwise it also returns false only when the selection partly overlaps that
		/// range, is inside the navigator's visible range, and a custom limit exists that the range
		/// does not meet.
		/// </summary>
		bool IsSelectionInvisible() {
			TimeInterval selection = new TimeInterval(GetFirstSelectedDate(), GetLastSelectedDate());
			TimeInterval interval = new TimeInterval(valueEditingService.StartDate, valueEditingService.EndDate);
			bool inRange = interval.Contains(selection);
			if (inRange)
				return false;
			TimeInterval visibleInterval = CalculateVisibleInterval();
			bool inView = visibleInterval.Contains(selection);
			bool intersect = interval.IntersectsWith(selection);
			return !intersect || !inView || Scheduler == null || !Scheduler.IsCustomLimitInterval || IsIntersectedWithLimitInterval(interval.Start, interval.End);
		}
		/// <summary>
		/// With no selected dates, the editing range's StartDate stands in for the first selected
		/// date.
		/// </summary>
		DateTime GetFirstSelectedDate() {
			IList<DateTime> selection = valueEditingService.SelectedDates;
			if (selection == null || selection.Count == 0)
				return valueEditingService.StartDate;
			return selection[0];
		}
		DateTime GetLastSelectedDate() {
			IList<DateTime> selection = valueEditingService.SelectedDates;
			if (selection == null || selection.Count == 0)
				return valueEditingService.EndDate;
			return selection[selection.Count - 1];
		}
		/// <summary>
		/// When the selection starts after EndDate it is moved back, and when it ends before
		/// StartDate it is moved forward. Subtracting the day-of-month difference keeps the first
		/// date's day number. Example: EndDate March 31 and first date May 10 give −40 days minus
		/// 21, which is −61 days, so May 10 lands on March 10. Other cases shift by zero.
		/// </summary>
		void ShiftSelectionToVisibleArea() {
			DateTime startDate = valueEditingService.StartDate;
			DateTime endDate = valueEditingService.EndDate;
			DateTime firstSelectedDate = GetFirstSelectedDate();
			DateTime lastSelectedDate = GetLastSelectedDate();
			bool selectionTooSmall = startDate > lastSelectedDate;
			bool selectionTooBig = endDate < firstSelectedDate;
			int day = 0;
			TimeSpan offset = TimeSpan.Zero;
			if (selectionTooBig && !selectionTooSmall) {
				offset = endDate - firstSelectedDate;
				day = endDate.Day - firstSelectedDate.Day;
			} else if (!selectionTooBig && selectionTooSmall) {
				offset = startDate - lastSelectedDate;
				day = startDate.Day - lastSelectedDate.Day;
			}
			offset -= TimeSpan.FromDays(day);
			DateNavigatorOperationsHelper.ShiftIntervals(Scheduler, offset);
		}
		#endregion
	}
}
