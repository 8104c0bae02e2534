/*
 * Tracks recurring series by recurrence id, each holding its pattern item, its exception items
 * keyed by occurrence index, and an OccurrenceController. Occurrence items are created lazily
 * through the createOccurrence callback and released through disposeOccurrence. Queries merge
 * regular occurrences with changed and deleted exceptions. After each change, the span the series
 * covers is pushed to the pattern through SetQueryTime. Between BeginAddRange and EndAddRange
 * those pushes are held back, and every entry touched in that time is updated once the batch ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling.Internal {
	class PatternController {
		readonly Func<AppointmentItem, int, DateTime, AppointmentItem> createOccurrence;
		readonly Action<AppointmentItem> disposeOccurrence;
		bool isUpdating;
		/// <summary>
		/// Entries touched while a batch is open. The same entry can appear several times and is
		/// then updated once per appearance.
		/// </summary>
		List<PatternInfo> toUpdate = new List<PatternInfo>();
		public PatternController(Func<AppointmentItem, int, DateTime, AppointmentItem> createOccurrence, Action<AppointmentItem> disposeOccurrence) {
			this.createOccurrence = createOccurrence;
			this.disposeOccurrence = disposeOccurrence;
			this.Patterns = new Dictionary<object, PatternInfo>();
		}
		Dictionary<object, PatternInfo> Patterns { get; set; }
		public AppointmentItem GetPattern(object recurrenceId) {
			if(recurrenceId == null) return null;
			// Looking up an unknown id creates an empty entry, which is why the pattern can be
			// null.
			return GetPatternInfo(recurrenceId).Pattern;
		}
		public IEnumerable<AppointmentItem> GetPatterns() {
			return Patterns.Values.Select(x => x.Pattern).Where(x => x != null).ToList();
		}
		public AppointmentItem GetAppointment(object recurrenceId, int index) {
			if(recurrenceId == null) return null;
			return GetPatternInfo(recurrenceId).GetOccurrenceOrException(index);
		}
		public IEnumerable<AppointmentItem> GetAppointments(object recurrenceId, DateTimeRange interval) {
			if(recurrenceId == null) return null;
			return GetPatternInfo(recurrenceId).GetAppointments(interval);
		}
		public IEnumerable<AppointmentItem> GetExceptions(object recurrenceId) {
			if(recurrenceId == null) return null;
			return GetPatternInfo(recurrenceId).GetExceptions();
		}
		public DateTime GetOccurrenceStart(object recurrenceId, int index) {
			return GetPatternInfo(recurrenceId).GetOriginalOccurrenceStart(index);
		}
		public void AttachOccurrence(object recurrenceId, int index, AppointmentItem item) {
			GetPatternInfo(recurrenceId).AttachOccurrence(index, item);
		}
		public void BeginAddRange() {
			this.isUpdating = true;
		}
		public void EndAddRange() {
			this.isUpdating = false;
			// isUpdating is reset before the queued updates run, so UpdateQueryTime really applies
			// them instead of skipping again.
			this.toUpdate.ForEach(x => UpdateQueryTime(x));
			this.toUpdate.Clear();
		}
		public void Add(object recurrenceId, AppointmentItem pattern) {
			if(recurrenceId == null) return;
			var info = GetPatternInfo(recurrenceId);
			// A pattern must be removed before another one can be set for the same id.
			if(info.Pattern != null) throw new InvalidOperationException();
			info.SetPattern(pattern);
			UpdateQueryTime(info);
		}
		public void Remove(object recurrenceId, bool clearExceptions) {
			if(recurrenceId == null) return;
			var info = GetPatternInfo(recurrenceId);
			// The entry stays in the dictionary, so exceptions kept here can be matched to a
			// pattern added later.
			info.Clear(clearExceptions);
		}
		public void Reload(object recurrenceId) {
			if(recurrenceId == null) return;
			var info = GetPatternInfo(recurrenceId);
			info.Reload();
			UpdateQueryTime(info);
		}
		public void Clear(bool clearExceptions) {
			foreach(var info in Patterns.Values)
				info.Clear(clearExceptions);
		}
		public void AddException(object recurrenceId, int occIndex, AppointmentItem exception) {
			var info = GetPatternInfo(recurrenceId);
			info.AddException(occIndex, exception);
			UpdateQueryTime(info);
		}
		public void RemoveException(object recurrenceId, int occIndex) {
			var info = GetPatternInfo(recurrenceId);
			info.RemoveException(occIndex);
			UpdateQueryTime(info);
		}
		public AppointmentItem FindFirstOccurrenceOrException(object recurrenceId, DateTimeRange interval) {
			return GetPatternInfo(recurrenceId).FindFirstOccurrenceOrException(interval);
		}
		public AppointmentItem FindLastOccurrenceOrException(object recurrenceId, DateTimeRange interval) {
			return GetPatternInfo(recurrenceId).FindLastOccurrenceOrException(interval);
		}
		public AppointmentItem FindFirstOccurrence(object recurrenceId, DateTimeRange interval) {
			return GetPatternInfo(recurrenceId).FindFirstOccurrence(interval);
		}
		public AppointmentItem FindLastOccurrence(object recurrenceId, DateTimeRange interval) {
			return GetPatternInfo(recurrenceId).FindLastOccurrence(interval);
		}
		PatternInfo GetPatternInfo(object key) {
			PatternInfo result;
			// Entries are created on first access by any method, including read-only queries.
			if(!Patterns.TryGetValue(key, out result)) {
				result = new PatternInfo(this);
				Patterns.Add(key, result);
			}
			// During a batch every accessed entry is queued, even one that is only read.
			if(isUpdating)
				this.toUpdate.Add(result);
			return result;
		}
		void UpdateQueryTime(PatternInfo info) {
			if(!isUpdating)
				info.UpdateQueryTime();
		}
		class PatternInfo {
			readonly PatternController owner;
			readonly Dictionary<int, AppointmentItem> exceptions;
			/// <summary>
			/// Null until a pattern is set. After that it is rebuilt by each SetPattern or Reload.
			/// </summary>
			OccurrenceController occurrences;
			/// <summary>
			/// The span reported to the pattern: the series interval joined with the intervals of
			/// the changed exceptions.
			/// </summary>
			DateTimeRange interval;
			public PatternInfo(PatternController owner) {
				this.owner = owner;
				this.exceptions = new Dictionary<int, AppointmentItem>();
			}
			public AppointmentItem Pattern { get; private set; }
			public AppointmentItem GetOccurrenceOrException(int index) {
				var item = GetException(index);
				if(item != null) return item;
				if(occurrences == null) return null;
				item = GetAppointmentItem(occurrences.GetOccurrence(index));
				return item;
			}
			public void SetPattern(AppointmentItem pattern) {
				Pattern = pattern;
				Init();
			}
			public void AddException(int occIndex, AppointmentItem exception) {
				if(occurrences != null) {
					var occInfo = occurrences.GetOccurrence(occIndex);
					if(occInfo != null) {
						// The regular item for that occurrence is disposed, unless it is the same
						// object as the exception, and is detached so the exception replaces it.
						if(occInfo.AppointmentItem != null && !ReferenceEquals(occInfo.AppointmentItem, exception))
							owner.disposeOccurrence(occInfo.AppointmentItem);
						occInfo.AppointmentItem = null;
					}
				}
				// Dictionary.Add throws if an exception already exists at this index.
				exceptions.Add(occIndex, exception);
				// An exception added before its pattern is linked later, when Init runs.
				if(Pattern == null) return;
				exception.AssignRecurrenceInfoFromPattern(Pattern);
				if(exception.Type == DevExpress.XtraScheduler.AppointmentType.ChangedOccurrence) {
					// A changed occurrence may have moved outside the series, so it widens the
					// interval.
					interval = interval.Union(exception.Interval);
					return;
				}
				if(exception.Type == DevExpress.XtraScheduler.AppointmentType.DeletedOccurrence) {
					interval = CalcInterval();
					return;
				}
			}
			public void RemoveException(int occIndex) {
				AppointmentItem exception;
				if(!exceptions.TryGetValue(occIndex, out exception)) return;
				exceptions.Remove(occIndex);
				// Unlinks the exception from the pattern and then recomputes the interval without
				// it.
				exception.AssignRecurrenceInfoFromPattern(null);
				interval = CalcInterval();
			}
			public void AttachOccurrence(int occIndex, AppointmentItem item) {
				var info = occurrences.GetOccurrence(occIndex);
				// Attaching twice to the same occurrence is rejected.
				if(info.AppointmentItem != null) throw new InvalidOperationException();
				info.AppointmentItem = item;
			}
			public void Reload() {
				if(Pattern == null) return;
				// Existing occurrence items are disposed before the controller is rebuilt from the
				// pattern's current recurrence settings.
				ClearOccurrences();
				Init();
			}
			public DateTime GetOriginalOccurrenceStart(int index) {
				return occurrences.GetOccurrence(index).Start;
			}
			public IEnumerable<AppointmentItem> GetExceptions() {
				return exceptions.Values;
			}
			public IEnumerable<AppointmentItem> GetAppointments(DateTimeRange interval) {
				if(occurrences == null) throw new InvalidOperationException();
				var occurrencesInfos = occurrences.GetOccurrences(interval);
				Dictionary<int, AppointmentItem> delexc = new Dictionary<int, AppointmentItem>();
				Dictionary<int, AppointmentItem> changedexc = new Dictionary<int, AppointmentItem>();
				// Index bounds of the regular occurrences found. They are used to limit deleted
				// and out-of-view changed exceptions to this range.
				int firstIndex = occurrencesInfos.Count > 0 ? occurrencesInfos.First().Index : -1;
				int lastIndex = occurrencesInfos.Count > 0 ? occurrencesInfos.Last().Index : -1;
				foreach(var exception in exceptions.Values) {
					if(exception.Type == DevExpress.XtraScheduler.AppointmentType.DeletedOccurrence) {
						if(exception.RecurrenceIndex >= firstIndex && exception.RecurrenceIndex <= lastIndex)
							delexc.Add(exception.RecurrenceIndex, exception);
					}
					else
						if(exception.Type == DevExpress.XtraScheduler.AppointmentType.ChangedOccurrence) {
						// A changed occurrence that overlaps the query is returned in place of its
						// regular occurrence.
						if(DateTimeRangeHelper.HasAppointment(interval, exception))
							changedexc.Add(exception.RecurrenceIndex, exception);
						else
							if(exception.RecurrenceIndex >= firstIndex && exception.RecurrenceIndex <= lastIndex)
							occurrencesInfos.Remove(occurrencesInfos.First(x => x.Index == exception.RecurrenceIndex));
					}
				}
				// Changed exceptions come first, followed by the regular occurrences that no
				// exception replaces or deletes.
				var result = new List<AppointmentItem>(changedexc.Values);
				foreach(var occurrenceInfo in occurrencesInfos)
					if(!changedexc.ContainsKey(occurrenceInfo.Index) && !delexc.ContainsKey(occurrenceInfo.Index))
						result.Add(GetAppointmentItem(occurrenceInfo));
				return result;
			}
			public AppointmentItem FindFirstOccurrenceOrException(DateTimeRange interval) {
				if(Pattern == null) return null;
				int firstIndex = occurrences.FindFirstOccurrenceIndex(interval);
				// Skips every index that has an exception, whether deleted or changed; changed
				// ones are considered separately below by their actual start.
				while(exceptions.ContainsKey(firstIndex))
					++firstIndex;
				AppointmentItem result = firstIndex >= 0 ? GetAppointmentItem(occurrences.GetOccurrence(firstIndex)) : null;
				DateTime exceptionStartTime = DateTime.MaxValue;
				AppointmentItem firstException = null;
				foreach(var exception in exceptions.Values) {
					if(exception.Type == DevExpress.XtraScheduler.AppointmentType.DeletedOccurrence) continue;
					// Only exceptions that start within the half-open range from interval start to
					// interval end are candidates.
					if(interval.Start <= exception.Start && interval.End > exception.Start && exceptionStartTime > exception.Start) {
						exceptionStartTime = exception.Start;
						firstException = exception;
					}
				}
				if(result == null) return firstException;
				if(firstException == null) return result;
				// On equal starts the exception wins.
				return result.Start < firstException.Start ? result : firstException;
			}
			public AppointmentItem FindLastOccurrenceOrException(DateTimeRange interval) {
				if(Pattern == null) return null;
				int lastIndex = occurrences.FindLastOccurrenceIndex(interval);
				while(exceptions.ContainsKey(lastIndex))
					--lastIndex;
				AppointmentItem result = lastIndex >= 0 ? GetAppointmentItem(occurrences.GetOccurrence(lastIndex)) : null;
				DateTime exceptionStartTime = DateTime.MinValue;
				AppointmentItem lastException = null;
				foreach(var exception in exceptions.Values) {
					if(exception.Type == DevExpress.XtraScheduler.AppointmentType.DeletedOccurrence) continue;
					if(interval.Start <= exception.Start && interval.End > exception.Start && exceptionStartTime < exception.Start) {
						exceptionStartTime = exception.Start;
						lastException = exception;
					}
				}
				if(result == null) return lastException;
				if(lastException == null) return result;
				// On equal starts the exception wins here as well.
				return result.Start > lastException.Start ? result : lastException;
			}
			public AppointmentItem FindFirstOccurrence(DateTimeRange interval) {
				if(Pattern == null) return null;
				int firstIndex = occurrences.FindFirstOccurrenceIndex(interval);
				while(exceptions.ContainsKey(firstIndex))
					++firstIndex;
				// If the index is negative or past the last occurrence, GetOccurrence returns null
				// and so does this method.
				return GetAppointmentItem(occurrences.GetOccurrence(firstIndex));
			}
			public AppointmentItem FindLastOccurrence(DateTimeRange interval) {
				if(Pattern == null) return null;
				int lastIndex = occurrences.FindLastOccurrenceIndex(interval);
				while(exceptions.ContainsKey(lastIndex))
					--lastIndex;
				return GetAppointmentItem(occurrences.GetOccurrence(lastIndex));
			}
			public void Clear(bool clearExceptions) {
				ClearOccurrences();
				// Exceptions are always unlinked from the pattern. clearExceptions decides only
				// whether they are also forgotten.
				exceptions.Values.ToList().ForEach(x => x.AssignRecurrenceInfoFromPattern(null));
				if(clearExceptions) exceptions.Clear();
				Pattern = null;
			}
			public void UpdateQueryTime() {
				if(Pattern != null)
					Pattern.SetQueryTime(interval);
			}
			void Init() {
				occurrences = new OccurrenceController(Pattern.RecurrenceInfo, Pattern.Duration);
				// Links exceptions that were registered earlier to the new pattern before the
				// interval is computed.
				exceptions.Values.ToList().ForEach(x => x.AssignRecurrenceInfoFromPattern(Pattern));
				interval = CalcInterval();
			}
			void ClearOccurrences() {
				if(occurrences == null) return;
				foreach(var occurrence in occurrences.GetOccurrences())
					if(occurrence.AppointmentItem != null) {
						owner.disposeOccurrence(occurrence.AppointmentItem);
						occurrence.AppointmentItem = null;
					}
			}
			AppointmentItem GetAppointmentItem(OccurrenceInfo occurrence) {
				if(occurrence == null) return null;
				// Creates the item through the callback only once and stores it on the
				// OccurrenceInfo, so repeated queries return the same instance.
				return occurrence.AppointmentItem = occurrence.AppointmentItem ?? owner.createOccurrence(Pattern, occurrence.Index, occurrence.Start);
			}
			AppointmentItem GetException(int index) {
				AppointmentItem exception;
				exceptions.TryGetValue(index, out exception);
				return exception;
			}
			DateTimeRange CalcInterval() {
				if(Pattern == null) return DateTimeRange.Empty;
				DateTimeRange result = this.occurrences.Interval;
				foreach(var exception in exceptions.Values) {
					// Deleted exceptions do not extend the interval.
					if(exception.Type == DevExpress.XtraScheduler.AppointmentType.DeletedOccurrence) continue;
					result = result.Union(exception.Interval);
				}
				return result;
			}
		}
	}
}
