// Stand-in for an outside library (the recurrence calculation of the XtraScheduler core
// namespace) that can't be had here: only the members that the scheduler's files call,
// written from those calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.XtraScheduler {
	/// <summary>
	/// Computes the start of each occurrence of a recurrence rule by its index, from the first,
	/// at the rule's start time of day. The rule's range (an end date or a count) is the caller's
	/// to apply: GetActualRecurrenceEnd gives the end of an end-by-date series.
	/// </summary>
	public abstract class OccurrenceCalculator {
		public static OccurrenceCalculator CreateInstance(IRecurrenceInfo info) {
			switch(info.Type) {
				case RecurrenceType.Minutely: return new FixedStepCalculator(info, TimeSpan.FromMinutes(Math.Max(1, info.Periodicity)));
				case RecurrenceType.Hourly: return new FixedStepCalculator(info, TimeSpan.FromHours(Math.Max(1, info.Periodicity)));
				case RecurrenceType.Weekly: return new WeeklyCalculator(info);
				case RecurrenceType.Monthly: return new MonthlyCalculator(info, 1);
				case RecurrenceType.Yearly: return new MonthlyCalculator(info, 12);
				default: return new FixedStepCalculator(info, TimeSpan.FromDays(Math.Max(1, info.Periodicity)));
			}
		}
		protected OccurrenceCalculator(IRecurrenceInfo info) {
			Info = info;
			Periodicity = Math.Max(1, info.Periodicity);
		}
		protected IRecurrenceInfo Info { get; private set; }
		protected int Periodicity { get; private set; }
		/// <summary>
		/// The start of occurrence index, or DateTime.MaxValue past the end of DateTime.
		/// </summary>
		public DateTime CalcOccurrenceStartTime(int index) {
			try {
				return CalcOccurrenceStartTimeCore(index);
			} catch(ArgumentOutOfRangeException) {
				return DateTime.MaxValue;
			}
		}
		protected abstract DateTime CalcOccurrenceStartTimeCore(int index);
		/// <summary>
		/// The end of an end-by-date series: midnight after its end date.
		/// </summary>
		public DateTime GetActualRecurrenceEnd() {
			DateTime end = Info.End.Date;
			return DateTime.MaxValue - end < TimeSpan.FromDays(1) ? DateTime.MaxValue : end.AddDays(1);
		}
		public bool CanContainOccurrence(TimeInterval interval, TimeSpan duration) {
			return interval.End > Info.Start || (interval.End == Info.Start && (interval.Duration == TimeSpan.Zero || duration == TimeSpan.Zero));
		}
		static bool Intersects(TimeInterval interval, DateTime start, TimeSpan duration) {
			DateTime end = DateTime.MaxValue - start < duration ? DateTime.MaxValue : start + duration;
			return TimeInterval.IntersectsWithExcludingBoundsEx(interval.Start, interval.End, start, end);
		}
		/// <summary>
		/// The first occurrence that meets the interval, or -1 when none does.
		/// </summary>
		public int FindFirstOccurrenceIndex(TimeInterval interval, TimeSpan duration) {
			if(!CanContainOccurrence(interval, duration))
				return -1;
			Func<int, bool> endsAfterStart = i => {
				DateTime start = CalcOccurrenceStartTime(i);
				return start == DateTime.MaxValue || start >= interval.Start || DateTime.MaxValue - start < duration || start + duration > interval.Start;
			};
			int index = FindFirst(endsAfterStart);
			return index >= 0 && Intersects(interval, CalcOccurrenceStartTime(index), duration) ? index : -1;
		}
		public bool IsOccurrenceIncorrect(TimeInterval interval, DateTime occurrenceStart, TimeSpan duration, int index) {
			return index < 0 || !Intersects(interval, occurrenceStart, duration);
		}
		/// <summary>
		/// The least index that satisfies a condition that, once true, stays true; -1 when none
		/// does.
		/// </summary>
		static int FindFirst(Func<int, bool> condition) {
			if(condition(0))
				return 0;
			int low = 0;
			int high = 1;
			while(!condition(high)) {
				if(high > int.MaxValue / 2)
					return -1;
				low = high;
				high *= 2;
			}
			while(high - low > 1) {
				int middle = low + (high - low) / 2;
				if(condition(middle))
					high = middle;
				else
					low = middle;
			}
			return high;
		}
		protected DateTime AtStartTime(DateTime date) {
			return date.Date + Info.Start.TimeOfDay;
		}
		protected static IEnumerable<DayOfWeek> GetDays(WeekDays weekDays) {
			return Enumerable.Range(0, 7).Where(x => ((int)weekDays & (1 << x)) != 0).Select(x => (DayOfWeek)x);
		}
	}
	/// <summary>
	/// Occurrences a fixed step apart: minutes, hours or days.
	/// </summary>
	class FixedStepCalculator : OccurrenceCalculator {
		readonly TimeSpan step;
		public FixedStepCalculator(IRecurrenceInfo info, TimeSpan step) : base(info) {
			this.step = step;
		}
		protected override DateTime CalcOccurrenceStartTimeCore(int index) {
			return Info.Start + TimeSpan.FromTicks(checked(step.Ticks * index));
		}
	}
	/// <summary>
	/// Occurrences on the days of a week, every Periodicity weeks; the weeks begin on the rule's
	/// first day of the week, and the first week is the one of the start.
	/// </summary>
	class WeeklyCalculator : OccurrenceCalculator {
		readonly int[] offsets;
		readonly DateTime firstWeekStart;
		readonly int firstWeekCount;
		public WeeklyCalculator(IRecurrenceInfo info) : base(info) {
			DayOfWeek firstDay = info.FirstDayOfWeek;
			IEnumerable<DayOfWeek> days = GetDays(info.WeekDays);
			if(!days.Any())
				days = new[] { info.Start.DayOfWeek };
			offsets = days.Select(x => ((int)x - (int)firstDay + 7) % 7).OrderBy(x => x).ToArray();
			firstWeekStart = info.Start.Date.AddDays(-(((int)info.Start.DayOfWeek - (int)firstDay + 7) % 7));
			int startOffset = (info.Start.Date - firstWeekStart).Days;
			firstWeekCount = offsets.Count(x => x >= startOffset);
		}
		protected override DateTime CalcOccurrenceStartTimeCore(int index) {
			if(index < firstWeekCount)
				return AtStartTime(firstWeekStart.AddDays(offsets[offsets.Length - firstWeekCount + index]));
			int rest = index - firstWeekCount;
			long week = 1 + rest / offsets.Length;
			return AtStartTime(firstWeekStart.AddDays(checked(week * Periodicity * 7 + offsets[rest % offsets.Length])));
		}
	}
	/// <summary>
	/// One occurrence in every Periodicity months (monthStep 1) or years (monthStep 12): on the
	/// day DayNumber, or on the WeekOfMonth-th of the days WeekDays (the last for Last); yearly
	/// ones in Month. A day past the month's end falls on its last day.
	/// </summary>
	class MonthlyCalculator : OccurrenceCalculator {
		readonly int monthStep;
		readonly DateTime firstMonth;
		readonly int skip;
		public MonthlyCalculator(IRecurrenceInfo info, int monthStep) : base(info) {
			this.monthStep = monthStep;
			DateTime start = info.Start.Date;
			firstMonth = monthStep == 12 ? new DateTime(start.Year, Math.Min(Math.Max(info.Month, 1), 12), 1) : new DateTime(start.Year, start.Month, 1);
			skip = GetDate(firstMonth) < start ? 1 : 0;
		}
		DateTime GetDate(DateTime month) {
			int daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
			if(Info.WeekOfMonth == WeekOfMonth.None)
				return month.AddDays(Math.Min(Math.Max(Info.DayNumber, 1), daysInMonth) - 1);
			HashSet<DayOfWeek> days = new HashSet<DayOfWeek>(GetDays(Info.WeekDays));
			List<DateTime> matching = Enumerable.Range(0, daysInMonth).Select(x => month.AddDays(x)).Where(x => days.Contains(x.DayOfWeek)).ToList();
			if(matching.Count == 0)
				return month;
			return Info.WeekOfMonth == WeekOfMonth.Last ? matching[matching.Count - 1] : matching[Math.Min((int)Info.WeekOfMonth, matching.Count) - 1];
		}
		protected override DateTime CalcOccurrenceStartTimeCore(int index) {
			return AtStartTime(GetDate(firstMonth.AddMonths(checked((index + skip) * Periodicity * monthStep))));
		}
	}
}
