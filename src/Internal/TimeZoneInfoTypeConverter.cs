/*
 * Converts between a time zone and its system id, so a zone can be written as text in XAML and
 * read back. Only strings are handled here; every other source or target type goes to the base
 * converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Xpf.Scheduling.Internal {
	/// <summary>
	/// Turns the id of a time zone (in XAML) into the zone, and a zone into its id.
	/// </summary>
	public class TimeZoneInfoTypeConverter : TypeConverter {
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			// An empty string gives no zone. Any other id is looked up among the system's zones,
			// and that lookup throws for an id the system doesn't know.
			string id = value as string;
			if(id != null)
				return string.IsNullOrEmpty(id) ? null : TimeZoneInfo.FindSystemTimeZoneById(id);
			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			TimeZoneInfo zone = value as TimeZoneInfo;
			// Any value that is not a zone, null included, becomes the empty string, which
			// converts back to null.
			if(destinationType == typeof(string))
				return zone == null ? string.Empty : zone.Id;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
