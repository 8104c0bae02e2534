// Stand-in for an outside library (the XtraScheduler core namespace) that can't be had here:
// only the members that the scheduler's files call, written from those calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.XtraScheduler {
	/// <summary>
	/// A set of days of the week, one bit a day.
	/// </summary>
	[Flags]
	public enum WeekDays {
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64,
		WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday,
		WeekendDays = Sunday | Saturday,
		EveryDay = WorkDays | WeekendDays
	}
	/// <summary>
	/// The kinds of appointment: a plain one, a series pattern, and the occurrences of a series.
	/// </summary>
	public enum AppointmentType {
		Normal,
		Pattern,
		Occurrence,
		ChangedOccurrence,
		DeletedOccurrence
	}
	public enum AppointmentStatusType {
		Free,
		Tentative,
		Busy,
		OutOfOffice,
		WorkingElsewhere,
		Custom
	}
	public enum RecurrenceType {
		Daily,
		Weekly,
		Monthly,
		Yearly,
		Minutely,
		Hourly
	}
	public enum RecurrenceRange {
		NoEndDate,
		OccurrenceCount,
		EndByDate
	}
	public enum WeekOfMonth {
		None,
		First,
		Second,
		Third,
		Fourth,
		Last
	}
	/// <summary>
	/// The rule of a recurring series: how often, on which days, and until when.
	/// </summary>
	public interface IRecurrenceInfo : INotifyPropertyChanged {
		object Id { get; set; }
		RecurrenceType Type { get; set; }
		DateTime Start { get; set; }
		DateTime End { get; set; }
		TimeSpan Duration { get; set; }
		bool AllDay { get; set; }
		RecurrenceRange Range { get; set; }
		int OccurrenceCount { get; set; }
		int Periodicity { get; set; }
		WeekDays WeekDays { get; set; }
		int DayNumber { get; set; }
		WeekOfMonth WeekOfMonth { get; set; }
		int Month { get; set; }
		DayOfWeek FirstDayOfWeek { get; set; }
		string TimeZoneId { get; set; }
		void Assign(IRecurrenceInfo source);
		void Reset(RecurrenceType type);
	}
	public class RecurrenceInfo : IRecurrenceInfo {
		object id;
		RecurrenceType type;
		DateTime start;
		DateTime end;
		TimeSpan duration;
		bool allDay;
		RecurrenceRange range;
		int occurrenceCount = 1;
		int periodicity = 1;
		WeekDays weekDays = WeekDays.Monday;
		int dayNumber = 1;
		WeekOfMonth weekOfMonth = WeekOfMonth.None;
		int month = 1;
		DayOfWeek firstDayOfWeek = DayOfWeek.Sunday;
		string timeZoneId;
		public RecurrenceInfo() {
			id = Guid.NewGuid();
			start = DateTime.Today;
			end = start;
		}
		public RecurrenceInfo(DateTime start) : this() {
			this.start = start;
			this.end = start;
		}
		public event PropertyChangedEventHandler PropertyChanged;
		int updateCount;
		bool changedInUpdate;
		void Set<T>(ref T field, T value, string name) {
			if(Equals(field, value))
				return;
			field = value;
			if(updateCount > 0)
				changedInUpdate = true;
			else
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
		/// <summary>
		/// Changes between BeginUpdate and EndUpdate are reported once, at the end.
		/// </summary>
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if(--updateCount > 0 || !changedInUpdate)
				return;
			changedInUpdate = false;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
		}
		/// <summary>
		/// A copy whose values a calculation can rely on: a periodicity, a count and a month of
		/// at least one, and an end not before the start.
		/// </summary>
		public RecurrenceInfo CreateValidRecurrenceInfoCopyCore() {
			RecurrenceInfo result = new RecurrenceInfo();
			result.Assign(this, true);
			result.Periodicity = Math.Max(1, Periodicity);
			result.OccurrenceCount = Math.Max(1, OccurrenceCount);
			result.Month = Math.Min(Math.Max(1, Month), 12);
			if(result.End < result.Start)
				result.End = result.Start;
			return result;
		}
		public object Id { get { return id; } set { Set(ref id, value, "Id"); } }
		public RecurrenceType Type { get { return type; } set { Set(ref type, value, "Type"); } }
		public DateTime Start { get { return start; } set { Set(ref start, value, "Start"); } }
		public DateTime End { get { return end; } set { Set(ref end, value, "End"); } }
		public TimeSpan Duration { get { return duration; } set { Set(ref duration, value, "Duration"); } }
		public bool AllDay { get { return allDay; } set { Set(ref allDay, value, "AllDay"); } }
		public RecurrenceRange Range { get { return range; } set { Set(ref range, value, "Range"); } }
		public int OccurrenceCount { get { return occurrenceCount; } set { Set(ref occurrenceCount, value, "OccurrenceCount"); } }
		public int Periodicity { get { return periodicity; } set { Set(ref periodicity, value, "Periodicity"); } }
		public WeekDays WeekDays { get { return weekDays; } set { Set(ref weekDays, value, "WeekDays"); } }
		public int DayNumber { get { return dayNumber; } set { Set(ref dayNumber, value, "DayNumber"); } }
		public WeekOfMonth WeekOfMonth { get { return weekOfMonth; } set { Set(ref weekOfMonth, value, "WeekOfMonth"); } }
		public int Month { get { return month; } set { Set(ref month, value, "Month"); } }
		public DayOfWeek FirstDayOfWeek { get { return firstDayOfWeek; } set { Set(ref firstDayOfWeek, value, "FirstDayOfWeek"); } }
		public string TimeZoneId { get { return timeZoneId; } set { Set(ref timeZoneId, value, "TimeZoneId"); } }
		/// <summary>
		/// Takes the rule of source, keeping its own id.
		/// </summary>
		public void Assign(IRecurrenceInfo source) {
			Assign(source, false);
		}
		/// <summary>
		/// Makes the rule one of the type that repeats every time from Start: a weekly one on
		/// Start's day, a monthly one on its day number, a yearly one on its day and month.
		/// </summary>
		public void Reset(RecurrenceType type) {
			Type = type;
			Periodicity = 1;
			WeekOfMonth = WeekOfMonth.None;
			WeekDays = type == RecurrenceType.Weekly ? (WeekDays)(1 << (int)Start.DayOfWeek) : WeekDays.EveryDay;
			DayNumber = Start.Day;
			Month = Start.Month;
		}
		/// <summary>
		/// Takes the rule of source; its id too when assignId is set.
		/// </summary>
		public void Assign(IRecurrenceInfo source, bool assignId) {
			if(assignId)
				Id = source.Id;
			Type = source.Type;
			Start = source.Start;
			End = source.End;
			Duration = source.Duration;
			AllDay = source.AllDay;
			Range = source.Range;
			OccurrenceCount = source.OccurrenceCount;
			Periodicity = source.Periodicity;
			WeekDays = source.WeekDays;
			DayNumber = source.DayNumber;
			WeekOfMonth = source.WeekOfMonth;
			Month = source.Month;
			FirstDayOfWeek = source.FirstDayOfWeek;
			TimeZoneId = source.TimeZoneId;
		}
	}
	/// <summary>
	/// How the times of appointments are kept in their source: as they are, in each
	/// appointment's time zone, or in UTC.
	/// </summary>
	public enum DateTimeSavingMode {
		Storage,
		Appointment,
		Utc
	}
	/// <summary>
	/// An interval of time whose ends can be moved.
	/// </summary>
	public class TimeInterval {
		public static TimeInterval Empty { get { return new TimeInterval(DateTime.MinValue, DateTime.MinValue); } }
		public TimeInterval(DateTime start, DateTime end) {
			Start = start;
			End = end < start ? start : end;
		}
		public TimeInterval(DateTime start, TimeSpan duration) : this(start, start + duration) {
		}
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public TimeSpan Duration { get { return End - Start; } set { End = Start + value; } }
		/// <summary>
		/// The time within the interval: its duration.
		/// </summary>
		public TimeSpan InnerDuration { get { return Duration; } }
		public bool AllDay { get; set; }
		public TimeInterval Clone() {
			return new TimeInterval(Start, End) { AllDay = AllDay };
		}
		/// <summary>
		/// A copy; with keepAllDay false the copy is not all-day.
		/// </summary>
		public TimeInterval Clone(bool keepAllDay) {
			return new TimeInterval(Start, End) { AllDay = keepAllDay && AllDay };
		}
		/// <summary>
		/// Whether the moment lies in the interval, its end excluded.
		/// </summary>
		public bool Contains(DateTime date) {
			return Start <= date && date < End;
		}
		public bool Contains(TimeInterval interval) {
			return Start <= interval.Start && interval.End <= End;
		}
		/// <summary>
		/// Whether the two share more than a bound.
		/// </summary>
		public bool IntersectsWithExcludingBounds(TimeInterval interval) {
			return Start < interval.End && interval.Start < End;
		}
		/// <summary>
		/// Whether the two meet, bounds included.
		/// </summary>
		public bool IntersectsWith(TimeInterval interval) {
			return Start <= interval.End && interval.Start <= End;
		}
		/// <summary>
		/// Whether the two meet in more than a bound; an interval of no length meets one that
		/// holds it, without its end.
		/// </summary>
		public bool IntersectsWithExcludingBoundsEx(TimeInterval interval) {
			return IntersectsWithExcludingBoundsEx(Start, End, interval.Start, interval.End);
		}
		public static bool IntersectsWithExcludingBoundsEx(DateTime start1, DateTime end1, DateTime start2, DateTime end2) {
			if(start1 == end1 && start2 == end2)
				return start1 == start2;
			if(start1 == end1)
				return start2 <= start1 && start1 < end2;
			if(start2 == end2)
				return start1 <= start2 && start2 < end1;
			return start1 < end2 && start2 < end1;
		}
	}
	/// <summary>
	/// How a view lays its resources out: not at all, dates inside resources, or resources
	/// inside dates.
	/// </summary>
	public enum SchedulerGroupType {
		None,
		Date,
		Resource
	}
	/// <summary>
	/// The side of an appointment that a resize moves.
	/// </summary>
	public enum ResizedSide {
		LeftTop,
		RightBottom,
		AtStartTime = LeftTop,
		AtEndTime = RightBottom
	}
	/// <summary>
	/// An ordered list of intervals that tells its changes; Interval spans all of them.
	/// </summary>
	public class TimeIntervalCollection : ObservableCollection<TimeInterval> {
		/// <summary>
		/// A collection of the same kind holding copies of the intervals.
		/// </summary>
		public TimeIntervalCollection Clone() {
			TimeIntervalCollection result = CreateEmpty();
			foreach(TimeInterval interval in this)
				result.Add(interval.Clone());
			return result;
		}
		protected virtual TimeIntervalCollection CreateEmpty() {
			return new TimeIntervalCollection();
		}
		public DateTime Start { get { return Count == 0 ? DateTime.MinValue : this.Min(x => x.Start); } }
		public DateTime End { get { return Count == 0 ? DateTime.MinValue : this.Max(x => x.End); } }
		public TimeSpan Duration { get { return End - Start; } }
		public TimeInterval Interval { get { return new TimeInterval(Start, End); } }
		public void AddRange(IEnumerable<TimeInterval> intervals) {
			foreach(TimeInterval interval in intervals)
				Add(interval);
		}
		/// <summary>
		/// Moves every interval by the offset.
		/// </summary>
		public void Shift(TimeSpan offset) {
			for(int i = 0; i < Count; i++)
				this[i] = new TimeInterval(this[i].Start + offset, this[i].End + offset);
		}
		/// <summary>
		/// Makes this collection hold the intervals of the target, changing only what differs.
		/// </summary>
		public void TransformTo(IList<TimeInterval> target) {
			for(int i = 0; i < target.Count; i++) {
				if(i < Count) {
					if(this[i].Start != target[i].Start || this[i].End != target[i].End)
						this[i] = target[i];
				} else
					Add(target[i]);
			}
			while(Count > target.Count)
				RemoveAt(Count - 1);
		}
	}
	/// <summary>
	/// Intervals of whole days.
	/// </summary>
	public class DayIntervalCollection : TimeIntervalCollection {
		protected override TimeIntervalCollection CreateEmpty() {
			return new DayIntervalCollection();
		}
	}
	/// <summary>
	/// Intervals of whole weeks.
	/// </summary>
	public class WeekIntervalCollection : TimeIntervalCollection {
		public WeekIntervalCollection() : this(DayOfWeek.Sunday) {
		}
		public WeekIntervalCollection(DayOfWeek firstDayOfWeek) {
			FirstDayOfWeek = firstDayOfWeek;
		}
		public DayOfWeek FirstDayOfWeek { get; private set; }
		protected override TimeIntervalCollection CreateEmpty() {
			return new WeekIntervalCollection(FirstDayOfWeek);
		}
		/// <summary>
		/// The first day of the week that holds the interval's start.
		/// </summary>
		public DateTime RoundToStart(TimeInterval interval) {
			DateTime date = interval.Start.Date;
			return date.AddDays(-(((int)date.DayOfWeek - (int)FirstDayOfWeek + 7) % 7));
		}
	}
	/// <summary>
	/// A scale of the timeline of the outside scheduler, as a report takes it: whether it is
	/// on, and whether its headers show.
	/// </summary>
	public abstract class TimeScale {
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
	}
	public class TimeScaleYear : TimeScale {
	}
	public class TimeScaleQuarter : TimeScale {
	}
	public class TimeScaleMonth : TimeScale {
	}
	public class TimeScaleWeek : TimeScale {
	}
	public class TimeScaleDay : TimeScale {
	}
	public class TimeScaleHour : TimeScale {
	}
	/// <summary>
	/// A scale of spans of a fixed length.
	/// </summary>
	public class TimeScaleFixedInterval : TimeScale {
		public TimeScaleFixedInterval(TimeSpan value) {
			Value = value;
		}
		public TimeSpan Value { get; private set; }
	}
	/// <summary>
	/// A list of dates.
	/// </summary>
	public class DateCollection : DXCollectionBase<DateTime> {
		public DateCollection(int capacity, DXCollectionUniquenessProviderType uniquenessProviderType) : base(capacity, uniquenessProviderType) {
		}
	}
}
