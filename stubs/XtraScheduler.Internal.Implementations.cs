// Stand-in for an outside library (the XtraScheduler.Internal.Implementations namespace) that
// can't be had here: only the members that the scheduler's files call, written from those calls.
namespace DevExpress.XtraScheduler.Internal.Implementations {
	/// <summary>
	/// Where an occurrence of a series belongs: the id of the series' recurrence info and the
	/// occurrence's index in it.
	/// </summary>
	public class PatternReference {
		public PatternReference(object recurrenceInfoId, int recurrenceIndex) {
			RecurrenceInfoId = recurrenceInfoId;
			RecurrenceIndex = recurrenceIndex;
		}
		public object RecurrenceInfoId { get; private set; }
		public int RecurrenceIndex { get; private set; }
	}
}
