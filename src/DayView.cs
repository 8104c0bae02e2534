/*
 * Shows a set of calendar days, either a count of consecutive days from the scheduler start or an
 * explicit and possibly non-contiguous Days collection, and keeps Days, DayCount and the
 * scheduler's Start consistent with one another. Button navigation replaces the whole day set and
 * carries the cell selection along. Keyboard navigation shifts by one day or one work day. Both
 * respect the scheduler's limit interval when one is set. Changes to DayCount, to the Days
 * property or to items of an observable Days collection all lead to Days and the visible intervals
 * being recomputed, and two lockers stop these handlers from re-entering each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using DevExpress.XtraScheduler;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using System.Windows.Interop;
using System.Windows.Threading;
using DevExpress.Xpf.Scheduling.Themes;
namespace DevExpress.Xpf.Scheduling {
	public class DayView : DayViewBase {
		#region Properties
		public static readonly DependencyProperty DayCountProperty;
		public static readonly DependencyProperty DaysProperty;
		/// <summary>
		/// Registers DayCount with a default of 1 and Days with a default of null, each with a
		/// change callback routed to the instance handlers below.
		/// </summary>
		static DayView() {
			DependencyPropertyRegistrator<DayView>.New().OverrideDefaultStyleKey()
				.Register(x => x.DayCount, out DayCountProperty, 1, (x, oldValue, newValue) => x.OnDayCountChanged(oldValue, newValue))
				.Register(x => x.Days, out DaysProperty, (IEnumerable<DateTime>)null,
				(x, oldValue, newValue) => x.OnDaysChanged(oldValue, newValue)
				);
		}
		/// <summary>
		/// Held while this view writes Days itself, so OnDaysCollectionChangedCore skips the
		/// write-back to Start and DayCount that the write would otherwise trigger.
		/// </summary>
		Locker daysChangedLocker = new Locker();
		/// <summary>
		/// Wraps DayCount handling and the DayCount write made from the Days handler; in this class
		/// it is only entered with DoLockedAction and is never checked.
		/// </summary>
		Locker dayCountChangedLocker = new Locker();
		[DevExpressXpfSchedulingLocalizedDescription("DayViewDayCount")]
		public int DayCount {
			get { return (int)GetValue(DayCountProperty); }
			set { SetValue(DayCountProperty, value); }
		}
		[DevExpressXpfSchedulingLocalizedDescription("DayViewDays")]
		public IEnumerable<DateTime> Days {
			get { return (IEnumerable<DateTime>)GetValue(DaysProperty); }
			set { SetValue(DaysProperty, value); }
		}
		#endregion
		/// <summary>
		/// Replaces the null default with an empty observable collection, so the Days callback
		/// subscribes to item changes from the start.
		/// </summary>
		public DayView() {
			Days = new ObservableCollection<DateTime>();
		}
		public override ViewType Type { get { return ViewType.DayView; } }
		/// <summary>
		/// Asks DaysHelper for the day set that follows the current Days, and applies it through
		/// ButtonNavigation, which also moves the selection.
		/// </summary>
		public override void NavigateForward() {
			ButtonNavigation(DaysHelper.CreateNextDays(Days));
		}
		public override void NavigateBackward() {
			ButtonNavigation(DaysHelper.CreatePrevDays(Days));
		}
		/// <summary>
		/// Uses the distinct, ordered days, or only the start date when Days is empty.
		/// </summary>
		internal override TimeIntervalCollection CalculateVisibleIntervals(DateTime start) {
			return VisibleIntervalsHelper.CreateDaysIntervals(GetActualDays(start));
		}
		/// <summary>
		/// Under ShowWorkTimeOnly the shift skips to the next day in Scheduler.WorkDays; a null
		/// result leaves Days unchanged.
		/// </summary>
		internal override void NavigateNextInterval() {
			IEnumerable<DateTime> newDays = ShowWorkTimeOnly
				? DaysHelper.TryShiftToNextWorkDay(GetActualDays(Scheduler.Start), Scheduler.WorkDays)
				: DaysHelper.TryShiftToNextDay(GetActualDays(Scheduler.Start));
			KeyboardNavigation(newDays);
		}
		internal override void NavigatePrevInterval() {
			IEnumerable<DateTime> newDays = ShowWorkTimeOnly
				? DaysHelper.TryShiftToPrevWorkDay(GetActualDays(Scheduler.Start), Scheduler.WorkDays)
				: DaysHelper.TryShiftToPrevDay(GetActualDays(Scheduler.Start));
			KeyboardNavigation(newDays);
		}
		/// <summary>
		/// Rebuilds Days as DayCount consecutive days from Scheduler.Start under daysChangedLocker,
		/// so the Days handler does not write Start and DayCount back before the base handler runs.
		/// </summary>
		protected override void OnIsActiveChangedCore() {
			daysChangedLocker.DoLockedAction(() => { Days = DaysHelper.CreateContinuousDays(Scheduler.Start, DayCount); });
			base.OnIsActiveChangedCore();
		}
		/// <summary>
		/// A new Start shifts the current Days so they begin at start's date, or takes the limit
		/// calculator's days, under the lock so Start is not written back.
		/// </summary>
		protected override void OnStartChangedCore(DateTime start) {
			daysChangedLocker.DoLockedAction(() => { Days = CreateDays(start); });
		}
		IEnumerable<DateTime> CreateDays(DateTime start) {
			if(HasLimitInterval) {
				return ((DayLimitIntervalCalculator)LimitIntervalCalculator).Days;
			}
			return DaysHelper.CreateShiftedDays(Days, start.Date);
		}
		/// <summary>
		/// Covers three cases: no limit interval, new days that fit the limit interval, and new
		/// days coerced to fit it. In each case the new start is the first day, plus the work-time
		/// start under ShowWorkTimeOnly; for example, a first day of Tuesday with work time from
		/// 9:00 gives Tuesday 09:00.
		/// </summary>
		void ButtonNavigation(IList<DateTime> newDays) {
			if(!HasLimitInterval) {
				DateTime newStart = newDays[0];
				if(ShowWorkTimeOnly) {
					newStart += ActualWorkTime.Start;
				}
				// The selection moves by the distance from the first visible interval's start to
				// newStart, so it keeps its place relative to the view.
				VisibleIntervalsHelper.Update(this, newDays, Scheduler.CreateShiftedSelectedInterval(newStart - Scheduler.VisibleIntervals[0].Start));
				UpdateVisibleIntervals(Scheduler.Start);
				return;
			}
			// Inside the limit, a fresh DayLimitIntervalCalculator builds the selection instead of
			// shifting it by an offset.
			if(LimitIntervalHelper.CheckValidDays(Scheduler.LimitInterval, newDays)) {
				DateTime newStart = newDays[0];
				if(ShowWorkTimeOnly) {
					newStart += ActualWorkTime.Start;
				}
				VisibleIntervalsHelper.Update(this, newDays, new DayLimitIntervalCalculator(this).CreateShiftedSelectedInterval(newStart));
				UpdateVisibleIntervals(Scheduler.Start);
				return;
			}
			// Coercion uses both the current and the requested days; a null result means no valid
			// shift, and the view stays put.
			IEnumerable<DateTime> coercedDays = LimitIntervalHelper.CoerceDaysOnShift(Scheduler.LimitInterval, Days, newDays);
			if(coercedDays != null) {
				DateTime newStart = coercedDays.First();
				if(ShowWorkTimeOnly) {
					newStart += ActualWorkTime.Start;
				}
				VisibleIntervalsHelper.Update(this, coercedDays, new DayLimitIntervalCalculator(this).CreateShiftedSelectedInterval(newStart));
				UpdateVisibleIntervals(Scheduler.Start);
			}
		}
		/// <summary>
		/// Assigns Days directly and lets OnDaysCollectionChangedCore update Start, DayCount and
		/// intervals; under a custom limit interval, a day set outside the limit is dropped.
		/// </summary>
		void KeyboardNavigation(IEnumerable<DateTime> newDays) {
			if(newDays == null)
				return;
			if(Scheduler.IsCustomLimitInterval) {
				if(CheckValidLimitedDays(newDays))
					Days = newDays;
			} else if(newDays != null)
				Days = newDays;
		}
		/// <summary>
		/// The first day must be at or after the limit start, and the last day before one tick
		/// short of the limit end; with a limit ending at midnight after Friday, a last day of
		/// Thursday passes and Friday fails.
		/// </summary>
		bool CheckValidLimitedDays(IEnumerable<DateTime> days) {
			var interval = Scheduler.LimitInterval;
			return days.First() >= interval.Start && days.Last() < interval.End.AddTicks(-1);
		}
		/// <summary>
		/// Strips times, removes duplicates and sorts, so {Fri 14:00, Wed, Fri} yields Wed, Fri.
		/// </summary>
		IEnumerable<DateTime> GetActualDays(DateTime start) {
			if(Days == null || Days.Count() == 0)
				return start.Date.Yield();
			return Days.Select(x => x.Date).Distinct().OrderBy(x => x);
		}
		/// <summary>
		/// Once a scheduler is attached, rebuilds Days from Start unless this view is already
		/// writing Days. It writes back the day count the helper produced when that differs from
		/// the requested value, then refreshes the intervals.
		/// </summary>
		void OnDayCountChanged(int oldValue, int newValue) {
			if(Scheduler == null)
				return;
			dayCountChangedLocker.DoLockedAction(() => {
				daysChangedLocker.DoLockedActionIfNotLocked(() => {
					var days = DaysHelper.CreateContinuousDays(Scheduler.Start, DayCount);
					Days = days;
					int count = days.Count;
					if(newValue != count)
						DayCount = count;
				});
				Update(UpdateActions.UpdateIntervals);
				QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
			});
		}
		/// <summary>
		/// Moves the collection-change subscription from the old Days to the new one, each only if
		/// observable, then recomputes as for an item change.
		/// </summary>
		void OnDaysChanged(object oldValue, object newValue) {
			var oldNotify = oldValue as INotifyCollectionChanged;
			var newNotify = newValue as INotifyCollectionChanged;
			if(oldNotify != null)
				oldNotify.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnDaysCollectionChanged);
			if(newNotify != null)
				newNotify.CollectionChanged += new NotifyCollectionChangedEventHandler(OnDaysCollectionChanged);
			OnDaysCollectionChangedCore();
		}
		void OnDaysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			OnDaysCollectionChangedCore();
		}
		/// <summary>
		/// With a limit interval, Days is coerced into it; otherwise a null or empty Days becomes
		/// one day at Start. Start becomes the earliest day. Setting DayCount reaches
		/// OnDayCountChanged, but its rebuild of Days is skipped because daysChangedLocker is held.
		/// </summary>
		void OnDaysCollectionChangedCore() {
			if(Scheduler == null)
				return;
			daysChangedLocker.DoLockedActionIfNotLocked(() => {
				if(HasLimitInterval) {
					Days = LimitIntervalHelper.CoerceDays(Scheduler.LimitInterval, Scheduler.Start, Days);
				} else {
					if(Days == null || Days.Count() < 1) {
						Days = new ObservableCollection<DateTime>(Scheduler.Start.Yield());
					}
				}
				Scheduler.StartChangedLocker.DoLockedAction(() => Scheduler.Start = Days.Min());
				dayCountChangedLocker.DoLockedAction(() => DayCount = Days.Count());
				Update(UpdateActions.UpdateIntervals);
				QueueOrRunApplyChanges(SchedulerChangeActions.VisibleIntervalsChanged);
			});
		}
	}
}
