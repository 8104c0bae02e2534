using DevExpress.Mvvm.Native;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Maps a field of the source object to the custom field Name of an item.
	/// </summary>
	public class CustomFieldMapping : FreezableBase {
		string name;
		Mapping mapping;
		public CustomFieldMapping() {
		}
		public CustomFieldMapping(string name, Mapping mapping) {
			this.name = name;
			this.mapping = mapping;
		}
		public string Name { get { return name; } set { SetProperty(ref name, value, "Name"); } }
		public Mapping Mapping { get { return mapping; } set { SetProperty(ref mapping, value, "Mapping"); } }
		protected override void FreezeCore() {
			Mapping.Do(x => x.Freeze());
		}
	}
}
