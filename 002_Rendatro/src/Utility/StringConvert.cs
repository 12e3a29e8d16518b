using System;
using System.ComponentModel;
using System.Globalization;

namespace Rendatro.Utility
{
    /// <summary>
    /// Converts text to and from other data types with the invariant culture. Supported: Byte[]
    /// (Base64), all primitive types, enumerations (by name or by number) and any type whose
    /// TypeConverter reads invariant text.
    /// </summary>
    public static class StringConvert
    {
        /// <summary>
        /// Converts a string to TResult; throws ArgumentNullException for null and FormatException
        /// (or the converter's own exception) for text that does not fit.
        /// </summary>
        public static TResult ConvertTo<TResult>(string stringValue)
        {
            return (TResult)ConvertTo(stringValue, typeof(TResult));
        }

        /// <summary>
        /// Like ConvertTo, but reports a failure through the return value; result is then default.
        /// </summary>
        public static bool TryConvertTo<TResult>(string stringValue, out TResult result)
        {
            try
            {
                result = ConvertTo<TResult>(stringValue);
                return true;
            }
            catch (Exception)
            {
                result = default(TResult);
                return false;
            }
        }

        private static object ConvertTo(string stringValue, Type type)
        {
            if (stringValue == null) throw new ArgumentNullException("stringValue");
            if (type == typeof(string)) return stringValue;
            if (type == typeof(byte[])) return Convert.FromBase64String(stringValue);

            // Enumerations go through EnumConverter, which takes a name (any case) or a number.
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(stringValue.Trim());
        }

        /// <summary>
        /// Formats a value with the invariant culture: null gives an empty string, Byte[] gives
        /// Base64, an enumeration its name when enumNamed is true and its number otherwise.
        /// </summary>
        public static string ToStringInvariant(object value, bool enumNamed)
        {
            if (value == null) return string.Empty;
            if (value is byte[]) return Convert.ToBase64String((byte[])value);
            if (value is Enum)
                return enumNamed ? value.ToString() : Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture).ToString();
            // "R" keeps every digit, so the text converts back to the same value.
            if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is float) return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}
