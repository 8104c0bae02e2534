/*
 * Builds the header layout for a timeline that is shown under several time scales at once. The
 * shortest enabled scale produces the main intervals. Each longer scale groups those intervals
 * into coarser header cells, and those cells are clipped to the visible range and placed by
 * fractional grid column. Update picks the scales and rebuilds everything. Move reuses the chosen
 * scales to shift the start by whole main intervals. Both run the same three steps in order:
 * InitScaleInfos collects the intervals, BalanceIntervals clips them, and InitIntervalPositions
 * lays them out.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Mvvm;

    class TimeScaleController
    {
        /// <summary>
        /// The scale list chosen by the last Update: enabled scales, shortest first, with
        /// header-less secondary scales removed. Move and InitScaleInfos reuse it.
        /// </summary>
        IList<ITimeScale> scales;
        /// <summary>
        /// The requested start. The public Start is the first visible interval's start, which can
        /// be later when the requested start is hidden.
        /// </summary>
        DateTime start;

        public DateTime Start
        {
            get;
            private set;
        }
        public DateTime End
        {
            get;
            private set;
        }
        public int IntervalCount
        {
            get;
            private set;
        }

        public List<TimeScaleInfo> ScaleInfos
        {
            get;
            private set;
        }
        /// <summary>
        /// The shortest scale's entry. Every other row is measured against its intervals.
        /// </summary>
        public TimeScaleInfo MainScaleInfo
        {
            get
            {
                if(ScaleInfos == null || ScaleInfos.Count <= 0) return null;
                return ScaleInfos[0];
            }
        }
        public IEnumerable<TimeScaleBase> ActualScales { get { return getActualTimeScalesFunc().OrderByDescending(x => x.GetDuration()); } }

        readonly Func<IEnumerable<TimeScaleBase>> getActualTimeScalesFunc;
        readonly Func<IEnumerable<ITimeScale>> getDefaultTimeScalesFunc;

        public TimeScaleController(Func<IEnumerable<TimeScaleBase>> getActualTimeScalesFunc, Func<IEnumerable<ITimeScale>> getDefaultTimeScalesFunc)
        {
            this.getActualTimeScalesFunc = getActualTimeScalesFunc;
            this.getDefaultTimeScalesFunc = getDefaultTimeScalesFunc;
        }

        /// <summary>
        /// Keeps only enabled scales, sorted by duration. If the actual scales give none, the
        /// default scales are used instead.
        /// </summary>
        public IList<ITimeScale> GetSortedAndEnabledScales(bool orderByDesc = false)
        {
            Func<IEnumerable<ITimeScale>, IList<ITimeScale>> GetScales = (IEnumerable<ITimeScale> s) => {
                var query = s.Where(x => x.IsEnabled);
                return (orderByDesc ? query.OrderByDescending(x => x.GetDuration()) : query.OrderBy(x => x.GetDuration())).ToList();
            };
            IList<ITimeScale> res = ActualScales == null ? null : GetScales(ActualScales);
            if(res == null || res.Count == 0) res = GetScales(getDefaultTimeScalesFunc());
            return res;
        }
        public void Update(DateTime start, int intervalCount, bool force = false)
        {
            // Nothing is rebuilt unless forced or the scales, start or interval count have
            // changed. The start is compared against both the requested and the actual start.
            if(ActualScales == scales && ((this.start == start || Start == start) && intervalCount == IntervalCount) && !force) return;
            scales = GetSortedAndEnabledScales();
            // The main (first) scale is kept even when it has ShowHeaders off. Except also removes
            // repeated entries.
            scales = scales.Except(scales.Skip(1).Where(x => !x.ShowHeaders)).ToList();
            this.start = start;
            IntervalCount = intervalCount;
            // With nothing to show, ScaleInfos becomes null and End keeps its old value.
            if(scales == null || !scales.Any() || IntervalCount <= 0)
            {
                ScaleInfos = null;
                Start = this.start;
                return;
            }
            InitScaleInfos();
            BalanceIntervals();
            InitIntervalPositions();
        }
        /// <summary>
        /// Steps Start by the given number of visible main intervals, forward or back, then
        /// rebuilds with the cached scales and IntervalCount. It needs MainScaleInfo from an
        /// earlier Update.
        /// </summary>
        public void Move(int intervalCount)
        {
            if(intervalCount == 0) return;
            var newStart = Start;
            if(intervalCount > 0)
                for(int i = 0; i < intervalCount; i++) newStart = GetNextTimeRange(newStart).Start;
            else
                for(int i = 0; i < -intervalCount; i++) newStart = GetPrevTimeRange(newStart).Start;
            start = newStart;
            InitScaleInfos();
            BalanceIntervals();
            InitIntervalPositions();
        }
        public DateTimeRange GetNextTimeRange(DateTime start)
        {
            return MainScaleInfo.Scale.GetNextTimeRange(start, (DateTimeRange interval) => IsVisibleInAllEnabledTimeScales(interval.Start));
        }
        public DateTimeRange GetPrevTimeRange(DateTime start)
        {
            return MainScaleInfo.Scale.GetPrevTimeRange(start, (DateTimeRange interval) => IsVisibleInAllEnabledTimeScales(interval.Start));
        }
        /// <summary>
        /// Checks every enabled scale except the shortest, including those removed from the layout
        /// for hiding headers. The start counts as visible only if all of them report it visible.
        /// </summary>
        bool IsVisibleInAllEnabledTimeScales(DateTime start)
        {
            bool isVisible;
            var scales = GetSortedAndEnabledScales().Skip(1).ToList();
            bool isResultVisible = true;
            foreach(var scale in scales)
            {
                scale.GetTimeRange(start, out isVisible);
                isResultVisible &= isVisible;
            }
            return isResultVisible;
        }
        /// <summary>
        /// Walks forward from the requested start one main interval at a time. An interval is kept
        /// only when the main scale and every other chosen scale mark its start visible, and hidden
        /// ones are skipped by jumping to their end. The walk stops once IntervalCount intervals
        /// are kept.
        /// </summary>
        void InitScaleInfos()
        {
            var intervals = new List<DateTimeRange>();
            var start = this.start;
            while(intervals.Count < IntervalCount)
            {
                DateTimeRange interval = scales.First().GetTimeRange(start, out bool isVisible);
                if(!isVisible)
                {
                    start = interval.End;
                    continue;
                }
                foreach(var scale in scales.Skip(1))
                {
                    scale.GetTimeRange(start, out isVisible);
                    if(!isVisible) break;
                }
                if(!isVisible)
                {
                    start = interval.End;
                    continue;
                }
                intervals.Add(interval);
                start = interval.End;
            }
            Start = intervals.First().Start;
            End = intervals.Last().End;
            ScaleInfos = new List<TimeScaleInfo>();
            var timeScale = scales.First();
            ScaleInfos.Add(new TimeScaleInfo(timeScale, intervals.Select(x => new TimeScaleIntervalInfo(x, timeScale.GetDisplayTexts(x)))));
            foreach(var scale in scales.Skip(1))
            {
                // Each main interval's start is mapped to the range of this scale that contains
                // it, and a new entry is added only when that range changes. Example: hourly main
                // intervals 22:00 to 02:00 under a day scale give two day entries.
                DateTimeRange current = DateTimeRange.Empty;
                var list = new List<DateTimeRange>();
                foreach(var item in MainScaleInfo.IntervalInfos)
                {
                    DateTimeRange curr = scale.GetTimeRange(item.Start, out bool isVisible);
                    if(current == DateTimeRange.Empty)
                    {
                        current = curr;
                        list.Add(current);
                        continue;
                    }
                    else if(curr != current)
                    {
                        current = curr;
                        list.Add(current);
                    }
                }
                ScaleInfos.Add(new TimeScaleInfo(scale, list.Select(x => new TimeScaleIntervalInfo(x, scale.GetDisplayTexts(x)))));
            }
        }
        /// <summary>
        /// Clips each coarser interval to the visible main intervals. Main intervals keep their own
        /// bounds.
        /// </summary>
        void BalanceIntervals()
        {
            foreach(var item in MainScaleInfo.IntervalInfos)
            {
                item.SetBalancedStart(item.Start);
                item.SetBalancedEnd(item.End);
            }
            foreach(var scaleInfo in ScaleInfos.Skip(1))
            {
                foreach(var intervalInfo in scaleInfo.IntervalInfos)
                {
                    if(intervalInfo.Start <= Start)
                    {
                        intervalInfo.SetBalancedStart(Start);
                    }
                    else
                    {
                        // The end bound is exclusive, so a boundary equal to a main interval's end
                        // does not count as inside it.
                        if(MainScaleInfo.IntervalInfos.Any(x => intervalInfo.Start >= x.Start && intervalInfo.Start < x.End))
                        {
                            intervalInfo.SetBalancedStart(intervalInfo.Start);
                        }
                        else
                        {
                            // Reached when the start falls in a skipped gap. Example: hidden
                            // nights with visible hours 9:00-17:00, where the second day starts at
                            // 00:00, which lies in no main interval, so it snaps forward to 9:00.
                            var item = MainScaleInfo.IntervalInfos.FirstOrDefault(x => intervalInfo.Start <= x.Start);
                            if(item != null)
                                intervalInfo.SetBalancedStart(item.Start);
                        }
                    }
                }
                foreach(var intervalInfo in scaleInfo.IntervalInfos)
                {
                    if(intervalInfo.End >= End)
                    {
                        intervalInfo.SetBalancedEnd(End);
                    }
                    else
                    {
                        // Unlike the start test, this end test includes a main interval's end. In
                        // the hidden-nights example, the first day ends at midnight, is snapped
                        // back by the branch below, and gets 17:00.
                        if(MainScaleInfo.IntervalInfos.Any(x => intervalInfo.End >= x.Start && intervalInfo.End <= x.End))
                        {
                            intervalInfo.SetBalancedEnd(intervalInfo.End);
                        }
                        else
                        {
                            var item = MainScaleInfo.IntervalInfos.LastOrDefault(x => intervalInfo.End >= x.End);
                            if(item != null)
                                intervalInfo.SetBalancedEnd(item.End);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Main intervals take the bottom row, and each coarser scale goes one row higher. Columns
        /// count in main intervals and may be fractional.
        /// </summary>
        void InitIntervalPositions()
        {
            var row = ScaleInfos.Count - 1;
            var mainScaleInfo = MainScaleInfo;
            if(mainScaleInfo.Scale.ShowHeaders)
            {
                for(var columnCount = 0; columnCount < mainScaleInfo.IntervalInfos.Count; columnCount++)
                {
                    mainScaleInfo.IntervalInfos[columnCount].SetPosition(row, 1, columnCount, 1, IntervalCount);
                }
            }
            // The row is decremented even when main headers are hidden, so secondary rows never
            // use the bottom row.
            row--;
            foreach(var scaleInfo in ScaleInfos.Skip(1))
            {
                for(var columnCount = 0; columnCount < scaleInfo.IntervalInfos.Count; columnCount++)
                {
                    var intervalInfo = scaleInfo.IntervalInfos[columnCount];
                    // The first main interval starting at or after this interval sets the start
                    // column, and the last one ending at or before it sets the end column.
                    var firstIntervalInfo = mainScaleInfo.IntervalInfos.FirstOrDefault(x => intervalInfo.Start <= x.Start);
                    var lastIntervalInfo = mainScaleInfo.IntervalInfos.LastOrDefault(x => intervalInfo.End >= x.End);
                    double column = 0;
                    // If no main interval matches, the span defaults to column 0 through
                    // IntervalCount - 1.
                    double columnsCount = IntervalCount - 1;
                    if(firstIntervalInfo != null)
                    {
                        column = mainScaleInfo.IntervalInfos.IndexOf(firstIntervalInfo);
                        if(firstIntervalInfo.Start != intervalInfo.BalancedStart)
                        {
                            if(firstIntervalInfo.End == intervalInfo.BalancedStart)
                            {
                                column++;
                            }
                            else
                            {
                                // Example: for 2-hour main intervals, a balanced start of 9:00
                                // inside the 8:00-10:00 interval at index 3 gives column 3.5.
                                column += (intervalInfo.BalancedStart - firstIntervalInfo.Start).TotalSeconds / (firstIntervalInfo.End - firstIntervalInfo.Start).TotalSeconds;
                            }
                        }
                    }
                    if(lastIntervalInfo != null)
                    {
                        columnsCount = mainScaleInfo.IntervalInfos.IndexOf(lastIntervalInfo);
                        // Example: the three hourly intervals 9:00-12:00 under a day scale give a
                        // balanced end of 12:00. That equals the End of the last matching interval
                        // (index 2), so the end column becomes 3 and the span is 3.
                        if(lastIntervalInfo.Start != intervalInfo.BalancedEnd)
                        {
                            if(lastIntervalInfo.End == intervalInfo.BalancedEnd)
                            {
                                columnsCount++;
                            }
                            else
                            {
                                columnsCount += (intervalInfo.BalancedEnd - lastIntervalInfo.Start).TotalSeconds / (lastIntervalInfo.End - lastIntervalInfo.Start).TotalSeconds;
                            }
                        }
                    }
                    // The span is the end column minus the start column. The last argument passes
                    // the total number of columns.
                    intervalInfo.SetPosition(row, 1, column, columnsCount - column, IntervalCount);
                }
                row--;
            }
        }
    }
    class TimeScaleInfo
    {
        public TimeScaleInfo(ITimeScale scale, IEnumerable<TimeScaleIntervalInfo> intervals)
        {
            Scale = scale;
            // Copying into the collection evaluates the lazy Select once. Without the copy, the
            // balanced bounds and positions set later would be lost on objects that are rebuilt
            // each time the sequence is enumerated.
            IntervalInfos = new System.Collections.ObjectModel.ObservableCollection<TimeScaleIntervalInfo>(intervals);
        }

        public ITimeScale Scale
        {
            get;
            private set;
        }
        public System.Collections.ObjectModel.ObservableCollection<TimeScaleIntervalInfo> IntervalInfos
        {
            get;
            private set;
        }
    }
    class TimeScaleIntervalInfo
    {
        public TimeScaleIntervalInfo(DateTimeRange interval, IEnumerable<string> displayTexts)
        {
            Interval = interval;
            DisplayTexts = displayTexts;
            // A value of -1 marks a position that has not been set yet. SetPosition assigns all
            // five values together.
            Row = -1;
            RowSpan = -1;
            Column = -1;
            ColumnSpan = -1;
            ColumnsCount = -1;
        }
        public DateTime Start { get { return Interval.Start; } }
        public DateTime End { get { return Interval.End; } }
        public IEnumerable<string> DisplayTexts { get; private set; }
        public DateTimeRange Interval { get; private set; }
        public DateTime BalancedStart { get; private set; }
        public DateTime BalancedEnd { get; private set; }
        public double Row { get; private set; }
        public double RowSpan { get; private set; }
        public double Column { get; private set; }
        public double ColumnSpan { get; private set; }
        public double ColumnsCount { get; private set; }

        public void SetBalancedStart(DateTime balancedStart)
        {
            BalancedStart = balancedStart;
        }
        public void SetBalancedEnd(DateTime balancedEnd)
        {
            BalancedEnd = balancedEnd;
        }
        public void SetPosition(double row, double rowSpan, double column, double columnSpan, double columnsCount)
        {
            Row = row;
            RowSpan = rowSpan;
            Column = column;
            ColumnSpan = columnSpan;
            ColumnsCount = columnsCount;
        }
    }
}
