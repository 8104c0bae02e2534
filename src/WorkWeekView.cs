/*
 * Shows the work days of the week that contains the scheduler's start, using the scheduler's
 * FirstDayOfWeek and WorkDays, and moves by whole weeks. Forward, backward, next and previous
 * interval all call one shift routine, which moves the start by seven days per week and shifts the
 * cell selection by the change in the first visible start. Under a limit interval,
 * LimitIntervalHelper coerces the new start. A WorkWeekLimitIntervalCalculator that exists only
 * for that update then builds the selection. With SyncSettingsWithDayView set, binding to the day
 * view settings runs later on the dispatcher.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Scheduling.Themes;
using DevExpress.Utils;
using DevExpress.XtraScheduler;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Scheduling.Internal;
namespace DevExpress.Xpf.Scheduling {
	public class WorkWeekView : DayViewBase {
		#region Properties
		public static readonly DependencyProperty SyncSettingsWithDayViewProperty;
		static WorkWeekView() {
			// SyncSettingsWithDayView defaults to true.
			DependencyPropertyRegistrator<WorkWeekView>.New().OverrideDefaultStyleKey().Register(x => x.SyncSettingsWithDayView, out SyncSettingsWithDayViewProperty, true);
		}
		public bool SyncSettingsWithDayView {
			get { return (bool)GetValue(SyncSettingsWithDayViewProperty); }
			set { SetValue(SyncSettingsWithDayViewProperty, value); }
		}
		#endregion Properties
		public override ViewType Type { get { return ViewType.WorkWeekView; } }
		/// <summary>
		/// The binding is queued with BeginInvoke, so it runs after attachment completes.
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
		internal override TimeIntervalCollection CalculateVisibleIntervals(DateTime date) {
			// Before a scheduler is attached, the FirstDayOfWeek and WorkDays property defaults
			// stand in for its first day of the week and work days.
			return VisibleIntervalsHelper.CreateWorkWeekIntervals(date, Scheduler == null ? (DayOfWeek)SchedulerControl.FirstDayOfWeekProperty.DefaultMetadata.DefaultValue : Scheduler.FirstDayOfWeek, Scheduler == null ? (WeekDays)SchedulerControl.WorkDaysProperty.DefaultMetadata.DefaultValue : Scheduler.WorkDays);
		}
		/// <summary>
		/// Left empty: unlike DayView, this view has no day list to keep in step with Start.
		/// </summary>
		protected override void OnStartChangedCore(DateTime newValue) {
		}
		/// <summary>
		/// The diff runs from the first visible start to the first interval of the shifted work
		/// week. For example, with Monday to Friday work days, moving one week forward from a
		/// Monday-to-Friday view gives the next Monday, a diff of seven days, plus the work-time
		/// start under ShowWorkTimeOnly.
		/// </summary>
		void ShiftStartAndCellSelection(int shiftedWeeks) {
			if(!HasLimitInterval) {
				var start = Scheduler.Start.AddDays(shiftedWeeks * 7);
				var prevStart = InnerActualVisibleIntervals[0].Start;
				var diff = CalculateVisibleIntervals(start).Start - prevStart;
				if(ShowWorkTimeOnly) {
					diff += ActualWorkTime.Start;
				}
				VisibleIntervalsHelper.Update(this, start, Scheduler.CreateShiftedSelectedInterval(diff));
			}
			else {
				// The coerced path runs only when no limit calculator is assigned; the one created
				// here is cleared right after the update.
				if(LimitIntervalCalculator == null) {
					var coercedStart = LimitIntervalHelper.CreateWorkWeekStartOnShift(Scheduler.LimitInterval, Scheduler.WorkDays, Scheduler.FirstDayOfWeek, InnerActualVisibleIntervals.Start, Scheduler.Start, shift: 1, shiftedWeeks: shiftedWeeks);
					if(coercedStart.HasValue) {
						LimitIntervalCalculator = new WorkWeekLimitIntervalCalculator(this);
						VisibleIntervalsHelper.Update(this, coercedStart.Value, LimitIntervalCalculator.CreateShiftedSelectedInterval(coercedStart.Value));
						LimitIntervalCalculator = null;
					}
				}
			}
		}
	}
}
