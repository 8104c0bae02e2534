/*
 * Converts scheduler time scales to their XtraScheduler counterparts, copying ShowHeaders to
 * Visible and IsEnabled to Enabled. TimeScaleWorkDay and TimeScaleWorkHour map to the plain day
 * and hour scales. Unrecognized types yield null, and the collection overload drops those nulls.
 */
using DevExpress.XtraScheduler;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.Scheduling.Internal {
    public static class TimeScaleHelper {
        public static DevExpress.XtraScheduler.TimeScale ConvertToXtraTimeScale(ITimeScale scale) {
            if (scale is TimeScaleYear) {
                var res = new DevExpress.XtraScheduler.TimeScaleYear();
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            if (scale is TimeScaleQuarter) {
                var res = new DevExpress.XtraScheduler.TimeScaleQuarter();
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            if (scale is TimeScaleMonth) {
                var res = new DevExpress.XtraScheduler.TimeScaleMonth();
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            if (scale is TimeScaleWeek) {
                var res = new DevExpress.XtraScheduler.TimeScaleWeek();
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            if (scale is TimeScaleDay || scale is TimeScaleWorkDay) {
                var res = new DevExpress.XtraScheduler.TimeScaleDay();
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            if (scale is TimeScaleHour || scale is TimeScaleWorkHour) {
                var res = new DevExpress.XtraScheduler.TimeScaleHour();
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            if (scale is FixedTimeScale) {
                // The fixed scale's Scale value becomes the interval of TimeScaleFixedInterval.
                var res = new DevExpress.XtraScheduler.TimeScaleFixedInterval(((FixedTimeScale)scale).Scale);
                res.Visible = scale.ShowHeaders;
                res.Enabled = scale.IsEnabled;
                return res;
            }
            return null;
        }

        /// <summary>
        /// ToList runs the conversion immediately, so later changes to the source scales do not
        /// affect the returned list.
        /// </summary>
        public static IEnumerable<DevExpress.XtraScheduler.TimeScale> ConvertToXtraTimeScales(IEnumerable<ITimeScale> scales) {
            return scales.Select(x => ConvertToXtraTimeScale(x)).Where(x => x != null).ToList();
        }
    }

}
