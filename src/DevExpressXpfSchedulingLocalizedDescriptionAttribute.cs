using System;
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Describes a property by the key of its localized description.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DevExpressXpfSchedulingLocalizedDescriptionAttribute : DescriptionAttribute {
		public DevExpressXpfSchedulingLocalizedDescriptionAttribute(string key) : base(key) {
		}
	}
}
