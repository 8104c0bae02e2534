/*
 * Holds the mappings for a resource's id, caption, color, visibility and group, plus a
 * ColorSavingType; each setter goes through SetProperty with the property's own name.
 */
using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The fields of a resource's source object.
	/// </summary>
	public class ResourceMappings : MappingsBase {
		Mapping id, caption, color, visible, group;
		DXColorSavingType colorSavingType;
		public Mapping Id { get { return id; } set { SetProperty(ref id, value, "Id"); } }
		public Mapping Caption { get { return caption; } set { SetProperty(ref caption, value, "Caption"); } }
		public Mapping Color { get { return color; } set { SetProperty(ref color, value, "Color"); } }
		public Mapping Visible { get { return visible; } set { SetProperty(ref visible, value, "Visible"); } }
		public Mapping Group { get { return group; } set { SetProperty(ref group, value, "Group"); } }
		public DXColorSavingType ColorSavingType { get { return colorSavingType; } set { SetProperty(ref colorSavingType, value, "ColorSavingType"); } }
		/// <summary>
		/// Built anew on each read, always in this order; an unset mapping appears as a null entry.
		/// </summary>
		protected override IEnumerable<Mapping> Mappings { get { return new[] { Id, Caption, Color, Visible, Group }; } }
		/// <summary>
		/// Only Id must be set; the other four mappings may stay null.
		/// </summary>
		internal override bool CheckRequiredMappings() {
			return Id != null;
		}
	}
}
