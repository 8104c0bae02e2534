/*
 * Checks how recurring series expand into occurrences. A pattern controller builds occurrences
 * through a delegate taking a pattern, an index and a start, and it keeps changed or deleted
 * occurrences in place of their index. An occurrence controller applies a rule's range and monthly
 * settings. An interval tree, read through a cache, finds the appointments and occurrences
 * crossing a time range, resource by resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Scheduling;
using DevExpress.Xpf.Scheduling.Internal;
using DevExpress.XtraScheduler;
using Xunit;

namespace Scheduling.Tests {
	public class RecurrenceTests {
		static readonly DateTimeRange January = new DateTimeRange(new DateTime(2026, 1, 1), new DateTime(2026, 2, 1));
		static PatternController CreateController() {
			return new PatternController((pattern, index, start) => pattern.CreateOccurrence(index, start), occurrence => occurrence.AssignRecurrenceInfoFromPattern(null));
		}
		/// <summary>
		/// Builds a pattern on Monday 5 January 2026, 9:00 to 10:00, with a rule starting at the
		/// same moment. The setup delegate fills in type, period and range before the rule is
		/// attached.
		/// </summary>
		static AppointmentItem CreatePattern(Action<RecurrenceInfo> setup) {
			var pattern = new AppointmentItem { Type = AppointmentType.Pattern, Start = new DateTime(2026, 1, 5, 9, 0, 0), End = new DateTime(2026, 1, 5, 10, 0, 0), Subject = "Sync" };
			var info = new RecurrenceInfo(pattern.Start) { Periodicity = 1 };
			setup(info);
			pattern.RecurrenceInfo = info;
			return pattern;
		}
		/// <summary>
		/// Sorts by start so that comparisons do not depend on the order in which a controller
		/// returns its items.
		/// </summary>
		static DateTime[] Starts(IEnumerable<AppointmentItem> items) {
			return items.OrderBy(x => x.Start).Select(x => x.Start).ToArray();
		}

		[Fact]
		public void AWeeklyPatternGivesItsOccurrencesInAMonth() {
			var controller = CreateController();
			// Every second week on Monday and Thursday from 5 January: the weeks of the 5th and
			// the 19th give the 5th, 8th, 19th and 22nd.
			AppointmentItem pattern = CreatePattern(x => { x.Type = RecurrenceType.Weekly; x.WeekDays = WeekDays.Monday | WeekDays.Thursday; x.Periodicity = 2; x.Range = RecurrenceRange.NoEndDate; });
			controller.Add(pattern.RecurrenceInfoId, pattern);
			AppointmentItem[] occurrences = controller.GetAppointments(pattern.RecurrenceInfoId, January).ToArray();
			Assert.Equal(new[] { 5, 8, 19, 22 }.Select(d => new DateTime(2026, 1, d, 9, 0, 0)), Starts(occurrences));
			Assert.All(occurrences, x => {
				Assert.Equal(AppointmentType.Occurrence, x.Type);
				Assert.Equal(TimeSpan.FromHours(1), x.Duration);
				Assert.Equal("Sync", x.Subject);
				Assert.Same(pattern.RecurrenceInfo, x.RecurrenceInfo);
			});
			// A series with no end date is queried from its start up to DateTime.MaxValue.
			Assert.Equal(new DateTimeRange(pattern.Start, DateTime.MaxValue), pattern.QueryInterval);
			// The occurrences of the month are known now; the last one of a shorter interval is still the one before its end.
			Assert.Equal(new DateTime(2026, 1, 8, 9, 0, 0), controller.FindLastOccurrence(pattern.RecurrenceInfoId, new DateTimeRange(new DateTime(2026, 1, 1), new DateTime(2026, 1, 12))).Start);
		}

		[Fact]
		public void ChangedAndDeletedOccurrencesReplaceTheirIndex() {
			var controller = CreateController();
			// Five daily occurrences, 5 to 9 January, with indexes 0 to 4. Index 1, the 6th, is
			// moved to 20 January at 15:00, and index 3, the 8th, is deleted.
			AppointmentItem pattern = CreatePattern(x => { x.Type = RecurrenceType.Daily; x.Range = RecurrenceRange.OccurrenceCount; x.OccurrenceCount = 5; });
			controller.Add(pattern.RecurrenceInfoId, pattern);
			var changed = new AppointmentItem { Type = AppointmentType.ChangedOccurrence, Start = new DateTime(2026, 1, 20, 15, 0, 0), End = new DateTime(2026, 1, 20, 16, 0, 0) };
			changed.SetRecurrenceInfoCore(new DevExpress.XtraScheduler.Internal.Implementations.PatternReference(pattern.RecurrenceInfoId, 1));
			var deleted = new AppointmentItem { Type = AppointmentType.DeletedOccurrence };
			deleted.SetRecurrenceInfoCore(new DevExpress.XtraScheduler.Internal.Implementations.PatternReference(pattern.RecurrenceInfoId, 3));
			controller.AddException(pattern.RecurrenceInfoId, 1, changed);
			controller.AddException(pattern.RecurrenceInfoId, 3, deleted);

			var firstWeek = new DateTimeRange(new DateTime(2026, 1, 5), new DateTime(2026, 1, 12));
			// The first week holds only the 5th, 7th and 9th, because the changed occurrence has
			// left it and the deleted one is not listed.
			Assert.Equal(new[] { 5, 7, 9 }.Select(d => new DateTime(2026, 1, d, 9, 0, 0)), Starts(controller.GetAppointments(pattern.RecurrenceInfoId, firstWeek)));
			Assert.Same(changed, controller.GetAppointment(pattern.RecurrenceInfoId, 1));
			Assert.Same(pattern.RecurrenceInfo, changed.RecurrenceInfo);
			Assert.Contains(changed, controller.GetAppointments(pattern.RecurrenceInfoId, January));
			// The last regular occurrence ends on 9 January at 10:00, but the moved exception ends
			// on the 20th at 16:00, so the query interval stretches to that end.
			Assert.Equal(new DateTimeRange(pattern.Start, new DateTime(2026, 1, 20, 16, 0, 0)), pattern.QueryInterval);

			// Removing the deleted exception brings back the regular occurrence at index 3, 8
			// January 9:00, and the removed item no longer reports a rule.
			controller.RemoveException(pattern.RecurrenceInfoId, 3);
			Assert.Equal(new DateTime(2026, 1, 8, 9, 0, 0), controller.GetAppointment(pattern.RecurrenceInfoId, 3).Start);
			Assert.Null(deleted.RecurrenceInfo);
		}

		[Fact]
		public void TheRangeOfASeriesEndsItByCountOrOnItsEndDate() {
			var year = new DateTimeRange(new DateTime(2026, 1, 1), new DateTime(2027, 1, 1));
			Func<RecurrenceRange, DateTime[]> starts = range => {
				// Monthly on the 5th from 5 January, with a count of four and an end date of 5
				// March; each range type is tried on the same rule.
				AppointmentItem pattern = CreatePattern(x => { x.Type = RecurrenceType.Monthly; x.DayNumber = 5; x.Range = range; x.OccurrenceCount = 4; x.End = new DateTime(2026, 3, 5); });
				return new OccurrenceController(pattern.RecurrenceInfo, pattern.Duration).GetOccurrences(year).Select(x => x.Start).ToArray();
			};
			Assert.Equal(new[] { 1, 2, 3, 4 }.Select(m => new DateTime(2026, m, 5, 9, 0, 0)), starts(RecurrenceRange.OccurrenceCount));
			// The end date has no time, yet the 9:00 occurrence on 5 March is kept.
			Assert.Equal(new[] { 1, 2, 3 }.Select(m => new DateTime(2026, m, 5, 9, 0, 0)), starts(RecurrenceRange.EndByDate));
			// With no end date, every month of the year gives one occurrence.
			Assert.Equal(12, starts(RecurrenceRange.NoEndDate).Length);
		}

		[Fact]
		public void MonthlyByWeekDayFallsOnTheNthOrLastOfThoseDays() {
			// The last Friday of each month, three times: 30 January, 27 February and 27 March.
			AppointmentItem pattern = CreatePattern(x => { x.Type = RecurrenceType.Monthly; x.WeekOfMonth = WeekOfMonth.Last; x.WeekDays = WeekDays.Friday; x.Range = RecurrenceRange.OccurrenceCount; x.OccurrenceCount = 3; });
			var occurrences = new OccurrenceController(pattern.RecurrenceInfo, pattern.Duration);
			var year = new DateTimeRange(new DateTime(2026, 1, 1), new DateTime(2027, 1, 1));
			Assert.Equal(new[] { new DateTime(2026, 1, 30, 9, 0, 0), new DateTime(2026, 2, 27, 9, 0, 0), new DateTime(2026, 3, 27, 9, 0, 0) }, occurrences.GetOccurrences(year).Select(x => x.Start));
		}

		[Fact]
		public void TheTreeFindsExactlyTheAppointmentsThatCrossAnIntervalResourceByResource() {
			var controller = CreateController();
			var tree = new AppointmentTreeController(controller);
			Func<int, int, object, AppointmentItem> add = (from, to, resource) => {
				var item = new AppointmentItem { Start = new DateTime(2026, 1, 5, from, 0, 0), End = new DateTime(2026, 1, 5, to, 0, 0), ResourceId = resource };
				tree.Add(item.Interval, item);
				return item;
			};
			// On 5 January there are items A 9-10, A 10-11, B 9-12, an item at 11-12 with no
			// resource, and A 8-9. The daily B series from 9:00 is then added over its whole query
			// interval.
			AppointmentItem a9 = add(9, 10, "A"), a10 = add(10, 11, "A"), b930 = add(9, 12, "B"), shared = add(11, 12, null), a8 = add(8, 9, "A");
			AppointmentItem pattern = CreatePattern(x => { x.Type = RecurrenceType.Daily; x.Range = RecurrenceRange.NoEndDate; });
			pattern.ResourceId = "B";
			controller.Add(pattern.RecurrenceInfoId, pattern);
			tree.Add(pattern.QueryInterval, pattern);

			var interval = new DateTimeRange(new DateTime(2026, 1, 5, 9, 0, 0), new DateTime(2026, 1, 5, 11, 0, 0));
			List<AppointmentItem> found = tree.GetAppointments(interval);
			// Items that only touch the 9-11 interval are left out, namely A 8-9 ending at 9:00
			// and the item starting at 11:00. The four found are the two A items, the B item and
			// the series.
			Assert.Equal(4, found.Count);
			Assert.DoesNotContain(a8, found);
			Assert.DoesNotContain(shared, found);

			// The cache gets its items through the tree and answers per resource. For B, the B
			// item and an item of the series both start at 9:00.
			var cache = new AppointmentsCache(x => tree.GetAppointments(x));
			Assert.Equal(new[] { a9, a10 }, cache.GetAppointments(interval, "A"));
			Assert.Equal(new[] { new DateTime(2026, 1, 5, 9, 0, 0), new DateTime(2026, 1, 5, 9, 0, 0) }, Starts(cache.GetAppointments(interval, "B")));
			Assert.Contains(b930, cache.GetAppointments(interval, "B"));

			// A dragged copy is a temporary item: every answer lists it once, however often it is asked.
			var dragged = new AppointmentItem { Start = new DateTime(2026, 1, 5, 9, 30, 0), End = new DateTime(2026, 1, 5, 10, 30, 0), ResourceId = "A" };
			// The dragged copy joins every answer, and asking twice still gives five items. For A
			// it sits between the 9:00 and 10:00 items because of its 9:30 start.
			cache.AddTemporaryItem(dragged);
			cache.GetAppointments(interval);
			Assert.Equal(5, cache.GetAppointments(interval).Count);
			Assert.Equal(new[] { a9, dragged, a10 }, cache.GetAppointments(new[] { interval }, "A"));
		}
	}
}
