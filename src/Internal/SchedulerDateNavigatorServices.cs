using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Editors.DateNavigator;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Picks the navigator's dates for the scheduler: at most the settings' number of whole weeks
	/// when the dates run on, or of single dates when they don't; a pick is told to the
	/// scheduler when asked.
	/// </summary>
	class SchedulerMultipleSelectionNavigationStrategy : INavigationService {
		readonly DateNavigator navigator;
		public SchedulerMultipleSelectionNavigationStrategy(DateNavigator navigator) {
			this.navigator = navigator;
		}
		public void Select(IList<DateTime> dates, bool raiseChanged) {
			var settings = navigator.StyleSettings as SchedulerDateNavigatorStyleSettings;
			List<DateTime> result = dates.Select(x => x.Date).Distinct().OrderBy(x => x).ToList();
			if(settings != null) {
				int max = DaysHelper.IsContinuousDays(result) ? settings.MaxSelectedConsecutiveWeeks * 7 : settings.MaxSelectedNonConsecutiveDates;
				result = result.Take(Math.Max(1, max)).ToList();
			}
			navigator.SelectDates(result);
			if(raiseChanged && settings != null)
				settings.SyncSchedulerWithNavigator(result);
		}
		public void Move(DateTime date) {
			navigator.DisplayDate = date;
		}
	}
	/// <summary>
	/// Lets the navigator scroll only to months that meet the scheduler's limit interval.
	/// </summary>
	class SchedulerValueValidatingService : IValueValidatingService {
		readonly SchedulerDateNavigatorStyleSettings settings;
		public SchedulerValueValidatingService(SchedulerDateNavigatorStyleSettings settings) {
			this.settings = settings;
		}
		public bool ValidateScroll(DateTime baseDate, DateTime oldStart, DateTime oldEnd) {
			return settings.ValidateScroll(baseDate, oldStart, oldEnd);
		}
	}
	/// <summary>
	/// While started, gives the navigator the scheduler's first day of the week and its limit
	/// interval, and follows their changes.
	/// </summary>
	class SchedulerOptionsProviderService : IOptionsProviderService {
		readonly SchedulerDateNavigatorStyleSettings settings;
		SchedulerControl scheduler;
		public SchedulerOptionsProviderService(SchedulerDateNavigatorStyleSettings settings) {
			this.settings = settings;
		}
		public void Start() {
			Stop();
			scheduler = settings.Scheduler;
			if(scheduler == null)
				return;
			scheduler.DependencyPropertyChanged += OnSchedulerPropertyChanged;
			Update();
		}
		public void Stop() {
			if(scheduler != null)
				scheduler.DependencyPropertyChanged -= OnSchedulerPropertyChanged;
			scheduler = null;
		}
		void OnSchedulerPropertyChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
			if(e.Property == SchedulerControl.FirstDayOfWeekProperty || e.Property == SchedulerControl.LimitIntervalProperty)
				Update();
		}
		void Update() {
			DateNavigator navigator = settings.DateNavigator;
			if(navigator == null)
				return;
			navigator.FirstDayOfWeek = scheduler.FirstDayOfWeek;
			if(scheduler.IsCustomLimitInterval) {
				navigator.DisplayDateStart = scheduler.LimitInterval.Start.Date;
				navigator.DisplayDateEnd = DaysHelper.GetActualEnd(scheduler.LimitInterval.End).Date;
			} else {
				navigator.DisplayDateStart = null;
				navigator.DisplayDateEnd = null;
			}
		}
	}
}
