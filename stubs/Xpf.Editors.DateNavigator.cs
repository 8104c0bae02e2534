// Stand-in for an outside library (the Xpf.Editors.DateNavigator namespace: the calendar that
// picks the dates a scheduler shows) that can't be had here: only the members that the
// scheduler's files call, written from those calls, on WPF's own Calendar.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors.DateNavigator {
	public enum DateNavigatorCalendarView {
		Month,
		Year,
		Years
	}
	/// <summary>
	/// The dates picked in a navigator, and the range it shows.
	/// </summary>
	public interface IValueEditingService {
		IList<DateTime> SelectedDates { get; }
		DateTime StartDate { get; }
		DateTime EndDate { get; }
		void SetSelectedDates(IList<DateTime> dates, bool raiseChanged);
	}
	/// <summary>
	/// Picks dates and moves the navigator to a date.
	/// </summary>
	public interface INavigationService {
		void Select(IList<DateTime> dates, bool raiseChanged);
		void Move(DateTime date);
	}
	/// <summary>
	/// Told what the user does in the navigator.
	/// </summary>
	public interface INavigationCallbackService {
		void ChangeView(DateNavigatorCalendarView state);
		void Move(DateTime dateTime);
		void Scroll(TimeSpan offset);
		void Select(IList<DateTime> selectedDates);
		void VisibleDateRangeChanged(bool isScrolling);
	}
	/// <summary>
	/// Gives the navigator its options while started.
	/// </summary>
	public interface IOptionsProviderService {
		void Start();
		void Stop();
	}
	/// <summary>
	/// Asks whether the navigator may scroll to a date from the range it shows.
	/// </summary>
	public interface IValueValidatingService {
		bool ValidateScroll(DateTime baseDate, DateTime oldStart, DateTime oldEnd);
	}
	/// <summary>
	/// A calendar of months whose dates are picked several at a time; its settings object
	/// provides the services that it asks and tells.
	/// </summary>
	public class DateNavigator : Calendar {
		public static readonly DependencyProperty StyleSettingsProperty = DependencyProperty.Register("StyleSettings", typeof(DateNavigatorOutlookStyleSettings), typeof(DateNavigator), new PropertyMetadata(null, (d, e) => ((DateNavigator)d).OnStyleSettingsChanged((DateNavigatorOutlookStyleSettings)e.NewValue)));
		bool isSelecting;
		public DateNavigator() {
			SelectionMode = CalendarSelectionMode.MultipleRange;
			SelectedDatesChanged += (s, e) => {
				if(!isSelecting)
					GetService<INavigationCallbackService>()?.Select(SelectedDates.ToList());
			};
			DisplayDateChanged += OnDisplayDateChanged;
			DisplayModeChanged += (s, e) => GetService<INavigationCallbackService>()?.ChangeView(CalendarView);
		}
		public DateNavigatorOutlookStyleSettings StyleSettings {
			get { return (DateNavigatorOutlookStyleSettings)GetValue(StyleSettingsProperty); }
			set { SetValue(StyleSettingsProperty, value); }
		}
		public DateNavigatorCalendarView CalendarView { get { return DisplayMode == CalendarMode.Month ? DateNavigatorCalendarView.Month : DisplayMode == CalendarMode.Year ? DateNavigatorCalendarView.Year : DateNavigatorCalendarView.Years; } }
		/// <summary>
		/// The dates shown in bold.
		/// </summary>
		public IList<DateTime> SpecialDates { get; set; }
		/// <summary>
		/// The first and last day of the weeks that the month shown covers.
		/// </summary>
		public void CalculateVisibleDateRange(bool includeTrailingDays, ref DateTime start, ref DateTime end) {
			DateTime month = new DateTime(DisplayDate.Year, DisplayDate.Month, 1);
			int offset = ((int)month.DayOfWeek - (int)FirstDayOfWeek + 7) % 7;
			start = month.AddDays(-offset);
			end = start.AddDays(42);
		}
		internal void SelectDates(IList<DateTime> dates) {
			isSelecting = true;
			try {
				SelectedDates.Clear();
				foreach(DateTime date in dates)
					SelectedDates.Add(date.Date);
			} finally {
				isSelecting = false;
			}
		}
		void OnDisplayDateChanged(object sender, CalendarDateChangedEventArgs e) {
			DateTime start = DateTime.MinValue, end = DateTime.MinValue;
			CalculateVisibleDateRange(false, ref start, ref end);
			IValueValidatingService validating = GetService<IValueValidatingService>();
			if(validating != null && e.RemovedDate.HasValue && e.AddedDate.HasValue && !validating.ValidateScroll(e.AddedDate.Value, e.RemovedDate.Value, e.RemovedDate.Value.AddMonths(1).AddDays(-1))) {
				DisplayDate = e.RemovedDate.Value;
				return;
			}
			GetService<INavigationCallbackService>()?.VisibleDateRangeChanged(true);
		}
		T GetService<T>() where T : class {
			return StyleSettings == null || StyleSettings.ServiceContainer == null ? null : (T)StyleSettings.ServiceContainer.GetService(typeof(T));
		}
		void OnStyleSettingsChanged(DateNavigatorOutlookStyleSettings settings) {
			if(settings != null)
				settings.Attach(this);
		}
	}
	/// <summary>
	/// The behaviour of a navigator: the services that it works through, registered when it is
	/// attached.
	/// </summary>
	public class DateNavigatorOutlookStyleSettings : DependencyObject {
		protected DateNavigator Navigator { get; private set; }
		protected internal IServiceContainer ServiceContainer { get; private set; }
		protected void RegisterService(Type serviceType, object service) {
			if(ServiceContainer.GetService(serviceType) != null)
				ServiceContainer.RemoveService(serviceType);
			ServiceContainer.AddService(serviceType, service);
		}
		protected virtual void RegisterDefaultServices() {
			RegisterService(typeof(IValueEditingService), new ValueEditingService(Navigator));
		}
		internal void Attach(DateNavigator navigator) {
			Navigator = navigator;
			ServiceContainer = new ServiceContainer();
			RegisterDefaultServices();
		}
		class ValueEditingService : IValueEditingService {
			readonly DateNavigator navigator;
			public ValueEditingService(DateNavigator navigator) {
				this.navigator = navigator;
			}
			public IList<DateTime> SelectedDates { get { return navigator.SelectedDates.OrderBy(x => x).ToList(); } }
			public DateTime StartDate { get { return VisibleRange().Item1; } }
			public DateTime EndDate { get { return VisibleRange().Item2; } }
			Tuple<DateTime, DateTime> VisibleRange() {
				DateTime start = DateTime.MinValue, end = DateTime.MinValue;
				navigator.CalculateVisibleDateRange(false, ref start, ref end);
				return Tuple.Create(start, end);
			}
			public void SetSelectedDates(IList<DateTime> dates, bool raiseChanged) {
				navigator.SelectDates(dates);
			}
		}
	}
}
