/*
 * Holds a scheduler's data mappings: derived classes list their fixed mappings, and custom field
 * mappings form the XAML content. Freeze(scheduler) first gives every mapping and custom field
 * mapping a converter wrapper tied to that scheduler, then calls the base Freeze. FreezeCore
 * freezes each mapping and the custom field mappings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Xpf.Scheduling.Internal;

namespace DevExpress.Xpf.Scheduling {
	[DefaultProperty("CustomFieldMappings")]
	[ContentProperty("CustomFieldMappings")]
	public abstract class MappingsBase : Mvvm.Native.FreezableBase {
		protected MappingsBase() {
			CustomFieldMappings = new FreezableCollectionBase<CustomFieldMapping>();
		}
		[Category("Data")]
		public FreezableCollectionBase<CustomFieldMapping> CustomFieldMappings { get; private set; }
		protected abstract IEnumerable<Mapping> Mappings { get; }
		internal void Freeze(SchedulerControl scheduler) {
			foreach(Mapping mapping in Mappings) {
				// Converters are assigned before base.Freeze, because the mappings are frozen
				// after that point.
				mapping.Do(x => { x.ActualConverter = SchedulerMappingConverterWrapper.Create(x, scheduler); });
			}
			foreach(CustomFieldMapping customFieldMapping in CustomFieldMappings) {
				customFieldMapping.Mapping.Do(x => { x.ActualConverter = SchedulerMappingConverterWrapper.Create(x, scheduler); });
			}
			base.Freeze();
		}
		internal abstract bool CheckRequiredMappings();
		protected override void FreezeCore() {
			foreach(Mapping mapping in Mappings)
				mapping.Do(m => m.Freeze());
			CustomFieldMappings.Do(x => x.Freeze());
		}
	}
}
