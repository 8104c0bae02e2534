/*
 * Extension methods that walk the ranges of an ITimeScale backward and forward. Each relies on
 * GetTimeRange returning the range that holds a date together with an exact-match flag.
 * Non-matching ranges are skipped by stepping one tick before a range's start or to its end.
 * DateTime.MinValue and MaxValue bound every loop, so a walk that runs off either end returns the
 * last range reached even if it did not match.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling.Internal
{
    public static class TimeScaleExtensions
    {
        /// <summary>
        /// Measures the range that holds DateTime.MinValue, so for scales with unequal ranges the
        /// result reflects only that first range.
        /// </summary>
        public static TimeSpan GetDuration(this ITimeScale scale)
        {
            bool exactMatch;
            return scale.GetTimeRange(DateTime.MinValue, out exactMatch).Duration;
        }

        /// <summary>
        /// Finds the range holding date, then the one ending just before it. It keeps stepping back
        /// until a range matches exactly. Example on an hour scale: 10:30 gives 10:00–11:00, and
        /// one tick before 10:00 gives 09:00–10:00, which is returned if it matches.
        /// </summary>
        public static DateTimeRange GetPrevTimeRange(this ITimeScale scale, DateTime date)
        {
            bool IsExactMatch;
            DateTimeRange timeRange = scale.GetTimeRange(date, out IsExactMatch);
            if (timeRange.Start == DateTime.MinValue)
                return timeRange;

            timeRange = scale.GetTimeRange(timeRange.Start.AddTicks(-1), out IsExactMatch);
            if (timeRange.Start == DateTime.MinValue)
                return timeRange;

            DateTime prevDate = timeRange.Start.AddTicks(-1);
            while (!IsExactMatch && prevDate > DateTime.MinValue)
            {
                timeRange = scale.GetTimeRange(prevDate, out IsExactMatch);
                if (timeRange.Start <= DateTime.MinValue)
                    break;
                prevDate = timeRange.Start.AddTicks(-1);
            }

            return timeRange;
        }

        /// <summary>
        /// Same walk as above, but an exact match also has to pass the predicate before the walk
        /// stops.
        /// </summary>
        public static DateTimeRange GetPrevTimeRange(this ITimeScale scale, DateTime date, Func<DateTimeRange, bool> predicate)
        {
            bool IsExactMatch;
            DateTimeRange timeRange = scale.GetTimeRange(date, out IsExactMatch);
            if (timeRange.Start == DateTime.MinValue)
                return timeRange;

            timeRange = scale.GetTimeRange(timeRange.Start.AddTicks(-1), out IsExactMatch);
            if (timeRange.Start == DateTime.MinValue)
                return timeRange;

            if (IsExactMatch)
                IsExactMatch = predicate(timeRange);

            DateTime prevDate = timeRange.Start.AddTicks(-1);
            while (!IsExactMatch && prevDate > DateTime.MinValue)
            {
                timeRange = scale.GetTimeRange(prevDate, out IsExactMatch);
                if (IsExactMatch)
                    IsExactMatch = predicate(timeRange);

                if (timeRange.Start <= DateTime.MinValue)
                    break;
                prevDate = timeRange.Start.AddTicks(-1);
            }

            return timeRange;
        }

        /// <summary>
        /// Uses the end of the current range as the date of the next one. Example on an hour scale:
        /// 10:30 gives 10:00–11:00, and 11:00 then gives 11:00–12:00.
        /// </summary>
        public static DateTimeRange GetNextTimeRange(this ITimeScale scale, DateTime date)
        {
            bool IsExactMatch;
            DateTimeRange timeRange = scale.GetTimeRange(date, out IsExactMatch);
            if (timeRange.End == DateTime.MaxValue)
                return timeRange;

            timeRange = scale.GetTimeRange(timeRange.End, out IsExactMatch);

            DateTime nextDate = timeRange.End;
            while (!IsExactMatch && nextDate < DateTime.MaxValue)
            {
                timeRange = scale.GetTimeRange(nextDate, out IsExactMatch);
                nextDate = timeRange.End;
            }

            return timeRange;
        }

        /// <summary>
        /// Same walk as above, but an exact match also has to pass the predicate.
        /// </summary>
        public static DateTimeRange GetNextTimeRange(this ITimeScale scale, DateTime date, Func<DateTimeRange, bool> predicate)
        {
            bool IsExactMatch;
            DateTimeRange timeRange = scale.GetTimeRange(date, out IsExactMatch);
            if (timeRange.End == DateTime.MaxValue)
                return timeRange;

            timeRange = scale.GetTimeRange(timeRange.End, out IsExactMatch);
            if (IsExactMatch)
                IsExactMatch = predicate(timeRange);

            DateTime nextDate = timeRange.End;
            while (!IsExactMatch && nextDate < DateTime.MaxValue)
            {
                timeRange = scale.GetTimeRange(nextDate, out IsExactMatch);
                if (IsExactMatch)
                    IsExactMatch = predicate(timeRange);

                nextDate = timeRange.End;
            }

            return timeRange;
        }

        /// <summary>
        /// Returns the start of the nearest exactly matching range holding or preceding date.
        /// Example on an hour scale: 10:30 gives 10:00 on the first pass. Returns MinValue when
        /// date is MinValue.
        /// </summary>
        public static DateTime Floor(this ITimeScale scale, DateTime date)
        {
            var isExactMatch = false;
            var result = DateTime.MinValue;
            var prevDate = date;
            while (!isExactMatch && prevDate > DateTime.MinValue)
            {
                var range = scale.GetTimeRange(prevDate, out isExactMatch);
                result = range.Start;
                if (range.Start > DateTime.MinValue)
                    prevDate = range.Start.AddTicks(-1);
                else
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns date itself when it starts an exact range; otherwise it advances to range ends.
        /// Example on an hour scale: 10:30 is inside 10:00–11:00, so result becomes 11:00, and the
        /// next pass returns 11:00 because it starts a matching range.
        /// </summary>
        public static DateTime Ceil(this ITimeScale scale, DateTime date)
        {
            var isExactMatch = false;
            var result = date;
            while (!isExactMatch && result < DateTime.MaxValue)
            {
                var range = scale.GetTimeRange(result, out isExactMatch);
                if (isExactMatch && result == range.Start)
                    return result;
                if (range.End <= DateTime.MaxValue)
                    result = range.End;
            }
            return result;
        }
    }
}
