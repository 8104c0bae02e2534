/*
 * Wraps a mapping's value converter so each conversion, both ways, receives the scheduler together
 * with the binding's parameter; Create is the only way to get a wrapper, since the constructor is
 * private.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Calls a mapping's converter with the scheduler beside the parameter of the call, as a
	/// SchedulerMappingConverterParameter.
	/// </summary>
	class SchedulerMappingConverterWrapper : IValueConverter {
		public static IValueConverter Create(Mapping mapping, SchedulerControl scheduler) {
			// A mapping without a converter yields null instead of a wrapper, so the caller gets
			// no converter at all.
			return mapping.Converter == null ? null : new SchedulerMappingConverterWrapper(mapping.Converter, scheduler);
		}
		readonly IValueConverter converter;
		readonly SchedulerControl scheduler;
		SchedulerMappingConverterWrapper(IValueConverter converter, SchedulerControl scheduler) {
			this.converter = converter;
			this.scheduler = scheduler;
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Value, target type and culture pass through unchanged; only the parameter is
			// replaced by the combined one.
			return converter.Convert(value, targetType, SchedulerMappingConverterParameter.Create(scheduler, parameter), culture);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// Builds the same combined parameter as Convert, so both directions see the same
			// scheduler.
			return converter.ConvertBack(value, targetType, SchedulerMappingConverterParameter.Create(scheduler, parameter), culture);
		}
	}
}
