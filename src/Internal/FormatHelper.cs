using System.Collections.Generic;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// The default formats of the timeline's headers, widest first: a header takes the first
	/// that fits. Each gets a range's start as {0} and its last moment as {1}.
	/// </summary>
	static class FormatHelper {
		public static readonly IEnumerable<string> TimelineYear = new[] { "{0:yyyy}" };
		public static IEnumerable<string> GetTimelineQuarterFormats(string quarterFormat) {
			return new[] { quarterFormat, "Q{0}" };
		}
		public static IEnumerable<string> GetTimelineMonthFormats() {
			return new[] { "{0:MMMM yyyy}", "{0:MMM yyyy}", "{0:MMM}" };
		}
		public static IEnumerable<string> GetTimelineWeekFormats() {
			return new[] { "{0:d} - {1:d}", "{0:M} - {1:M}", "{0:M}" };
		}
		public static IEnumerable<string> GetTimelineDayFormats() {
			return new[] { "{0:dddd, MMMM d}", "{0:ddd, MMM d}", "{0:M}", "{0:%d}" };
		}
		public static IEnumerable<string> GetTimelineMinuteFormats() {
			return new[] { "{0:t}", "{0:HH:mm}" };
		}
	}
}
