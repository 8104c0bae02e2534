/*
 * Converts values between data-source fields and scheduler item properties, and registers each
 * property as a two-way binding on an IDataBinder. Each public Bind method reads the item's
 * Mapping once and hands the binder two lambdas. The first reads the property and produces a field
 * value; the second takes a field value and writes the property. Both go through ConvertCore and
 * ConvertBackCore, which run the mapping's own converter before, after, or instead of a
 * type-specific default converter, as set by ConversionBehavior. Date, recurrence and reminder
 * conversions read the item's time zone engine, TimeZoneId and Type at the moment they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Utils.Serializing;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Xml;
using DevExpress.XtraScheduler.Utils;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.Mvvm.UI.Native;
using System.Globalization;
using DevExpress.Utils;

namespace DevExpress.Xpf.Scheduling.Internal {
	static class MappingsHelper {
		/// <summary>
		/// Data-row fields report a missing value as DBNull.Value, so DBNull and null are treated
		/// as the same empty value throughout.
		/// </summary>
		static bool IsNull(object value) {
			return value is DBNull || value == null;
		}
		/// <summary>
		/// A missing value gives false. Other values go through Convert.ToBoolean, so "True" and
		/// nonzero numbers become true, and an unrecognized string throws FormatException.
		/// </summary>
		static bool ToBoolean(object value) {
			return !IsNull(value) && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// DBNull becomes an empty string, and so does null, because Convert.ToString returns
		/// string.Empty for a null object.
		/// </summary>
		static string ToString(object value) {
			return value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		static object ToObject(object value) {
			return IsNull(value) ? null : value;
		}
		/// <summary>
		/// The value is widened to Int64 first, so long fields and numeric strings are accepted,
		/// and then narrowed to int. In an unchecked context, an ARGB value stored as the long
		/// 4294901760 (0xFFFF0000) becomes -65536.
		/// </summary>
		static int ToInt(object value) {
			return (int)Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// A missing value means Normal. Any other number is cast straight to the enum without
		/// checking that it names a defined member.
		/// </summary>
		static AppointmentType ToAppointmentType(object value) {
			return IsNull(value) ? AppointmentType.Normal : (AppointmentType)Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// A missing value gives default(Color), with all channels zero. With Default, the runtime
		/// type of the stored value picks the format: a Color instance, a color string, or
		/// otherwise an ARGB integer. OleColor is used only when requested explicitly.
		/// </summary>
		static System.Windows.Media.Color ColorConvert(object value, DXColorSavingType savingType) {
			if(IsNull(value)) return default(System.Windows.Media.Color);
			savingType = GetColorSavingType(savingType, value.GetType());
			switch(savingType) {
				case DXColorSavingType.ColorInstance: return (System.Windows.Media.Color)value;
				case DXColorSavingType.ColorString: return StringToColor(value as string);
				case DXColorSavingType.ArgbColor: return ColorExtensions.FromArgb(ToInt(value));
				case DXColorSavingType.OleColor: return ColorExtensions.FromOle(ToInt(value));
			}
			throw new ArgumentOutOfRangeException("savingType");
		}
		/// <summary>
		/// The format is chosen from the field's type, supplied by the binder, rather than from the
		/// value. For a string field, Color.ToString yields a "#AARRGGBB" string that StringToColor
		/// can parse back.
		/// </summary>
		static object ColorConvertBack(System.Windows.Media.Color value, DXColorSavingType savingType, Type targetType) {
			savingType = GetColorSavingType(savingType, targetType);
			switch(savingType) {
				case DXColorSavingType.ColorInstance: return value;
				case DXColorSavingType.ColorString: return value.ToString();
				case DXColorSavingType.ArgbColor: return ColorExtensions.ToArgb(value);
				case DXColorSavingType.OleColor: return ColorExtensions.ToOle(value);
			}
			throw new ArgumentOutOfRangeException("savingType");
		}
		/// <summary>
		/// An explicit saving type always wins. Under Default, any type other than Color or string,
		/// such as int or long, falls through to ArgbColor.
		/// </summary>
		static DXColorSavingType GetColorSavingType(DXColorSavingType savingType, Type propertyType) {
			if(savingType != DXColorSavingType.Default) return savingType;
			if(propertyType == typeof(System.Windows.Media.Color)) return DXColorSavingType.ColorInstance;
			if(propertyType == typeof(string)) return DXColorSavingType.ColorString;
			return DXColorSavingType.ArgbColor;
		}
		/// <summary>
		/// Because the Brush case uses "as", a non-brush value forced to the Brush format yields
		/// null. Image data is wrapped in a frozen ImageBrush, and every color format is turned
		/// into a brush through BrushesCache.
		/// </summary>
		static Brush BrushConvert(object value, BrushSavingType savingType) {
			if(IsNull(value)) return null;
			savingType = GetBrushSavingType(savingType, value.GetType());
			switch(savingType) {
				case BrushSavingType.Brush: return value as Brush;
				case BrushSavingType.ImageBytes: return GetBrushFromImageSource(WpfSchedulerImageHelper.CreateImageFromBytes((byte[])value));
				case BrushSavingType.ImageSource: return GetBrushFromImageSource((ImageSource)value);
				case BrushSavingType.ColorInstance: return BrushesCache.GetBrush((System.Windows.Media.Color)value);
				case BrushSavingType.ColorString: return BrushesCache.GetBrush(StringToColor(value.ToString()));
				case BrushSavingType.ArgbColor: return BrushesCache.GetBrush(ColorExtensions.FromArgb(ToInt(value)));
				case BrushSavingType.OleColor: return BrushesCache.GetBrush(ColorExtensions.FromOle(ToInt(value)));
			}
			throw new ArgumentOutOfRangeException("savingType");
		}
		/// <summary>
		/// A null or empty name gives ARGB 0 (transparent black). Otherwise WPF's ColorConverter
		/// accepts names such as "Red" and hex forms such as "#FF0000"; an unrecognized string
		/// throws FormatException.
		/// </summary>
		static System.Windows.Media.Color StringToColor(string colorName) {
			return string.IsNullOrEmpty(colorName) ? ColorExtensions.FromArgb(0) : (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorName);
		}
		/// <summary>
		/// The casts assume the brush matches the format: an ImageBrush for the image formats and a
		/// SolidColorBrush for the color formats. Any other brush kind throws InvalidCastException.
		/// </summary>
		static object BrushConvertBack(Brush value, BrushSavingType savingType, Type targetType) {
			savingType = GetBrushSavingType(savingType, targetType);
			switch(savingType) {
				case BrushSavingType.Brush: return value;
				case BrushSavingType.ImageBytes: return WpfSchedulerImageHelper.GetImageBytes(((ImageBrush)value).ImageSource);
				case BrushSavingType.ImageSource: return ((ImageBrush)value).ImageSource;
				case BrushSavingType.ColorInstance: return ((SolidColorBrush)value).Color;
				case BrushSavingType.ColorString: return ((SolidColorBrush)value).Color.ToString();
				case BrushSavingType.ArgbColor: return ColorExtensions.ToArgb(((SolidColorBrush)value).Color);
				case BrushSavingType.OleColor: return ColorExtensions.ToOle(((SolidColorBrush)value).Color);
			}
			throw new ArgumentOutOfRangeException("savingType");
		}
		/// <summary>
		/// Brush is tested first, so an ImageBrush field is stored as a brush rather than as an
		/// image. Byte arrays are treated as encoded image data, and any type not matched falls
		/// back to an ARGB integer.
		/// </summary>
		static BrushSavingType GetBrushSavingType(BrushSavingType savingType, Type propertyType) {
			if(savingType != BrushSavingType.Default) return savingType;
			if(propertyType == typeof(Brush) || propertyType.IsSubclassOf(typeof(Brush))) return BrushSavingType.Brush;
			if(propertyType == typeof(ImageSource) || propertyType.IsSubclassOf(typeof(ImageSource))) return BrushSavingType.ImageSource;
			if(propertyType == typeof(byte[])) return BrushSavingType.ImageBytes;
			if(propertyType == typeof(System.Windows.Media.Color)) return BrushSavingType.ColorInstance;
			if(propertyType == typeof(string)) return BrushSavingType.ColorString;
			return BrushSavingType.ArgbColor;
		}
		static ImageBrush GetBrushFromImageSource(ImageSource imageSource) {
			var result = new ImageBrush(imageSource);
			// Freezing makes the brush immutable, so WPF can share it across threads and skip
			// change tracking.
			result.Freeze();
			return result;
		}
		static DateTime DateTimeConvert(object value, DateTimeSavingMode mode, TimeZoneEngine timeZoneEngine, string timeZoneId) {
			// A missing date becomes DateTime.MinValue, not null.
			if(value == null || value is DBNull) return DateTime.MinValue;
			var val = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
			// When the engine uses the default appointment time zone, that zone overrides both the
			// saving mode and the item's own TimeZoneId.
			if(timeZoneEngine.UseDefaultAppointmentTimeZone)
				return timeZoneEngine.ToOperationTimeFromDefaultAppointmentTimeZone(val);
			// In Utc mode the value is read as UTC regardless of the item's zone. For example, a
			// stored 10:00 goes through ToOperationTime(10:00, UTC id). In other modes an empty
			// item zone leaves the value unchanged.
			timeZoneId = GetTimeZoneId(mode, timeZoneId);
			if(!string.IsNullOrEmpty(timeZoneId)) return timeZoneEngine.ToOperationTime(val, timeZoneId);
			return val;
		}
		/// <summary>
		/// Applies the same precedence as DateTimeConvert in the reverse direction, so a value read
		/// and written back lands in the same zone.
		/// </summary>
		static DateTime DateTimeConvertBack(DateTime value, DateTimeSavingMode mode, TimeZoneEngine timeZoneEngine, string timeZoneId) {
			if(timeZoneEngine.UseDefaultAppointmentTimeZone)
				return timeZoneEngine.FromOperationTimeToDefaultAppointmentTimeZone(value);
			timeZoneId = GetTimeZoneId(mode, timeZoneId);
			if(!string.IsNullOrEmpty(timeZoneId)) return timeZoneEngine.FromOperationTime(value, timeZoneId);
			return value;
		}
		/// <summary>
		/// In Appointment mode an item with no zone writes the local machine's zone id, so the
		/// stored field names the zone its dates were written in. Other modes write the value as it
		/// stands, including null.
		/// </summary>
		static object TimeZoneIdConvertBack(string value, DateTimeSavingMode mode) {
			if(mode == DateTimeSavingMode.Appointment && string.IsNullOrEmpty(value)) return TimeZoneInfo.Local.Id;
			return value;
		}
		static string GetTimeZoneId(DateTimeSavingMode mode, string timeZoneId) {
			return mode == DateTimeSavingMode.Utc ? TimeZoneInfo.Utc.Id : timeZoneId;
		}
		/// <summary>
		/// With no converter only the default converter runs. InPlaceOfMapping uses the converter
		/// alone. BetweenFieldAndMapping runs the converter on the raw field value and then the
		/// default. BetweenMappingAndProperty runs the default first and then the converter. The
		/// converter receives the item's SourceObject as its parameter, and any other behavior
		/// throws.
		/// </summary>
		static TValue ConvertCore<T, TValue>(T o, object value, Mapping m, Func<object, TValue> defaultConverter) where T : SourceObjectContainer {
			var container = o.SourceObject;  
			var targetType = typeof(TValue);
			if(m.ActualConverter == null) return defaultConverter(value);
			if(m.ConversionBehavior == MappingConversionBehavior.InPlaceOfMapping) return (TValue)m.ActualConverter.Convert(value, targetType, container, CultureInfo.InvariantCulture);
			if(m.ConversionBehavior == MappingConversionBehavior.BetweenFieldAndMapping) return defaultConverter(m.ActualConverter.Convert(value, targetType, container, CultureInfo.InvariantCulture));
			if(m.ConversionBehavior == MappingConversionBehavior.BetweenMappingAndProperty) return (TValue)m.ActualConverter.Convert(defaultConverter(value), targetType, container, CultureInfo.InvariantCulture);
			throw new ArgumentOutOfRangeException("m");
		}
		/// <summary>
		/// Mirrors ConvertCore with the order reversed: BetweenFieldAndMapping runs the default and
		/// then the converter, and BetweenMappingAndProperty runs the converter and then the
		/// default. Here the converter parameter is the container item itself, not its
		/// SourceObject, and the target type is always object.
		/// </summary>
		static object ConvertBackCore<T, TValue>(T o, TValue value, Mapping m, Func<TValue, object> defaultConverter) where T : SourceObjectContainer {
			var container = o;
			var targetType = typeof(object);
			if(m.ActualConverter == null) return defaultConverter(value);
			if(m.ConversionBehavior == MappingConversionBehavior.InPlaceOfMapping) return m.ActualConverter.ConvertBack(value, targetType, container, CultureInfo.InvariantCulture);
			if(m.ConversionBehavior == MappingConversionBehavior.BetweenFieldAndMapping) return m.ActualConverter.ConvertBack(defaultConverter(value), targetType, container, CultureInfo.InvariantCulture);
			if(m.ConversionBehavior == MappingConversionBehavior.BetweenMappingAndProperty) return defaultConverter((TValue)m.ActualConverter.ConvertBack(value, targetType, container, CultureInfo.InvariantCulture));
			throw new ArgumentOutOfRangeException("m");
		}
		/// <summary>
		/// The mapping is taken from o when the binding is created and captured by both lambdas, so
		/// later changes to the item's mappings do not affect this binding. Writes pass the
		/// property through unchanged, and reads turn DBNull into null.
		/// </summary>
		public static void BindObject<T>(T o, IDataBinder<T> binder, string prop, Func<T, Mapping> getM, Func<T, object> getProp, Action<T, object> setProp) where T : SourceObjectContainer {
			var m = getM(o);
			binder.BindTwoWay(prop, m.FieldName, (x, t) =>
				ConvertBackCore(x, getProp(x), m, vv => vv),
				(x, v) => setProp(x, ConvertCore(x, v, m, ToObject)));
		}
		public static void BindBoolean<T>(T o, IDataBinder<T> binder, string prop, Func<T, Mapping> getM, Func<T, bool> getProp, Action<T, bool> setProp) where T : SourceObjectContainer {
			var m = getM(o);
			binder.BindTwoWay(prop, m.FieldName, (x, t) =>
				ConvertBackCore(x, getProp(x), m, vv => vv),
				(x, v) => setProp(x, ConvertCore(x, v, m, ToBoolean)));
		}
		/// <summary>
		/// On reads, DBNull and null both become an empty string through ToString.
		/// </summary>
		public static void BindString<T>(T o, IDataBinder<T> binder, string prop, Func<T, Mapping> getM, Func<T, string> getProp, Action<T, string> setProp) where T : SourceObjectContainer {
			var m = getM(o);
			binder.BindTwoWay(prop, m.FieldName, (x, t) =>
				ConvertBackCore(x, getProp(x), m, vv => vv),
				(x, v) => setProp(x, ConvertCore(x, v, m, ToString)));
		}
		/// <summary>
		/// The write direction passes the field type t, so under Default the saved color format
		/// follows the field's type. The read direction follows the stored value's type.
		/// </summary>
		public static void BindColor<T>(T o, IDataBinder<T> binder, string prop, DXColorSavingType savingType, Func<T, Mapping> getM, Func<T, System.Windows.Media.Color> getProp, Action<T, System.Windows.Media.Color> setProp) where T : SourceObjectContainer {
			var m = getM(o);
			binder.BindTwoWay(prop, m.FieldName, (x, t) =>
				ConvertBackCore(x, getProp(x), m, vv => ColorConvertBack(vv, savingType, t)),
				(x, v) => setProp(x, ConvertCore(x, v, m, vv => ColorConvert(vv, savingType))));
		}
		public static void BindBrush<T>(T o, IDataBinder<T> binder, string prop, BrushSavingType savingType, Func<T, Mapping> getM, Func<T, Brush> getProp, Action<T, Brush> setProp) where T : SourceObjectContainer {
			var m = getM(o);
			binder.BindTwoWay(prop, m.FieldName, (x, t) =>
				ConvertBackCore(x, getProp(x), m, vv => BrushConvertBack(vv, savingType, t)),
				(x, v) => setProp(x, ConvertCore(x, v, m, vv => BrushConvert(vv, savingType))));
		}
		/// <summary>
		/// Reads the TimeZoneId mapping directly from the appointment. Reads go through ToString,
		/// so a missing zone becomes an empty string, and the date conversions then treat it as no
		/// zone.
		/// </summary>
		public static void BindTimeZoneId(AppointmentItem o, IDataBinder<AppointmentItem> binder, DateTimeSavingMode dateTimeSavingMode) {
			var m = o.Mappings.TimeZoneId;
			binder.BindTwoWay("TimeZoneId", m.FieldName,
				(x, t) => ConvertBackCore(x, x.TimeZoneId, m, vv => TimeZoneIdConvertBack(vv, dateTimeSavingMode)),
				(x, v) => x.TimeZoneId = ConvertCore(x, v, m, ToString));
		}
		/// <summary>
		/// Both directions use x.TimeZoneId at conversion time, so a date's meaning depends on the
		/// zone the item holds when the field is read or written.
		/// </summary>
		public static void BindDateTime(AppointmentItem o, IDataBinder<AppointmentItem> binder, string prop, Func<AppointmentItem, Mapping> getM, Func<AppointmentItem, DateTime> getProp, Action<AppointmentItem, DateTime> setProp, DateTimeSavingMode dateTimeSavingMode) {
			var m = getM(o);
			binder.BindTwoWay(prop, m.FieldName,
				(x, t) => ConvertBackCore(x, getProp(x), m, vv => DateTimeConvertBack(vv, dateTimeSavingMode, x.timeZoneEngine, x.TimeZoneId)),
				(x, v) => setProp(x, ConvertCore(x, v, m, vv => DateTimeConvert(vv, dateTimeSavingMode, x.timeZoneEngine, x.TimeZoneId))));
		}
		/// <summary>
		/// Reads of a missing Type field yield Normal through ToAppointmentType.
		/// </summary>
		public static void BindAppointmentType(AppointmentItem o, IDataBinder<AppointmentItem> binder) {
			var m = o.Mappings.Type;
			binder.BindTwoWay("Type", m.FieldName,
				(x, t) => ConvertBackCore(x, x.Type, m, vv => vv),
				(x, v) => x.Type = ConvertCore(x, v, m, ToAppointmentType),
				false);
		}
		/// <summary>
		/// When a converter replaces the mapping, it works on structured objects instead of XML.
		/// Patterns use IRecurrenceInfo, other non-normal items use PatternReference, and Normal
		/// items use null. The target type comes from the item's current Type, so Type must already
		/// be set when this field is read.
		/// </summary>
		public static void BindRecurrenceInfo(AppointmentItem o, IDataBinder<AppointmentItem> binder, DateTimeSavingMode dateTimeSavingMode) {
			var m = o.Mappings.RecurrenceInfo;
			if(m.ConversionBehavior == MappingConversionBehavior.InPlaceOfMapping && m.ActualConverter != null) {
				binder.BindTwoWay("RecurrenceInfo", m.FieldName,
					(x, t) => {
						object info = GetRecurrenceInfo(x);
						return m.ActualConverter.ConvertBack(info, typeof(object), x, CultureInfo.InvariantCulture);
					},
					(x, v) => {
						object info = m.ActualConverter.Convert(v, GetRecurrenceInfoType(x), x.SourceObject, CultureInfo.InvariantCulture);
						x.SetRecurrenceInfoCore(info);
					});
				return;
			}
			// On writes, the XML is built from the item's own recurrence fields, not from the
			// value handed to the default converter.
			binder.BindTwoWay("RecurrenceInfo", m.FieldName, 
				(x, t) => ConvertBackCore(x, x.RecurrenceInfo, m, vv => RecurrenceInfoToXml(x, dateTimeSavingMode)),
				(x, v) => x.SetRecurrenceInfoCore(ConvertCore(x, v, m, vv => RecurrenceInfoFromXml(x, vv, dateTimeSavingMode))));
		}
		/// <summary>
		/// Pattern items parse a full recurrence rule in the item's zone. Any other type, Normal
		/// included, parses the field as a reference to a pattern.
		/// </summary>
		static object RecurrenceInfoFromXml(AppointmentItem o, object xmlData, DateTimeSavingMode dateTimeSavingMode) {
			string data = ToString(xmlData);
			if(o.Type == AppointmentType.Pattern) return RecurrenceInfoXmlPersistenceHelper.ObjectFromXml(data, o.timeZoneEngine, o.TimeZoneId, dateTimeSavingMode);
			return PatternReferenceXmlPersistenceHelper.ObjectFromXml(data);
		}
		/// <summary>
		/// Normal items store null. Patterns store their rule as XML. Other items store the
		/// pattern's RecurrenceInfoId and their RecurrenceIndex.
		/// </summary>
		static string RecurrenceInfoToXml(AppointmentItem o, DateTimeSavingMode dateTimeSavingMode) {
			if(o.Type == AppointmentType.Normal) return null;
			if(o.Type == AppointmentType.Pattern) return new RecurrenceInfoXmlPersistenceHelper(o.RecurrenceInfo, o.timeZoneEngine, o.TimeZoneId, dateTimeSavingMode).ToXml();
			return new PatternReferenceXmlPersistenceHelper(new PatternReference(o.RecurrenceInfoId, o.RecurrenceIndex)).ToXml();
		}
		static object GetRecurrenceInfo(AppointmentItem o) {
			if(o.Type == AppointmentType.Normal) return null;
			if(o.Type == AppointmentType.Pattern) return o.RecurrenceInfo;
			return new PatternReference(o.RecurrenceInfoId, o.RecurrenceIndex);
		}
		static Type GetRecurrenceInfoType(AppointmentItem o) {
			if(o.Type == AppointmentType.Normal) return null;
			if(o.Type == AppointmentType.Pattern) return typeof(IRecurrenceInfo);
			return typeof(PatternReference);
		}
		/// <summary>
		/// An item that holds only the empty resource writes null instead of the placeholder id.
		/// </summary>
		public static void BindAppointmentResourceId(AppointmentItem o, IDataBinder<AppointmentItem> binder) {
			BindObject(o, binder, "ResourceId",
				x => x.Mappings.ResourceId,
				x => !x.HasEmptyResource() ? x.ResourceId : null,
				(x, v) => x.ResourceId = v
			);
		}
		/// <summary>
		/// Shares the ResourceId mapping's field, which may hold either a list of ids or an XML
		/// string.
		/// </summary>
		public static void BindAppointmentResourceIds(AppointmentItem o, IDataBinder<AppointmentItem> binder) {
			var m = o.Mappings.ResourceId;
			binder.BindTwoWay("ResourceIds", m.FieldName,
				(x, t) => ConvertBackCore(x, x.ResourceIds, m, v => AppointmentResourceIdsConvertBackCore(v, t)),
				(x, v) => x.SetResourceIds(ConvertCore(x, v, m, (Func<object, IList<object>>)AppointmentResourceIdsConvertCore))
			);
		}
		/// <summary>
		/// Strings are excluded from the list path because a string is itself IEnumerable of chars.
		/// Other enumerables become a List&lt;object&gt;, while strings are parsed as XML with the
		/// empty resource id removed.
		/// </summary>
		static IList<object> AppointmentResourceIdsConvertCore(object value) {
			if(value == null) return null;
			if(!(value is string) && CanConvertListToList(value, typeof(IEnumerable)))
				return (IList<object>)ConvertListToList((System.Collections.IEnumerable)value, typeof(IEnumerable));
			var result = new ResourceIdCollection();
			AppointmentResourceIdCollectionXmlPersistenceHelper.ObjectFromXml(result, ToString(value));
			result.Remove(EmptyResourceId.Id); 
			return result;
		}
		static object AppointmentResourceIdsConvertBackCore(IList<object> value, Type targetType) {
			// Null, or a list holding only the empty resource id, is stored as null. A non-string
			// enumerable field gets a list of its own type, and anything else gets XML.
			if(value == null || (value.Count == 1 && ResourceBase.IsEmptyResourceId(value[0]))) return null;
			if(targetType != typeof(string) && CanConvertListToList(value, targetType))
				return ConvertListToList((System.Collections.IEnumerable)value, targetType);
			var collection = new ResourceIdCollection();
			collection.AddRange((ICollection)value);
			var helper = new AppointmentResourceIdCollectionXmlPersistenceHelper(collection);
			return helper.ToXml();
		}
		public static void BindAppointmentReminders(AppointmentItem o, IDataBinder<AppointmentItem> binder) {
			var m = o.Mappings.Reminder;
			binder.BindTwoWay("Reminders", m.FieldName,
				(x, t) => ConvertBackCore(x, x.Reminders, m, vv => AppointmentRemindersConvertBackCore(x, vv)),
				(x, v) => x.SetReminders(ConvertCore(x, v, m, vv => AppointmentRemindersConvertCore(x, vv)))
			);
		}
		/// <summary>
		/// The XML is read in the item's current time zone.
		/// </summary>
		static IList<ReminderItem> AppointmentRemindersConvertCore(AppointmentItem o, object value) {
			return ReminderXmlHelper.LoadFromXml(ToString(value), o.timeZoneEngine, o.TimeZoneId);
		}
		static object AppointmentRemindersConvertBackCore(AppointmentItem o, IEnumerable<ReminderItem> value) {
			// An empty or null reminder set is stored as null rather than as empty XML.
			if(value == null || value.Count() == 0) return null;
			return ReminderXmlHelper.ToXml(value, o.timeZoneEngine, o.TimeZoneId);
		}

		/// <summary>
		/// Entries without a name or mapping are skipped. In C# 5 and later each foreach iteration
		/// has its own m, so each binding keeps its own mapping. Converters receive x.owner as the
		/// container.
		/// </summary>
		public static void BindCustomFields<T>(T o, IDataBinder<ExpandoDictionaryObject> binder, MappingsBase mappings) where T : SourceObjectContainer {
			foreach(CustomFieldMapping m in mappings.CustomFieldMappings) {
				if(string.IsNullOrEmpty(m.Name) || m.Mapping == null) continue;
				binder.BindTwoWay(m.Name, m.Mapping.FieldName,
					(x, t) => ConvertBackCore(x.owner, x[m.Name], m.Mapping, vv => vv),
					(x, v) => x[m.Name] = ConvertCore(x.owner, v, m.Mapping, ToObject)
				);
			}
		}
		/// <summary>
		/// Only checks that both types are enumerable. value.GetType() needs an instance, so the
		/// callers in this class rule out null first.
		/// </summary>
		public static bool CanConvertListToList(object value, Type targetType) {
			if(!typeof(IEnumerable).IsAssignableFrom(value.GetType())) return false;
			if(!typeof(IEnumerable).IsAssignableFrom(targetType)) return false;
			return true;
		}
		public static object ConvertListToList(IEnumerable value, Type targetType) {
			IList result = null;
			// For a concrete target type, the created instance must implement non-generic IList;
			// otherwise the method returns null instead of copying.
			if(!targetType.IsInterface) {
				result = ReflectionUtils.CreateInstance(targetType) as IList;
				if(result == null) return null;
				foreach(var item in value)
					result.Add(item);
			} else {
				// Non-generic collection interfaces are satisfied by a List<object> copy.
				if(targetType == typeof(IEnumerable) || targetType == typeof(IList) || targetType == typeof(ICollection))
					return value.OfType<object>().ToList();
				// For other interfaces, the element type comes from GetSourceObjectType. If it
				// yields int, for example, a List<int> is filled, and an item of another type
				// makes IList.Add throw ArgumentException.
				Type itemType = BoundCollectionBase<object>.GetSourceObjectType(targetType, false);
				if(itemType == null) return value.OfType<object>().ToList(); 
				Type listType = typeof(List<>).MakeGenericType(new Type[] { itemType });
				result = ReflectionUtils.CreateInstance(listType) as IList;
				if(result == null) return null;
				foreach(var item in value)
					result.Add(item);
			}
			return result;
		}
	}
}
