/*
 * Pairs a scheduler with a caller's converter parameter so a mapping converter receives both.
 * Instances come only from Create and never change.
 */
namespace DevExpress.Xpf.Scheduling {
	public class SchedulerMappingConverterParameter {
		public static SchedulerMappingConverterParameter Create(SchedulerControl scheduler, object parameter) {
			return new SchedulerMappingConverterParameter(scheduler, parameter);
		}
		readonly SchedulerControl scheduler;
		readonly object parameter;
		private SchedulerMappingConverterParameter(SchedulerControl scheduler, object parameter) {
			this.scheduler = scheduler;
			this.parameter = parameter;
		}
		public SchedulerControl Scheduler { get { return scheduler; } }
		public object Parameter { get { return parameter; } }
	}
}
