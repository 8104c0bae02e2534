/*
 * Offers shortcuts that return the first view of each kind in the scheduler's view collection, or
 * null when it holds none. They use OfType, so a derived view type also matches.
 */
using System.Linq;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	public class ViewCollection : SchedulerFrameworkComponentCollection<ViewBase> {
		public DayView DayView { get { return this.OfType<DayView>().FirstOrDefault(); } }
		public WorkWeekView WorkWeekView { get { return this.OfType<WorkWeekView>().FirstOrDefault(); } }
		public WeekView WeekView { get { return this.OfType<WeekView>().FirstOrDefault(); } }
		public MonthView MonthView { get { return this.OfType<MonthView>().FirstOrDefault(); } }
		public TimelineView TimelineView { get { return this.OfType<TimelineView>().FirstOrDefault(); } }
		public AgendaView AgendaView { get { return this.OfType<AgendaView>().FirstOrDefault(); } }
		public ListView ListView { get { return this.OfType<ListView>().FirstOrDefault(); } }
	}
}
