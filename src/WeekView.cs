/*
 * Shows the week that contains the scheduler's start, beginning on Scheduler.FirstDayOfWeek, and
 * moves it by whole weeks. Button and keyboard navigation share one routine that shifts the start
 * by seven days per week and carries the cell selection along. When a limit interval is set, the
 * new week start is coerced to fit it. OnStartChangedCore does nothing, since the visible week is
 * computed from the date. With SyncSettingsWithDayView true, binding to the day view settings is
 * deferred to the dispatcher after attachment.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Themes;
using DevExpress.Utils;
using DevExpress.XtraScheduler;
using System;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Scheduling.Internal;
namespace DevExpress.Xpf.Scheduling {
	public class WeekView : DayViewBase {
		#region Properties
		public static readonly DependencyProperty SyncSettingsWithDayViewProperty;
		/// <summary>
		/// SyncSettingsWithDayView defaults to true.
		/// </summary>
		static WeekView() {
			DependencyPropertyRegistrator<WeekView>.New().OverrideDefaultStyleKey().Register(x => x.SyncSettingsWithDayView, out SyncSettingsWithDayViewProperty, true);
		}
		public bool SyncSettingsWithDayView {
			get { return (bool)GetValue(SyncSettingsWithDayViewProperty); }
			set { SetValue(SyncSettingsWithDayViewProperty, value); }
		}
		#endregion Properties
		public override ViewType Type { get { return ViewType.WeekView; } }
		/// <summary>
		/// BeginInvoke queues the binding, so it runs after OnAttached returns rather than inline.
		/// </summary>
		protected override void OnAttached() {
			base.OnAttached();
			if(SyncSettingsWithDayView)
				Dispatcher.BeginInvoke(new Action(() => DayViewSettingsSyncHelper.BindToDayViwSettings(this)));
		}
		public override void NavigateForward() {
			ShiftStartAndCellSelection(1);
		}
		public override void NavigateBackward() {
			ShiftStartAndCellSelection(-1);
		}
		internal override void NavigateNextInterval() {
			NavigateForward();
		}
		internal override void NavigatePrevInterval() {
			NavigateBackward();
		}
		/// <summary>
		/// Runs the start and selection updates as one batch in the scheduler's action queue, while
		/// LockSelectionIntersectionWithVisibleInterval is held, then refreshes intervals from the
		/// resulting Start.
		/// </summary>
		internal void UpdateStart(DateTime start, DateTimeRange selectedRange) {
			Scheduler.ActionQueue.Batch(() => {
				using(LockSelectionIntersectionWithVisibleInterval()) {
					Scheduler.UpdateStart(start);
					Scheduler.UpdateCellSelection(selectedRange);
				}
			});
			UpdateVisibleIntervals(Scheduler.Start);
		}
		/// <summary>
		/// Without a limit, the selection moves by the distance from the old first visible start to
		/// the shifted week's start, plus the work-time start under ShowWorkTimeOnly. With a limit,
		/// a temporary WeekLimitIntervalCalculator builds the selection, and a null coerced start
		/// means no move.
		/// </summary>
		void ShiftStartAndCellSelection(int shiftedWeeks) {
			if(!HasLimitInterval) {
				// For example, -1 from a Wednesday gives the previous Wednesday, which
				// CalculateVisibleIntervals snaps to its week start.
				var start = Scheduler.Start.AddDays(shiftedWeeks * 7);
				var prevStart = InnerActualVisibleIntervals[0].Start;
				var diff = CalculateVisibleIntervals(start).Start - prevStart;
				if(ShowWorkTimeOnly) {
					diff += ActualWorkTime.Start;
				}
				VisibleIntervalsHelper.Update(this, start, Scheduler.CreateShiftedSelectedInterval(diff));
			} else {
				var coercedStart = LimitIntervalHelper.CreateWeekStartOnShift(Scheduler.LimitInterval, Scheduler.FirstDayOfWeek, InnerActualVisibleIntervals.Start, Scheduler.Start, shift: 1, shiftedWeeks: shiftedWeeks);
				if(coercedStart.HasValue) {
					LimitIntervalCalculator = new WeekLimitIntervalCalculator(this);
					VisibleIntervalsHelper.Update(this, coercedStart.Value, LimitIntervalCalculator.CreateShiftedSelectedInterval(coercedStart.Value));
					LimitIntervalCalculator = null;
				}
			}
		}
		internal override TimeIntervalCollection CalculateVisibleIntervals(DateTime date) {
			return VisibleIntervalsHelper.CreateWeekIntervals(date, Scheduler.FirstDayOfWeek);
		}
		protected override void OnStartChangedCore(DateTime newValue) {
		}
	}
}
