using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// What a day, work-week or week view shows: day groups of time cells and all-day cells,
	/// the time rulers, and where the rows are scrolled to (in rows of the time scale).
	/// </summary>
	public abstract class DayViewVisualDataBase : ViewVisualData {
		IList<TimeRulerViewModel> timeRulers;
		bool showTimeIndicator;
		bool showTimeMarker;
		double timeIndicatorOffset;
		protected DayViewVisualDataBase(DayViewBase view)
			: base(view) {
			timeRulers = new ObservableCollection<TimeRulerViewModel>();
		}
		protected DayViewBase DayView { get { return (DayViewBase)View; } }
		public IList<TimeRulerViewModel> TimeRulers { get { return timeRulers; } private set { SetProperty(ref timeRulers, value, () => TimeRulers); } }
		/// <summary>
		/// Whether the line of the current time is drawn over the cells.
		/// </summary>
		public bool ShowTimeIndicator { get { return showTimeIndicator; } private set { SetProperty(ref showTimeIndicator, value, () => ShowTimeIndicator); } }
		/// <summary>
		/// How far below the top of the cells the line of the current time is drawn.
		/// </summary>
		public double TimeIndicatorOffset { get { return timeIndicatorOffset; } private set { SetProperty(ref timeIndicatorOffset, value, () => TimeIndicatorOffset); } }
		/// <summary>
		/// Whether the time rulers mark the current time.
		/// </summary>
		public bool ShowTimeMarker { get { return showTimeMarker; } private set { SetProperty(ref showTimeMarker, value, () => ShowTimeMarker); } }
		/// <summary>
		/// How many rows of cells the panel has room for; the panel sets it.
		/// </summary>
		public double ViewportRowCount { get; set; } = double.NaN;
		internal abstract IEnumerable<DayCellContainerViewModel> GetCellContainers();
		internal abstract IEnumerable<AllDayCellContainerViewModel> GetAllDayCellContainers();
		protected abstract void CreateCellContainersCore();
		protected abstract int GetDayCount();
		/// <summary>
		/// The number of days that the view shows.
		/// </summary>
		internal int DayCount { get { return GetDayCount(); } }
		protected abstract void UpdateFirstVisibleResourceIndex();
		internal override IEnumerable<ICellContainerViewModel> AllCellContainers {
			get { return GetCellContainers().Cast<ICellContainerViewModel>().Concat(GetAllDayCellContainers()); }
		}
		internal override void CreateCellContainers() {
			UpdateResourcesCount();
			CreateCellContainersCore();
			TimeRulers = new ObservableCollection<TimeRulerViewModel>(DayView.TimeRulers.Select(x => new TimeRulerViewModel(x, DayView.ActualVisibleTime, DayView.TimeScale, View.Scheduler.ActualTimeZone)));
			UpdateCellSelection();
			UpdateTimeIndicators();
			RecalcTimeMarkerVisibility();
		}
		protected override void CreateNavigationCommands() {
			View.CreateNavigationCommands(GetCellContainers().Cast<IntervalResourceViewModel>());
		}
		internal override void UpdateMoreButtons() {
			TimeSpan top = DayView.TopRowTime;
			TimeSpan bottom = CalcBottomRowTime();
			foreach(DayCellContainerViewModel container in GetCellContainers())
				container.UpdateMoreButtons(top, bottom);
		}
		/// <summary>
		/// The days of the range, one interval each.
		/// </summary>
		protected IList<DateTimeRange> CreateIntervals(DateTimeRange range) {
			var result = new List<DateTimeRange>();
			for(DateTime day = range.Start.Date; day < range.End; day = day.AddDays(1))
				result.Add(new DateTimeRange(day, TimeSpan.FromDays(1)));
			return result;
		}
		protected DateTimeRange CreateAllDayDateTimeRange(DateTime start, int dayCount) {
			return new DateTimeRange(start.Date, TimeSpan.FromDays(dayCount));
		}
		/// <summary>
		/// Scrolls the rows so that the first one is the view's TopRowTime.
		/// </summary>
		internal void SetTopRowTime() {
			VerticalScrollOffset = Math.Max(0, (DayView.TopRowTime - DayView.ActualVisibleTime.Start).Ticks / (double)DayView.TimeScale.Ticks);
		}
		/// <summary>
		/// The time of the last row in view; the end of the visible time while the panel has not
		/// told how many rows it shows.
		/// </summary>
		internal TimeSpan CalcBottomRowTime() {
			TimeSpanRange visibleTime = DayView.ActualVisibleTime;
			if(double.IsNaN(ViewportRowCount))
				return visibleTime.End;
			TimeSpan bottom = visibleTime.Start + TimeSpan.FromTicks((long)((VerticalScrollOffset + ViewportRowCount) * DayView.TimeScale.Ticks));
			return bottom > visibleTime.End ? visibleTime.End : bottom;
		}
		/// <summary>
		/// The number of rows of the visible time.
		/// </summary>
		internal double RowCount {
			get { return DayView.TimeScale <= TimeSpan.Zero ? 0 : (DayView.ActualVisibleTime.End - DayView.ActualVisibleTime.Start).Ticks / (double)DayView.TimeScale.Ticks; }
		}
		/// <summary>
		/// Scrolls the rows so that the interval's start is in view.
		/// </summary>
		internal void EnsureIntervalVisible(DateTimeRange interval) {
			TimeSpan start = interval.Start.TimeOfDay;
			if(start >= DayView.TopRowTime && start < CalcBottomRowTime())
				return;
			DayView.TopRowTime = start;
		}
		internal void UpdateTimeIndicators() {
			ShowTimeIndicator = DayView.TimeIndicatorVisibility == TimeIndicatorVisibility.Always && IsTodayVisible();
			double rows = (View.Scheduler.GetClientTime().TimeOfDay - DayView.ActualVisibleTime.Start).Ticks / (double)DayView.TimeScale.Ticks;
			TimeIndicatorOffset = double.IsNaN(CellHeight) || DayView.TimeScale <= TimeSpan.Zero ? 0 : rows * CellHeight;
		}
		internal override void UpdateCurrentTime() {
			UpdateTimeIndicators();
		}
		protected override void OnCellHeightChanged() {
			UpdateTimeIndicators();
		}
		internal void RecalcTimeMarkerVisibility() {
			ShowTimeMarker = DayView.TimeMarkerVisibility == TimeMarkerVisibility.Always && IsTodayVisible();
		}
		bool IsTodayVisible() {
			DateTime today = View.Scheduler.GetClientTime().Date;
			return View.InnerActualVisibleIntervals != null && View.InnerActualVisibleIntervals.Any(x => x.Start.Date == today);
		}
		protected override void OnVerticalScrollOffsetChanged() {
			DayView.TopRowTime = DayView.ActualVisibleTime.Start + TimeSpan.FromTicks((long)Math.Round(VerticalScrollOffset) * DayView.TimeScale.Ticks);
		}
		protected override void OnHorizontalScrollOffsetChanged() {
			UpdateFirstVisibleResourceIndex();
		}
		protected IEnumerable<string> GetDateHeaderDisplayTexts(DateTime date) {
			IEnumerable<string> texts = FormatHelper.SafeStringFormat(DayView.ActualDateHeaderStringFormats, date);
			return DayView.DateHeaderUseUpperCase ? texts.Select(x => x.ToUpper()).ToList() : texts.ToList();
		}
	}
	/// <summary>
	/// Day view grouped by resource (or not grouped): a day group a resource, each with a
	/// column of time cells a day and one all-day row over all the days.
	/// </summary>
	public class DayViewGroupByResourceVisualData : DayViewVisualDataBase {
		IEnumerable<DayGroupViewModel> dayGroups;
		public DayViewGroupByResourceVisualData(DayViewBase view)
			: base(view) {
			dayGroups = new ObservableCollection<DayGroupViewModel>();
		}
		public IEnumerable<DayGroupViewModel> DayGroups { get { return dayGroups; } private set { SetProperty(ref dayGroups, value, () => DayGroups); } }
		internal override IEnumerable<DayCellContainerViewModel> GetCellContainers() {
			return DayGroups.SelectMany(x => x.CellContainers.OfType<DayCellContainerViewModel>());
		}
		internal override IEnumerable<AllDayCellContainerViewModel> GetAllDayCellContainers() {
			return DayGroups.SelectMany(x => x.AllDayCellContainers.OfType<AllDayCellContainerViewModel>());
		}
		protected override void CreateCellContainersCore() {
			var days = View.InnerActualVisibleIntervals.Select(x => DateTimeRangeHelper.ToDateTimeRange(x)).ToList();
			if(days.Count == 0)
				return;
			DateTimeRange range = new DateTimeRange(days.First().Start, days.Last().End);
			IList<ResourceItem> resources = View.Scheduler.ActualGroupType == XtraScheduler.SchedulerGroupType.None || View.VisibleResources.Count == 0
				? (IList<ResourceItem>)new[] { ResourceItemEmpty.Resource } : View.VisibleResources;
			var groups = resources.Select(x => new DateTimeRangeResource(range, x)).ToList();
			ContainerByIntervalResourceBuilder.BuildIncrementally(groups, DayGroups.AsListOrDefault(), x => new DayGroupViewModel(x.Interval, x.Resource));
			var dayView = (DayViewBase)View;
			foreach(DayGroupViewModel group in DayGroups) {
				var items = days.Select(x => new DateTimeRangeResource(x, group.Resource)).ToList();
				ContainerByIntervalResourceBuilder.BuildIncrementally(items,
					group.CellContainers, x => new DayCellContainerViewModel(this, CreateIntervals(x.Interval), x.Interval, x.Resource, x.Interval.Start - dayView.ActualVisibleTime.Start),
					group.DateHeaders, x => new DateHeaderViewModel(View.Scheduler, x.Interval, x.Resource, GetDateHeaderDisplayTexts(x.Interval.Start)));
				var allDay = new List<DateTimeRangeResource> { new DateTimeRangeResource(new DateTimeRange(range.Start.Date, days.Last().Start.Date.AddDays(1)), group.Resource) };
				ContainerByIntervalResourceBuilder.BuildIncrementally(allDay,
					group.AllDayCellContainers, x => new AllDayCellContainerViewModel(dayView, CreateIntervals(x.Interval), x.Interval, x.Resource),
					group.ResourceHeaders, x => new ResourceHeaderViewModel(x.Interval, x.Resource));
			}
		}
		protected override int GetDayCount() {
			return View.InnerActualVisibleIntervals.Count;
		}
		protected override void UpdateFirstVisibleResourceIndex() {
			View.SetFirstVisibleResourceIndex(HorizontalScrollOffset);
		}
		internal override void SetFirstVisibleResourceIndex() {
			HorizontalScrollOffset = View.FirstVisibleResourceIndex;
		}
	}
	/// <summary>
	/// A column of time cells of one resource on one day, over the view's visible time; its
	/// appointments share the width where they overlap. Buttons above and below lead to the
	/// appointments out of view.
	/// </summary>
	public class DayCellContainerViewModel : CellContainerViewModel<DayCellViewModel> {
		bool showUpMoreButton, showDownMoreButton;
		System.Windows.Input.ICommand goUpCommand, goDownCommand;
		public DayCellContainerViewModel(DayViewVisualDataBase owner, IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource, DateTime timeOrigin)
			: base(owner.View, intervals, interval, resource) {
			TimeOrigin = timeOrigin;
			SetDirtyState();
		}
		/// <summary>
		/// The moment that the first row of the column stands for, less the visible time start.
		/// </summary>
		public DateTime TimeOrigin { get; private set; }
		DayViewBase DayView { get { return (DayViewBase)View; } }
		public bool ShowUpMoreButton { get { return showUpMoreButton; } private set { SetProperty(ref showUpMoreButton, value, () => ShowUpMoreButton); } }
		public bool ShowDownMoreButton { get { return showDownMoreButton; } private set { SetProperty(ref showDownMoreButton, value, () => ShowDownMoreButton); } }
		public System.Windows.Input.ICommand GoUpCommand { get { return goUpCommand; } private set { SetProperty(ref goUpCommand, value, () => GoUpCommand); } }
		public System.Windows.Input.ICommand GoDownCommand { get { return goDownCommand; } private set { SetProperty(ref goDownCommand, value, () => GoDownCommand); } }
		DateTimeRange VisibleRange {
			get {
				TimeSpanRange visibleTime = DayView.ActualVisibleTime;
				return new DateTimeRange(Interval.Start.Date + visibleTime.Start, Interval.Start.Date + visibleTime.End);
			}
		}
		protected override void CreateCells() {
			var cells = new DXObservableCollection<DayCellViewModel>();
			TimeSpan scale = DayView.TimeScale;
			DateTimeRange range = VisibleRange;
			IEnumerable<TimeSpanRange> workTimes = DayView.TryGetWorkTimes(Interval, Resource);
			if(scale > TimeSpan.Zero) {
				for(DateTime time = range.Start; time < range.End; time += scale) {
					var cellInterval = new DateTimeRange(time, time + scale > range.End ? range.End : time + scale);
					var cell = new DayCellViewModel(cellInterval, Resource, DaysHelper.IsWorkTime(workTimes, cellInterval.ToTimeInterval()));
					if(HasSelection)
						cell.IsSelected = CellSelection.Contains(cellInterval.ToTimeInterval());
					cells.Add(cell);
				}
			}
			Cells = cells;
		}
		protected override void CreateAppointments() {
			Appointments = AppointmentViewModelsCalculator.CreateDayViewModels((i, r, apt) => AppointmentViewModelCalculator.CreateViewModel(View.Scheduler, i, r, apt),
				View.GetCachedAppointments(Interval, Resource).Where(x => !AllDayCellContainerViewModel.IsAllDayAreaAppointment(x)), VisibleRange, Resource);
			ChangeLayoutContextStateToActual();
		}
		internal override IEnumerable<AppointmentViewModel> CreateDragResizeAppointments(AppointmentsCache cache) {
			return AppointmentViewModelsCalculator.CreateDayViewModels((i, r, apt) => AppointmentViewModelCalculator.CreateDragResizeViewModel(View.Scheduler, i, r, apt),
				cache.GetAppointments(Interval, Resource.Id).Where(x => !AllDayCellContainerViewModel.IsAllDayAreaAppointment(x)), VisibleRange, Resource);
		}
		/// <summary>
		/// Shows the up button when an appointment ends above the rows in view, the down one when
		/// one starts below them; each scrolls to the nearest such appointment.
		/// </summary>
		internal void UpdateMoreButtons(TimeSpan top, TimeSpan bottom) {
			if(Appointments == null || View.MoreButtonsVisibility == MoreButtonVisibility.Never) {
				ShowUpMoreButton = ShowDownMoreButton = false;
				GoUpCommand = GoDownCommand = null;
				return;
			}
			DateTime day = Interval.Start.Date;
			AppointmentItem above = Appointments.Select(x => x.Appointment).Where(x => x.End <= day + top).OrderByDescending(x => x.End).FirstOrDefault();
			AppointmentItem below = Appointments.Select(x => x.Appointment).Where(x => x.Start >= day + bottom).OrderBy(x => x.Start).FirstOrDefault();
			ShowUpMoreButton = above != null;
			ShowDownMoreButton = below != null;
			GoUpCommand = above == null ? null : new DelegateCommand(() => DayView.TopRowTime = above.Start.TimeOfDay, false);
			GoDownCommand = below == null ? null : new DelegateCommand(() => DayView.TopRowTime = below.Start.TimeOfDay, false);
		}
	}
	/// <summary>
	/// The all-day row of a resource over days: its appointments are the all-day ones and those
	/// of a day or longer, in rows over the day cells.
	/// </summary>
	public class AllDayCellContainerViewModel : CellContainerViewModel<AllDayCellViewModel> {
		public AllDayCellContainerViewModel(DayViewBase view, IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource)
			: base(view, intervals, interval, resource) {
			SetDirtyState();
		}
		internal static bool IsAllDayAreaAppointment(AppointmentItem appointment) {
			return appointment.AllDay || appointment.Duration >= TimeSpan.FromDays(1);
		}
		protected override void CreateCells() {
			var cells = new DXObservableCollection<AllDayCellViewModel>();
			foreach(DateTimeRange interval in Intervals) {
				var cell = new AllDayCellViewModel(interval, Resource);
				if(HasSelection)
					cell.IsSelected = CellSelection.Contains(interval.ToTimeInterval());
				cells.Add(cell);
			}
			Cells = cells;
		}
		protected override void CreateAppointments() {
			Appointments = CreateAppointmentsCore((i, r, apt) => AppointmentViewModelCalculator.CreateViewModel(View.Scheduler, i, r, apt), View.GetCachedAppointments(Interval, Resource));
			ChangeLayoutContextStateToActual();
		}
		internal override IEnumerable<AppointmentViewModel> CreateDragResizeAppointments(AppointmentsCache cache) {
			return CreateAppointmentsCore((i, r, apt) => AppointmentViewModelCalculator.CreateDragResizeViewModel(View.Scheduler, i, r, apt), cache.GetAppointments(Interval, Resource.Id));
		}
		IEnumerable<AppointmentViewModel> CreateAppointmentsCore(Func<DateTimeRange, ResourceItem, AppointmentItem, AppointmentViewModel> createViewModel, IEnumerable<AppointmentItem> appointments) {
			List<AppointmentItem> allDay = appointments.Where(IsAllDayAreaAppointment).ToList();
			return AppointmentViewModelsCalculator.CreateSchedulerViewModels(createViewModel, (i, r) => allDay, Intervals, Interval, Resource, Cells,
				SnapToCellsMode.Always, 0, 0, false, int.MaxValue, null);
		}
	}
	/// <summary>
	/// The all-day cell of a resource on one day, when the view groups by date.
	/// </summary>
	public class AllDayCellContainerGroupByDateViewModel : AllDayCellContainerViewModel {
		public AllDayCellContainerGroupByDateViewModel(DayViewBase view, IList<DateTimeRange> intervals, DateTimeRange interval, ResourceItem resource)
			: base(view, intervals, interval, resource) {
		}
	}
}
