using System;
using System.Collections.Generic;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The scales of a timeline, the widest first; those enabled show rows of headers.
	/// </summary>
	public class TimeScaleCollection : SchedulerFrameworkComponentCollection<TimeScaleBase> {
		/// <summary>
		/// The scales of a timeline that has none given: the days under the weeks and months, with
		/// the hours; the wider and narrower ones are there but off.
		/// </summary>
		public static TimeScaleCollection CreateDefaultScales() {
			var result = new TimeScaleCollection();
			result.LoadDefaults();
			return result;
		}
		public void LoadDefaults() {
			Add(new TimeScaleYear() { IsEnabled = false });
			Add(new TimeScaleQuarter() { IsEnabled = false });
			Add(new TimeScaleMonth() { IsEnabled = false });
			Add(new TimeScaleWeek() { IsEnabled = false });
			Add(new TimeScaleDay());
			Add(new TimeScaleWorkDay() { IsEnabled = false });
			Add(new FixedTimeScale(TimeSpan.FromHours(1)) { IsEnabled = false });
			Add(new FixedTimeScale(TimeSpan.FromMinutes(15)) { IsEnabled = false });
		}
	}
}
