/*
 * Makes a day-based view follow the scheduler's first DayView. Each dependency property declared
 * on SchedulerViewBase or DayViewBase that the target has not set itself gets a two-way binding to
 * the same property on that DayView. The property list is found once by reflection, minus the
 * names in exceptions. BindTimeScales and BindTimeRulers bind the time scale and ruler properties
 * separately, and only while the target still holds its default collections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling;

namespace DevExpress.Xpf.Scheduling {
	internal static class DayViewSettingsSyncHelper {
		/// <summary>
		/// These are left out of the reflected list: the actual-value and ruler attachment
		/// properties, plus the time scale and ruler properties that are bound separately below.
		/// </summary>
		private static DependencyProperty[] exceptions = new DependencyProperty[] {
					DayViewBase.ActualVisibleTimeProperty,
					DayViewBase.TimeRulerAttachedBehaviorProperty,
					DayViewBase.TimeRulersProperty,
					DayViewBase.TimeRulersSourceProperty,
					DayViewBase.TimeScalesProperty,
					SchedulerViewBase.ActualHorizontalScrollBarVisibilityProperty,
					SchedulerViewBase.ActualVerticalScrollBarVisibilityProperty,
					SchedulerViewBase.ActualResourceNavigatorVisibilityProperty
				};
		private static DependencyProperty[] propertiesToSync;
		/// <summary>
		/// The result is cached in propertiesToSync after the first call.
		/// </summary>
		private static DependencyProperty[] GetPropertiesToSync() {
			if (propertiesToSync != null)
				return propertiesToSync;
			IEnumerable<FieldInfo> allStaticMembers = typeof(DayViewBase).GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public);
			// FlattenHierarchy brings in inherited static fields. Only those declared on the two
			// base types and typed DependencyProperty remain.
			IEnumerable<FieldInfo> dependecnyProperties = allStaticMembers
				.Where(x => x.DeclaringType == typeof(SchedulerViewBase) || x.DeclaringType == typeof(DayViewBase))
				.Where(x => x.FieldType == typeof(DependencyProperty));
			IEnumerable<DependencyProperty> dependencyPropertiesToSync = dependecnyProperties
				.Select(x => (DependencyProperty)x.GetValue(null))
				.Except(exceptions);
			propertiesToSync = dependencyPropertiesToSync.ToArray();
			return propertiesToSync;
		}
		internal static DependencyProperty[] PropertiesToSync { get { return GetPropertiesToSync(); } }
		public static void BindToDayViwSettings(DayViewBase target) {
			if (target.Scheduler == null) return;
			// When the scheduler holds no DayView, nothing is bound.
			var source = target.Scheduler.Views.OfType<DayView>().FirstOrDefault();
			if (source == null) return;
			var binder = DataBinder.New<DayViewBase>(target, source, false);
			foreach (DependencyProperty propertyToSync in PropertiesToSync) {
				if (!IsPropertySet(target, propertyToSync))
					BindProperty(target, source, binder, propertyToSync);
			}
			BindTimeScales(binder, target, source);
			BindTimeRulers(binder, target, source);
		}
		private static void BindTimeScales(IDataBinder<DayViewBase> binder, DayViewBase target, DayViewBase source) {
			DependencyProperty timeScalesProperty = DayViewBase.TimeScalesProperty;
			if (IsPropertySet(target, timeScalesProperty)) return;
			// A target that still holds its default scale collection is bound. A target given
			// other scales keeps them.
			if (!target.TimeScales.IsDefault) return;
			BindProperty(target, source, binder, timeScalesProperty);
		}
		private static void BindTimeRulers(IDataBinder<DayViewBase> binder, DayViewBase target, DayViewBase source) {
			DependencyProperty timeRulersSourceProperty = DayViewBase.TimeRulersSourceProperty;
			DependencyProperty timeRulersProperty = DayViewBase.TimeRulersProperty;
			if (IsPropertySet(target, timeRulersSourceProperty)) return;
			if (IsPropertySet(target, timeRulersProperty)) return;
			if (!target.TimeRulers.IsDefault) return;
			// When the source gets its rulers from TimeRulersSource, that property is bound.
			// Otherwise the ruler collection itself is bound and written back through
			// AssignTimeRulers.
			if(IsPropertySet(source, timeRulersSourceProperty))
				BindProperty(target, source, binder, timeRulersSourceProperty);
			else
				binder.BindTwoWay(timeRulersProperty.Name, timeRulersProperty.Name,
				(x, t) => x.GetValue(timeRulersProperty),
				(x, v) => x.AssignTimeRulers((TimeRulerCollection)v), null);
		}
		static void BindProperty(DayViewBase target, DayViewBase source, IDataBinder<DayViewBase> binder, DependencyProperty property) {
			binder.BindTwoWay(property.Name, property.Name, (x, t) => x.GetValue(property), (x, v) => x.SetValue(property, v), property.DefaultMetadata.DefaultValue);
		}
		public static bool IsPropertySet(DependencyObject o, DependencyProperty property) { 
			ValueSource valueSource = DependencyPropertyHelper.GetValueSource(o, property);
			bool isDataBound = System.Windows.Data.BindingOperations.IsDataBound(o, property);
			// A value counts as set when it comes from anything other than the defaults or the
			// default style, such as a local value or a style setter, or when a binding is
			// attached.
			bool isDefaultValue = (
				valueSource.BaseValueSource == BaseValueSource.Default ||
				valueSource.BaseValueSource == BaseValueSource.DefaultStyle ||
				valueSource.BaseValueSource == BaseValueSource.DefaultStyleTrigger
				);
			return !isDefaultValue || isDataBound;
		}
	}
}
