/*
 * Names the fields of a status's source object that hold its id, caption and brush, and says
 * through BrushSavingType how the brush is stored; only the id must be mapped.
 */
using System.Collections.Generic;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The fields of a status's source object.
	/// </summary>
	public class AppointmentStatusMappings : MappingsBase {
		Mapping id, caption, brush;
		BrushSavingType brushSavingType;
		public Mapping Id { get { return id; } set { SetProperty(ref id, value, "Id"); } }
		public Mapping Caption { get { return caption; } set { SetProperty(ref caption, value, "Caption"); } }
		public Mapping Brush { get { return brush; } set { SetProperty(ref brush, value, "Brush"); } }
		public BrushSavingType BrushSavingType { get { return brushSavingType; } set { SetProperty(ref brushSavingType, value, "BrushSavingType"); } }
		/// <summary>
		/// BrushSavingType is a setting rather than a field, so the array holds only the three
		/// mappings, with unset ones as null.
		/// </summary>
		protected override IEnumerable<Mapping> Mappings { get { return new[] { Id, Caption, Brush }; } }
		internal override bool CheckRequiredMappings() {
			return Id != null;
		}
	}
}
