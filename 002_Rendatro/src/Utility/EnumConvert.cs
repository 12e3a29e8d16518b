using System;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;


namespace Rendatro.Utility
{
    /// <summary>
    /// Provides methods for fast conversion any Enum based value from/to invariant numeric values and string enum names.
    /// </summary>
    /// <typeparam name="T">Enum type.</typeparam>
    public class EnumConvert<T> where T : struct, 
            IComparable, 
            IFormattable, 
            IConvertible
    {
        /// <summary>
        /// Gets the enumeration value re-created from its underlying numeric value.
        /// </summary>
        /// <param name="enumValue">Enum value.</param>
        /// <returns>Enum value.</returns>
        public static object GetUnderlyingValue(T enumValue)
        {
            // The value becomes its underlying number, and the number's text is parsed back by
            // EnumConverter, so the result is a boxed T. For example, a member with value 2 goes 2
            // → "2" → T.
            Type underlyingType = Enum.GetUnderlyingType(typeof(T)); // get base type of enum
            object result = Convert.ChangeType(enumValue, underlyingType); // get the enum base type value
            
            TypeConverter cn = TypeDescriptor.GetConverter(typeof(T));
            string value = cn.ConvertToInvariantString(enumValue);

            value = result.ToString();
            var cnEnum = new EnumConverter(typeof(T));

            result = cnEnum.ConvertFromInvariantString(value);
            return result;
        }

        /// <summary>
        /// Gets underlying numeric type of Enum as System.Type.
        /// </summary>
        /// <returns></returns>
        public static Type GetUnderlyingType()
        {
            return Enum.GetUnderlyingType(typeof(T));
        }

        /// <summary>
        /// Converts enum value to his base numeric value.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        /// <exception cref="System.InvalidCastException"></exception>
        public static object ToNumericValue(T enumValue)
        {
            EnsureEnumTypeException();

            // Enums implement IConvertible, so ChangeType yields the boxed underlying number, e.g.
            // a byte for a byte-based enum.
            return Convert.ChangeType(enumValue, GetUnderlyingType());
        }

        /// <summary>
        /// Converts enum value to his base numeric value.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public static TResult ToNumericValue<TResult>(T enumValue) where TResult : struct, IConvertible
        {
            EnsureEnumTypeException();

            // The cast unboxes, so TResult must be exactly the underlying type.
            // ToNumericValue<long> on an int-based enum throws InvalidCastException.
            return (TResult)Convert.ChangeType(enumValue, GetUnderlyingType());
        }

        /// <summary>
        /// Converts Enum specified value to string that represents his numeric value.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        /// <exception cref="System.InvalidCastException"></exception>
        public static string ToNumericString(T enumValue)
        {
            EnsureEnumTypeException();

            return Convert.ChangeType(enumValue, GetUnderlyingType()).ToString();
        }

        /// <summary>
        /// Converts Enum value to String value that represents its symbol name.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        /// <exception cref="System.InvalidCastException"></exception>
        public static string ToValueNames(T enumValue)
        {
            EnsureEnumTypeException();   
            // Flags combinations print as comma-separated names, and a value with no member prints
            // as its number.
            return enumValue.ToString();
        }

        /// <summary>
        /// Converts specified object to Enum value.
        /// </summary>
        /// <param name="expression">Valid expression.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.InvalidCastException"></exception>
        public static T ToEnum(object expression)
        {
            EnsureEnumTypeException();

            if (expression == null)
                throw new ArgumentNullException("expression","Parameter can't be null.");

            var cn = new EnumConverter(typeof(T));

            // Any object is reduced to its ToString text first, so an enum value, an integer or a
            // member name all go through the same converter parse.
            return (T)cn.ConvertFromInvariantString(expression.ToString());
        }

        /// <summary>
        /// Try to convert specified object to Enum value; if there an exception is throwh
        /// this method return specified defult value.
        /// </summary>
        /// <returns></returns>
        public static T TryGetEnum(object expression, T Default)
        {
            try
            {
                return EnumConvert<T>.ToEnum(expression);
            }
            catch
            {
                // Every failure, including a null expression or a non-enum T, yields Default.
                return Default;
            }
        }

        /// <summary>
        /// Try to convert specified object to Enum value; if convertion success
        /// result value is Enum value otherwise return false (convertion failure).
        /// </summary>
        public static bool TryGetEnum(object expression, ref T result)
        {
            try
            {
                result = EnumConvert<T>.ToEnum(expression);
                return true;
            }
            catch
            {
                // On failure, result keeps the value the caller passed in.
                return false;
            }
        }

        /// <summary>
        /// Validate Enum.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        private static void EnsureEnumTypeException()
        {
            bool isEnum = false;
            try
            {
                isEnum = typeof(T).IsEnum == true;
            }
            catch
            {
                throw new InvalidCastException("Generic argument T must be Enum type.");
            }

            // The generic constraints also admit types such as int, so this runtime check is what
            // rejects a non-enum T.
            if (!isEnum)
                throw new InvalidCastException("Generic argument T must be Enum type.");
        }

        /// <summary>
        /// Gets value type size of enum (1-byte, 2-bytes, 4-bytes, or 8-bytes).
        /// </summary>
        /// <param name="enumValue">Enum value</param>
        /// <returns>Size in bytes.</returns>
        [DebuggerHidden]
        internal static int GetEnumSize(object enumValue)
        {
            // Convert.GetTypeCode reports an enum's underlying type, so the size follows that
            // type. Null and non-integral values give 0.
            switch (Convert.GetTypeCode(enumValue))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return 1;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return 2;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    return 4;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return 8;
            }
            return 0;
        }

        /// <summary>
        /// Gets value indicating if enum value is unsigned.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        [DebuggerHidden]
        internal static bool IsEnumUnsigned(object enumValue)
        {
            switch (Convert.GetTypeCode(enumValue))
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    return false;

                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
            }
            // Reached for null and non-integral values.
            throw new ArgumentException("Object is't enum type.", "enumValue");
        }
    }
}
