using System;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Xpf.Scheduling {
	/// <summary>
	/// Turns a field name written as text (in XAML) into a mapping.
	/// </summary>
	public class MappingConverter : TypeConverter {
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			string fieldName = value as string;
			if(fieldName != null)
				return (Mapping)fieldName;
			return base.ConvertFrom(context, culture, value);
		}
	}
}
