using System.Collections.ObjectModel;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// The brushes that draw a resource's items.
	/// </summary>
	public class ResourceBrushSchema {
	}
	public class ResourceBrushSchemaCollection : Collection<ResourceBrushSchema> {
	}
}
