using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling.VisualData {
	/// <summary>
	/// The header of a date over a resource: its texts, widest first, and whether it is today.
	/// </summary>
	public class DateHeaderViewModel : IntervalResourceViewModel {
		public DateHeaderViewModel(SchedulerControl scheduler, DateTimeRange interval, ResourceItem resource, IEnumerable<string> displayTexts)
			: base(interval, resource) {
			DisplayTexts = displayTexts == null ? new List<string>() : displayTexts.ToList();
			DateTime today = scheduler == null ? DateTime.MinValue : scheduler.GetClientTime().Date;
			IsToday = scheduler != null && interval.Start <= today && today < interval.End;
		}
		public IList<string> DisplayTexts { get; private set; }
		public bool IsToday { get; private set; }
	}
	/// <summary>
	/// A header of the timeline: where it stands in the rows of the scales and the columns of
	/// the intervals.
	/// </summary>
	public class TimelineDateHeaderViewModel : DateHeaderViewModel {
		public TimelineDateHeaderViewModel(SchedulerControl scheduler, DateTimeRange interval, ResourceItem resource, IEnumerable<string> displayTexts)
			: base(scheduler, interval, resource, displayTexts) {
		}
		public double Row { get; internal set; }
		public double RowSpan { get; internal set; }
		public double Column { get; internal set; }
		public double ColumnSpan { get; internal set; }
		public double ColumnsCount { get; internal set; }
	}
	/// <summary>
	/// A time ruler of a day view with its cells, one a step of the view's time scale, shown in
	/// the ruler's own time zone when it has one.
	/// </summary>
	public class TimeRulerViewModel : NotifyPropertyChangedBase {
		public TimeRulerViewModel(TimeRuler timeRuler, TimeSpanRange visibleTime, TimeSpan timeScale, TimeZoneInfo schedulerTimeZone) {
			TimeRuler = timeRuler;
			if(timeRuler.TimeZone != null)
				TimeZoneOffset = timeRuler.TimeZone.GetUtcOffset(DateTime.UtcNow) - schedulerTimeZone.GetUtcOffset(DateTime.UtcNow);
			var cells = new List<TimeRulerCellViewModel>();
			if(timeScale > TimeSpan.Zero)
				for(TimeSpan time = visibleTime.Start; time < visibleTime.End; time += timeScale)
					cells.Add(new TimeRulerCellViewModel(this, DateTime.MinValue + time, timeScale));
			Cells = cells;
		}
		public TimeRuler TimeRuler { get; private set; }
		/// <summary>
		/// How far the ruler's time zone is ahead of the scheduler's.
		/// </summary>
		public TimeSpan TimeZoneOffset { get; private set; }
		public IList<TimeRulerCellViewModel> Cells { get; private set; }
	}
}
