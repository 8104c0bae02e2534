/*
 * Describes how a data field maps to a scheduler property through a field name, an optional value
 * converter and a conversion behavior, each raising change notifications through SetProperty. A
 * Mapping can come from a plain string via the implicit operator or the type converter. In XAML,
 * MappingExtension builds a new instance from its own settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Scheduling.Common;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduling
{
    [TypeConverter(typeof(MappingConverter))]
    public class Mapping : FreezableBase
    {
        public static implicit operator Mapping(string fieldName)
        {
            // A null or empty field name yields no mapping at all instead of an empty one.
            if (string.IsNullOrEmpty(fieldName))
                return null;
            return new Mapping(fieldName);
        }
        public Mapping()
        {
            this.conversionBehavior = MappingConversionBehavior.Default;
        }
        public Mapping(string fieldName)
        {
            this.fieldName = fieldName;
            this.conversionBehavior = MappingConversionBehavior.Default;
        }

        /// <summary>
        /// Property names are computed once from expressions and reused in each setter's change
        /// notification.
        /// </summary>
        static readonly string FieldNameName = BindableBase.GetPropertyName(() => default(Mapping).FieldName);
        static readonly string ConverterName = BindableBase.GetPropertyName(() => default(Mapping).Converter);
        static readonly string ConversionBehaviorName = BindableBase.GetPropertyName(() => default(Mapping).ConversionBehavior);

        string fieldName;
        IValueConverter converter;
        MappingConversionBehavior conversionBehavior;

        public string FieldName { get { return fieldName; } set { SetProperty(ref fieldName, value, FieldNameName); } }
        public IValueConverter Converter { get { return converter; } set { SetProperty(ref converter, value, ConverterName); } }
        public MappingConversionBehavior ConversionBehavior { get { return conversionBehavior; } set { SetProperty(ref conversionBehavior, value, ConversionBehaviorName); } }

        /// <summary>
        /// Converter slot outside the public properties; setting it raises no change notification.
        /// </summary>
        internal IValueConverter ActualConverter { get; set; }

        protected override void FreezeCore()
        {
        }
    }
    public class MappingExtension : MarkupExtension
    {
        public MappingExtension() { }

        public MappingExtension(string fieldName)
        {
            this.FieldName = fieldName;
        }

        public string FieldName { get; set; }
        public IValueConverter Converter { get; set; }
        public MappingConversionBehavior ConversionBehavior { get; set; }
        /// <summary>
        /// Each call returns a fresh Mapping, so separate markup usages never share an instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Mapping()
            {
                FieldName = FieldName,
                Converter = Converter,
                ConversionBehavior = ConversionBehavior
            };
        }
    }
}
