/*
 * Works out where each occurrence of a recurring series starts, by index, and caches each result
 * once computed. The constructor finds the last occurrence index and the overall Interval the
 * series covers, so later queries can be clipped to it. Index queries find the first index through
 * the calculator and the last index through a stepped forward-and-back search over cached or newly
 * computed starts. The static UpdateRange builds a temporary controller on a copy of a
 * RecurrenceInfo to fix its End and OccurrenceCount to match each other.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.Xpf.Scheduling.Internal {
	class OccurrenceController {
		readonly IRecurrenceInfo recurrenceInfo;
		readonly TimeSpan patternDuration;
		readonly OccurrenceCalculator calculator;
		/// <summary>
		/// Cache of computed occurrences keyed by index; entries are added lazily and never
		/// removed.
		/// </summary>
		readonly Dictionary<int, OccurrenceInfo> occurrences;
		public OccurrenceController(IRecurrenceInfo recurrenceInfo, TimeSpan patternDuration) {
			this.recurrenceInfo = recurrenceInfo;
			this.patternDuration = patternDuration;
			this.calculator = OccurrenceCalculator.CreateInstance(this.recurrenceInfo);
			this.occurrences = new Dictionary<int, OccurrenceInfo>();
			UpdateSequenceInterval();
		}
		public DateTimeRange Interval { get; private set; }
		/// <summary>
		/// -1 means no known upper bound and -2 means the series has no occurrences; otherwise it
		/// is the highest valid index.
		/// </summary>
		int LastOccurrenceIndex { get; set; }
		public int FindFirstOccurrenceIndex(DateTimeRange interval) {
			return calculator.FindFirstOccurrenceIndex(interval.ToTimeInterval(), patternDuration);
		}
		public int FindLastOccurrenceIndex(DateTimeRange interval) {
			TimeInterval intervalInfo = interval.ToTimeInterval();
			// Before searching, the interval end is clipped to the real end of the series, so an
			// interval past the series still finds its final occurrence.
			if(!calculator.CanContainOccurrence(intervalInfo, patternDuration)) return -1;
			if(recurrenceInfo.Range == RecurrenceRange.EndByDate) {
				DateTime actualRecurrenceEnd = calculator.GetActualRecurrenceEnd();
				if(intervalInfo.End > actualRecurrenceEnd) intervalInfo.End = actualRecurrenceEnd;
				// If clipping leaves a zero-length interval, an occurrence with a duration cannot
				// overlap it.
				if((intervalInfo.Duration == TimeSpan.Zero) && (patternDuration != TimeSpan.Zero))
					return -1;
			}
			else
				if(recurrenceInfo.Range == RecurrenceRange.OccurrenceCount) {
				OccurrenceInfo lastOccInfo = this.GetOccurrence(recurrenceInfo.OccurrenceCount - 1);
				if(lastOccInfo == null)
					return -1;
				DateTime occurrenceEnd = lastOccInfo.Start + patternDuration;
				if(intervalInfo.End > occurrenceEnd) {
					intervalInfo.End = occurrenceEnd;
					if((intervalInfo.Duration == TimeSpan.Zero) && (patternDuration != TimeSpan.Zero))
						return -1;
					// The core search counts only starts strictly before the end, so a zero-length
					// occurrence starting exactly at the clipped end is reached by adding one
					// tick.
					if(patternDuration == TimeSpan.Zero) intervalInfo.End += TimeSpan.FromTicks(1);
				}
			}
			DateTime occurenceStart;
			int index = FindLastOccurrenceIndexCore(intervalInfo.End, out occurenceStart);
			if(this.calculator.IsOccurrenceIncorrect(intervalInfo, occurenceStart, patternDuration, index))
				return -1;
			return index;
		}
		public IEnumerable<OccurrenceInfo> GetOccurrences() {
			return occurrences.Values;
		}
		public List<OccurrenceInfo> GetOccurrences(DateTimeRange interval) {
			// Clipping to Interval keeps the loop inside the series.
			interval = interval.Intersect(Interval);
			int index = FindFirstOccurrenceIndex(interval);
			List<OccurrenceInfo> result = new List<OccurrenceInfo>();
			if(index < 0) return result;
			bool isIntervalEmpty = interval.Duration == TimeSpan.Zero;
			while(IsIndexCorrect(index)) {
				OccurrenceInfo occInfo = this.GetOccurrence(index);
				DateTime occStart = occInfo.Start;
				DateTime intEnd = interval.End;
				// An empty interval still includes an occurrence that starts exactly at its end. A
				// non-empty interval excludes one that starts at its end, because the end is
				// exclusive.
				if(occStart > intEnd || (!isIntervalEmpty && occStart == intEnd))
					break;
				result.Add(occInfo);
				++index;
			}
			return result;
		}
		public OccurrenceInfo GetOccurrence(int index) {
			if(!IsIndexCorrect(index)) return null;
			// Computes the start only on a cache miss and stores it, so later calls return the
			// same OccurrenceInfo instance.
			return GetOccurrenceCore(index) ?? AddOccurrenceCore(index, calculator.CalcOccurrenceStartTime(index));
		}
		bool IsIndexCorrect(int index) {
			if(index < 0) return false;
			if(LastOccurrenceIndex == -2) return false;
			if(LastOccurrenceIndex == -1) return true;
			return index <= LastOccurrenceIndex;
		}
		OccurrenceInfo GetOccurrenceCore(int index) {
			OccurrenceInfo result;
			occurrences.TryGetValue(index, out result);
			return result;
		}
		OccurrenceInfo AddOccurrenceCore(int index, DateTime start) {
			OccurrenceInfo result = new OccurrenceInfo(index, start);
			occurrences[index] = result;
			return result;
		}
		void UpdateSequenceInterval() {
			// Setting -1 first matters: while CalcLastOccurrenceIndex runs, IsIndexCorrect accepts
			// any index and the EndByDate branch of the core search falls through to the open
			// search.
			this.LastOccurrenceIndex = -1;
			IRecurrenceInfo info = recurrenceInfo;
			if(info.Range == RecurrenceRange.NoEndDate) {
				this.Interval = new DateTimeRange(info.Start, DateTime.MaxValue);
				return;
			}
			this.LastOccurrenceIndex = CalcLastOccurrenceIndex();
			if(recurrenceInfo.Range == RecurrenceRange.OccurrenceCount && recurrenceInfo.OccurrenceCount > 0)
				recurrenceInfo.OccurrenceCount = LastOccurrenceIndex + 1;
			if(LastOccurrenceIndex == -2) {
				this.Interval = new DateTimeRange(info.Start, info.Start);
				return;
			}
			if(LastOccurrenceIndex == -1) {
				this.Interval = new DateTimeRange(info.Start, DateTime.MaxValue);
				return;
			}
			// The interval runs to the end of the last occurrence, not just to its start.
			this.Interval = new DateTimeRange(info.Start, GetOccurrence(LastOccurrenceIndex).Start + patternDuration);
		}
		int CalcLastOccurrenceIndex() {
			IRecurrenceInfo info = recurrenceInfo;
			if(info.Range == RecurrenceRange.OccurrenceCount) {
				int lastOccurrenceIndex = info.OccurrenceCount - 1;
				if(lastOccurrenceIndex > 0) {
					DateTime lastOccurrenceTime;
					lastOccurrenceIndex = this.FindLastOccurrenceIndexCore(DateTime.MaxValue, out lastOccurrenceTime);
				}
				return lastOccurrenceIndex;
			}
			if(info.Range == RecurrenceRange.EndByDate) {
				// Searches up to the start of the day after End's date, so occurrences anywhere on
				// the end date are counted.
				DateTime end = info.End.Date.AddTimeSpanWithoutOverfull(DateTimeHelper.DaySpan);
				int result = FindLastOccurrenceIndex(new DateTimeRange(info.Start, end));
				if(result < 0) return -2;
				return result;
			}
			return -1;
		}
		int FindLastOccurrenceIndexCore(DateTime intervalEnd, out DateTime occurrenceStart) {
			// Starting step size. The probe walks forward by this step while starts fall before
			// intervalEnd, and halves it on overshoot.
			const int firstApproximationApproachAuto = 16;
			int firstApproximationApproach = firstApproximationApproachAuto;
			int indexUpperLimit = int.MaxValue - 2;
			occurrenceStart = DateTime.MinValue;
			if(recurrenceInfo.Range == RecurrenceRange.OccurrenceCount) {
				int occurrencesCount = recurrenceInfo.OccurrenceCount;
				if(occurrencesCount == 0) return -1;
				if(occurrencesCount == 1) {
					OccurrenceInfo info = GetOccurrence(0);
					if(info.Start < intervalEnd) {
						occurrenceStart = info.Start;
						return 0;
					}
					else
						return -1;
				}
				indexUpperLimit = occurrencesCount - 1;
				// For a short series the step is capped at half the count, so the first probe
				// stays within range.
				firstApproximationApproach = Math.Min(firstApproximationApproachAuto, (indexUpperLimit + 1) / 2);
			}
			if(recurrenceInfo.Range == RecurrenceRange.EndByDate) {
				if(LastOccurrenceIndex == -2) return -1;
				if(LastOccurrenceIndex == 0) {
					OccurrenceInfo info = GetOccurrence(0);
					if(info.Start < intervalEnd) {
						occurrenceStart = info.Start;
						return 0;
					}
					else
						return -1;
				}
				if(LastOccurrenceIndex > 0) {
					indexUpperLimit = LastOccurrenceIndex;
					firstApproximationApproach = Math.Min(firstApproximationApproachAuto, (indexUpperLimit + 1) / 2);
				}
			}
			int approximatedIndex = firstApproximationApproach - 1;
			bool occStartLessThanIntervalEnd;
			while(true) {
				occStartLessThanIntervalEnd = true;
				var occurrence = GetOccurrenceCore(approximatedIndex);
				if(occurrence != null) {
					occurrenceStart = occurrence.Start;
					occStartLessThanIntervalEnd = occurrenceStart < intervalEnd;
				}
				else {
					occurrenceStart = calculator.CalcOccurrenceStartTime(approximatedIndex);
					// Caches only starts that fall before the end and leave room for the pattern
					// duration before DateTime.MaxValue; other starts count as a miss.
					if(occurrenceStart < intervalEnd && ((DateTime.MaxValue - occurrenceStart) >= patternDuration))
						AddOccurrenceCore(approximatedIndex, occurrenceStart);
					else
						occStartLessThanIntervalEnd = false;
				}
				if(occStartLessThanIntervalEnd) {
					if(approximatedIndex == indexUpperLimit) break;
					// Past the limit, the probe clamps to the limit and halves the step. Worked
					// example: with 10 occurrences and the end falling between starts 6 and 7, the
					// indices probed are 4, 9, 7, 6 and 7, and the result is 6.
					if(approximatedIndex + firstApproximationApproach > indexUpperLimit) {
						approximatedIndex = indexUpperLimit;
						firstApproximationApproach /= 2;
					}
					else
						approximatedIndex = approximatedIndex + firstApproximationApproach;
				}
				else {
					// A miss with step 1 means the previous index was the last hit.
					if(firstApproximationApproach == 1) break;
					firstApproximationApproach /= 2;
					approximatedIndex = approximatedIndex - firstApproximationApproach;
				}
			}
			int result = occStartLessThanIntervalEnd ? approximatedIndex : approximatedIndex - 1;
			occurrenceStart = result > -1 ? GetOccurrence(result).Start : DateTime.MinValue;
			return result;
		}
		public static void UpdateRange(RecurrenceInfo ri, AppointmentItem pattern) {
			UpdateRangeCore(ri, ri.Start, ri.End, ri.Range, ri.OccurrenceCount, pattern.Duration);
		}
		static void UpdateRangeCore(RecurrenceInfo ri, DateTime start, DateTime end,
			RecurrenceRange rangeType, int occurrencesCount, TimeSpan patternDuration) {
			// BeginUpdate and EndUpdate bracket all the property changes; the finally block closes
			// the update even if a step throws.
			ri.BeginUpdate();
			try {
				ri.Start = start;
				ri.Range = rangeType;
				if(rangeType == RecurrenceRange.EndByDate) {
					ri.End = end;
					// Computed on a valid copy, so the live RecurrenceInfo is changed only through
					// the assignments below.
					OccurrenceController calc = new OccurrenceController(ri.CreateValidRecurrenceInfoCopyCore(), patternDuration);
					DateTime resEnd = calc.Interval.Start;
					// The end is never set earlier than the series start.
					if(end < resEnd) ri.End = resEnd;
					// An open series is given a count of 10000, and a series with no occurrences a
					// count of 0.
					if(calc.LastOccurrenceIndex == -1) ri.OccurrenceCount = 10000;
					else
						if(calc.LastOccurrenceIndex == -2) ri.OccurrenceCount = 0;
					else ri.OccurrenceCount = calc.LastOccurrenceIndex + 1;
				}
				else
					if(rangeType == RecurrenceRange.OccurrenceCount) {
					ri.OccurrenceCount = occurrencesCount;
					OccurrenceController calc = new OccurrenceController(ri.CreateValidRecurrenceInfoCopyCore(), patternDuration);
					// End becomes the end of the last occurrence. The count is then replaced by
					// the number of occurrences actually reached.
					ri.End = calc.Interval.End;
					if(calc.LastOccurrenceIndex > 0) ri.OccurrenceCount = calc.LastOccurrenceIndex + 1;
				}
				else
						if(rangeType == RecurrenceRange.NoEndDate) {
					// An open series gets a default count of 10 and an end ten days after the
					// start date.
					ri.OccurrenceCount = 10;
					ri.End = start.Date.AddDays(10);
				}
			}
			finally {
				ri.EndUpdate();
			}
		}
	}
	class OccurrenceInfo {
		public DateTime Start { get; private set; }
		public int Index { get; private set; }
		/// <summary>
		/// The item created for this occurrence. It is null until one is created or attached, and
		/// cleared when the item is disposed or replaced by an exception.
		/// </summary>
		public AppointmentItem AppointmentItem { get; set; }
		public OccurrenceInfo(int index, DateTime start) {
			this.Start = start;
			this.Index = index;
		}
	}
}
