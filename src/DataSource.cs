/*
 * Holds the data sources and field mappings for a scheduler's appointments, resources, labels and
 * statuses, and wires them into a SchedulerControl once one is assigned through Scheduler.
 * Assigning a scheduler first empties the previous scheduler's four item collections. It then
 * freezes the non-null mappings and copies each mapping and source pair across. While a scheduler
 * is attached, a new source object goes straight to the matching collection, but the mapping
 * properties and ResourceSharing throw on change outside design mode, so they must be set before
 * attaching. Setting Scheduler to null only empties the old collections.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Xpf.Core;
using DevExpress.Utils.Design.DataAccess;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling {
	[DataAccessMetadata("TypedDataSet,EntityFramework,EFCore,IEnumerable")]
	public class DataSource : DXFrameworkContentElement, IDataSourceBase {
		public static readonly DependencyProperty AppointmentMappingsProperty;
		public static readonly DependencyProperty AppointmentsSourceProperty;
		public static readonly DependencyProperty AppointmentLabelMappingsProperty;
		public static readonly DependencyProperty AppointmentLabelsSourceProperty;
		public static readonly DependencyProperty AppointmentStatusesSourceProperty;
		public static readonly DependencyProperty AppointmentStatusMappingsProperty;
		public static readonly DependencyProperty ResourceMappingsProperty;
		public static readonly DependencyProperty ResourcesSourceProperty;
		public static readonly DependencyProperty DateTimeSavingModeProperty;
		public static readonly DependencyProperty ResourceSharingProperty;

		/// <summary>
		/// Backing field of Scheduler. While it is null, the source change callbacks and the
		/// coercion guards below do nothing.
		/// </summary>
		private SchedulerControl scheduler;

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceAppointmentsSource"), Category("Data")]
		public object AppointmentsSource {
			get { return GetValue(AppointmentsSourceProperty); }
			set { SetValue(AppointmentsSourceProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceAppointmentMappings"), Category("Data"), TypeConverter(typeof(ExpandableObjectConverter))]
		public AppointmentMappings AppointmentMappings {
			get { return (AppointmentMappings)GetValue(AppointmentMappingsProperty); }
			set { SetValue(AppointmentMappingsProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceAppointmentLabelsSource"), Category("Data")]
		public object AppointmentLabelsSource {
			get { return GetValue(AppointmentLabelsSourceProperty); }
			set { SetValue(AppointmentLabelsSourceProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceAppointmentLabelMappings"), Category("Data"), TypeConverter(typeof(ExpandableObjectConverter))]
		public AppointmentLabelMappings AppointmentLabelMappings {
			get { return (AppointmentLabelMappings)GetValue(AppointmentLabelMappingsProperty); }
			set { SetValue(AppointmentLabelMappingsProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceAppointmentStatusesSource"), Category("Data")]
		public object AppointmentStatusesSource {
			get { return GetValue(AppointmentStatusesSourceProperty); }
			set { SetValue(AppointmentStatusesSourceProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceAppointmentStatusMappings"), Category("Data"), TypeConverter(typeof(ExpandableObjectConverter))]
		public AppointmentStatusMappings AppointmentStatusMappings {
			get { return (AppointmentStatusMappings)GetValue(AppointmentStatusMappingsProperty); }
			set { SetValue(AppointmentStatusMappingsProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceResourcesSource"), Category("Data")]
		public object ResourcesSource {
			get { return GetValue(ResourcesSourceProperty); }
			set { SetValue(ResourcesSourceProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceResourceMappings"), Category("Data"), TypeConverter(typeof(ExpandableObjectConverter))]
		public ResourceMappings ResourceMappings {
			get { return (ResourceMappings)GetValue(ResourceMappingsProperty); }
			set { SetValue(ResourceMappingsProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceDateTimeSavingMode"), Category("Options")]
		public DateTimeSavingMode DateTimeSavingMode {
			get { return (DateTimeSavingMode)GetValue(DateTimeSavingModeProperty); }
			set { SetValue(DateTimeSavingModeProperty, value); }
		}

		[DevExpressXpfSchedulingLocalizedDescription("DataSourceResourceSharing"), Category("Options")]
		public bool ResourceSharing {
			get { return (bool)GetValue(ResourceSharingProperty); }
			set { SetValue(ResourceSharingProperty, value); }
		}

		static DataSource() {
			// Every property defaults to null except DateTimeSavingMode, which starts as Storage,
			// and ResourceSharing, which starts as false. Source properties get change callbacks
			// that forward the new object, while the mapping properties and ResourceSharing get
			// coercion callbacks that guard against edits while attached.
			DependencyPropertyRegistrator<DataSource>.New()
				.OverrideDefaultStyleKey()
				.Register(ds => ds.AppointmentsSource, out AppointmentsSourceProperty, null, (ds, oldValue, newValue) => ds.OnAppointmentsSourceChanged(oldValue, newValue))
				.Register(ds => ds.AppointmentMappings, out AppointmentMappingsProperty, null, (ds, value) => ds.CoerceAppointmentMappings(value))
				.Register(ds => ds.AppointmentLabelsSource, out AppointmentLabelsSourceProperty, null, (ds, oldValue, newValue) => ds.OnAppointmentLabelsSourceChanged(oldValue, newValue))
				.Register(ds => ds.AppointmentLabelMappings, out AppointmentLabelMappingsProperty, null, (ds, value) => ds.CoerceLabelMappings(value))
				.Register(ds => ds.AppointmentStatusesSource, out AppointmentStatusesSourceProperty, null, (ds, oldValue, newValue) => ds.OnAppointmentStatusesSourceChanged(oldValue, newValue))
				.Register(ds => ds.AppointmentStatusMappings, out AppointmentStatusMappingsProperty, null, (ds, value) => ds.CoerceStatusMappings(value))
				.Register(ds => ds.ResourcesSource, out ResourcesSourceProperty, null, (ds, oldValue, newValue) => ds.OnResourcesSourceChanged(oldValue, newValue))
				.Register(ds => ds.ResourceMappings, out ResourceMappingsProperty, null, (ds, value) => ds.CoerceResourceMappings(value))
				.Register(ds => ds.DateTimeSavingMode, out DateTimeSavingModeProperty, DateTimeSavingMode.Storage, (ds, oldValue, newValue) => ds.OnDateTimeSavingModeChanged(oldValue, newValue))
				.Register(ds => ds.ResourceSharing, out ResourceSharingProperty, false, (ds, value) => ds.CoerceResourceSharing(value));
        }

		internal SchedulerControl Scheduler {
			get { return scheduler; }
			set {
				// Reassigning the same scheduler returns here, so its collections are not emptied
				// and refilled and its mappings are not frozen a second time.
				if(ReferenceEquals(scheduler, value))
					return;
				SchedulerControl oldValue = scheduler;
				scheduler = value;
				OnSchedulerChanged(oldValue);
			}
		}

		/// <summary>
		/// Raised only through RaiseCreateSourceObject.
		/// </summary>
		[Category("Events")]
		public event CreateSourceObjectEventHandler CreateSourceObject;

		/// <summary>
		/// Does nothing when no handler is subscribed. Handlers can report back only through the
		/// args instance the caller passed in.
		/// </summary>
		internal void RaiseCreateSourceObject(CreateSourceObjectEventArgs args) {
			if(CreateSourceObject != null)
				CreateSourceObject(this, args);
		}

		void OnSchedulerChanged(SchedulerControl oldValue) {
			// The old scheduler gets null mappings and sources on all four collections. Its
			// appointment collection then runs the same update call that ends the attach path
			// below, now with nothing bound.
			if(oldValue != null) {
				oldValue.ResourceItems.Mappings = null;
				oldValue.ResourceItems.Source = null;
				oldValue.LabelItems.Mappings = null;
				oldValue.LabelItems.Source = null;
				oldValue.StatusItems.Mappings = null;
				oldValue.StatusItems.Source = null;
				oldValue.AppointmentItems.Mappings = null;
				oldValue.AppointmentItems.Source = null;
				oldValue.AppointmentItems.UpdateResourceSharingAndDateTimeSavingMode();
			}
			if(Scheduler == null) return;
			// Each non-null mapping object is frozen against the new scheduler before being handed
			// over. A null mapping property is passed on as null.
			FreezeMappings();

			// Each collection receives its mappings before its source, and resources, labels and
			// statuses are filled before appointments. Moving a Source assignment ahead of its
			// Mappings changes what the collection holds at the moment the source arrives.
			Scheduler.ResourceItems.Mappings = ResourceMappings;
			Scheduler.ResourceItems.Source = ResourcesSource;

			Scheduler.LabelItems.Mappings = AppointmentLabelMappings;
			Scheduler.LabelItems.Source = AppointmentLabelsSource;

			Scheduler.StatusItems.Mappings = AppointmentStatusMappings;
			Scheduler.StatusItems.Source = AppointmentStatusesSource;

			Scheduler.AppointmentItems.Mappings = AppointmentMappings;
			Scheduler.AppointmentItems.Source = AppointmentsSource;
			Scheduler.AppointmentItems.UpdateResourceSharingAndDateTimeSavingMode();
		}
		void FreezeMappings() {
			// MayBe.Do skips null values, so an unset mapping property is simply not frozen.
			MayBe.Do(ResourceMappings, x => x.Freeze(Scheduler));
			MayBe.Do(AppointmentLabelMappings, x => x.Freeze(Scheduler));
			MayBe.Do(AppointmentStatusMappings, x => x.Freeze(Scheduler));
			MayBe.Do(AppointmentMappings, x => x.Freeze(Scheduler));
		}
		void OnAppointmentsSourceChanged(object oldValue, object newValue) {
			// With no scheduler attached, the new source only stays in the property, and
			// OnSchedulerChanged copies it over on attach. The old value is not used.
			if(Scheduler == null) return;
			Scheduler.AppointmentItems.Source = newValue;
		}
		void OnResourcesSourceChanged(object oldValue, object newValue) {
			if(Scheduler == null) return;
			Scheduler.ResourceItems.Source = newValue;
		}
		void OnAppointmentLabelsSourceChanged(object oldValue, object newValue) {
			if(Scheduler == null) return;
			Scheduler.LabelItems.Source = newValue;
		}
		void OnAppointmentStatusesSourceChanged(object oldValue, object newValue) {
			if(Scheduler == null) return;
			Scheduler.StatusItems.Source = newValue;
		}
		AppointmentMappings CoerceAppointmentMappings(AppointmentMappings value) {
			// Once a scheduler is attached, outside design mode any assignment or coercion of this
			// property throws. In design mode, or while detached, the value passes through
			// unchanged.
			if(Scheduler != null && !DesignerProperties.GetIsInDesignMode(this))
				FreezableBase.ThrowCannotModifyFrozenObject();
			return value;
		}
		ResourceMappings CoerceResourceMappings(ResourceMappings value) {
			// Same guard as CoerceAppointmentMappings.
			if(Scheduler != null && !DesignerProperties.GetIsInDesignMode(this))
				FreezableBase.ThrowCannotModifyFrozenObject();
			return value;
		}
		bool CoerceResourceSharing(bool value) {
			// ResourceSharing follows the same frozen rule as the mappings even though it is a
			// plain flag. Changing it outside design mode first needs Scheduler set back to null.
			if(Scheduler != null && !DesignerProperties.GetIsInDesignMode(this))
				FreezableBase.ThrowCannotModifyFrozenObject();
			return value;
		}
		AppointmentLabelMappings CoerceLabelMappings(AppointmentLabelMappings value) {
			// Same guard as CoerceAppointmentMappings.
			if(Scheduler != null && !DesignerProperties.GetIsInDesignMode(this))
				FreezableBase.ThrowCannotModifyFrozenObject();
			return value;
		}
		AppointmentStatusMappings CoerceStatusMappings(AppointmentStatusMappings value) {
			// Same guard as CoerceAppointmentMappings.
			if(Scheduler != null && !DesignerProperties.GetIsInDesignMode(this))
				FreezableBase.ThrowCannotModifyFrozenObject();
			return value;
		}
		void OnDateTimeSavingModeChanged(DateTimeSavingMode oldValue, DateTimeSavingMode newValue) {
		}
	}
}
