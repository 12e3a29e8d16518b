/*
 * Shows enum values by localized names and reads those names back. LocalizedEnumMappingNames,
 * built for the enum type, pairs each name with an Original and a Localized form. ConvertTo turns
 * EnumConverter's text into localized names, and ConvertFrom turns localized text back into
 * original names before EnumConverter parses it. RegisterOn attaches this converter to a type at
 * run time through TypeDescriptor.AddAttributes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Permissions;

namespace Rendatro.Localization
{
    [HostProtection(SecurityAction.LinkDemand, SharedState = true)]
    public class LocalizedEnumConverter : EnumConverter
    {
        private LocalizedEnumMappingNames mappingNames;

        public static void RegisterOnSystemEnum()
        {
            RegisterOn(typeof(Enum));
        }

        public static void RegisterOn<enumType>()
            where enumType : IComparable, IFormattable, IConvertible
        {
            RegisterOn(typeof(enumType));
        }

        public static void RegisterOn(Type enumType)
        {
            if (enumType == null) throw new ArgumentNullException("enumType");
            // Accepts Enum itself or any enum type. The constraints of RegisterOn<enumType> also
            // admit types such as int, which this check rejects with ArgumentException.
            if (!enumType.IsSubclassOf(typeof(Enum)) && !enumType.IsAssignableFrom(typeof(Enum)))
            {
                throw new ArgumentException("Argument must by based on Enum", "enumType");
            }
            TypeDescriptor.AddAttributes(enumType, new[] { GetAttribute() });
        }

        public static TypeConverterAttribute GetAttribute()
        {
            return new TypeConverterAttribute(typeof(LocalizedEnumConverter).AssemblyQualifiedName);
        }

        public LocalizedEnumConverter(Type type) : base(type)
        {
            mappingNames = new LocalizedEnumMappingNames(type);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Conversion from Enum[] is left to EnumConverter; this method only reports it as
            // supported.
            if (sourceType == typeof(string) || sourceType == typeof(Enum[]))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) || destinationType == typeof(Enum[]))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value != null && value is string)
            {
                string input = (string)value;
                List<string> newValues = new List<string>();
                // Splits on commas so [Flags] combinations work, and maps each trimmed name
                // through mappingNames to its Original form. Names without a mapping are dropped;
                // if none map, the input goes to the base unchanged. For example, two localized
                // names "A, B" become their original names joined with ", ".
                foreach (var item in input.Split(new[] { ',' }))
                {
                    if (string.IsNullOrEmpty(item)) continue;
                    if (mappingNames.ContainsKey(item.Trim())) newValues.Add(mappingNames[item.Trim()].Original);
                }
                if (newValues.Count > 0) return base.ConvertFrom(context, culture, string.Join(", ", newValues.ToArray()));
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                // The base returns original names, comma-separated for [Flags] combinations. Each
                // is swapped for its Localized form, and a name without a mapping is left out of
                // the result.
                string input = (string)base.ConvertTo(context, culture, value, destinationType);
                List<string> newValues = new List<string>();
                foreach (var item in input.Split(new[] { ',' }))
                {
                    if (string.IsNullOrEmpty(item)) continue;
                    if (mappingNames.ContainsKey(item.Trim())) newValues.Add(mappingNames[item.Trim()].Localized);
                }
                return string.Join(", ", newValues.ToArray());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returns false for [Flags] enums, so a property grid accepts typed combinations that
            // aren't in the list.
            return !this.EnumType.IsDefined(typeof(FlagsAttribute), false);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return base.GetStandardValues(context);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return base.IsValid(context, value);
        }
    }
}
