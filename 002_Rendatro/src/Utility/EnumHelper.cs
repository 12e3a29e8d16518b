using System;
using System.Diagnostics;
using System.Reflection;
using System.Globalization;

namespace Rendatro.Utility
{
    public static class EnumHelper
    {
        /// <summary>
        /// Gets Enum values as array of strings.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string[] GetNames(this Enum value)
        {
            return Enum.GetNames(value.GetType());
        }

        /// <summary>
        /// Gets value indicating whether instance has System.FlagsAttribute
        /// declared.
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static bool HasFlags(object instance)
        {
            return MiscUtil.HasAttribute<FlagsAttribute>(instance);
        }

        /// <summary>
        /// Gets value indicating whether type has System.FlagsAttribute
        /// declared.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool HasFlags(Type type)
        {
            return MiscUtil.HasAttribute<FlagsAttribute>(type);
        }

        /// <summary>
        /// Gets value indicating whether type has System.FlagsAttribute
        /// declared.
        /// </summary>
        /// <returns></returns>
        public static bool HasFlags<T>()
        {
            return MiscUtil.HasAttribute<FlagsAttribute>(typeof(T));
        }


        [DebuggerHidden]
        public static UInt64 ToUInt64(Object value)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    // In an unchecked context, signed values widen to Int64 and are then
                    // reinterpreted as UInt64, so -1 becomes 0xFFFFFFFFFFFFFFFF.
                    return (UInt64)Convert.ToInt64(value, CultureInfo.InvariantCulture);

                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return Convert.ToUInt64(value, CultureInfo.InvariantCulture);

                default:
                    // Non-integral values, and null (TypeCode.Empty), end here.
                    throw new InvalidOperationException("Unknown Enum type");
            }
        }
        
        /// <summary>
        ///	Returns an indication whether a constant with a specified name
        ///	exists in a specified enumeration.	
        /// </summary>
        /// <remarks>
        /// The method handles flag enum types. </remarks>
        public static bool IsDefined<enumType>(enumType value) where enumType: struct, IComparable,
            IFormattable, IConvertible
        {
            // Without Flags the check is by name. An undefined value prints as its number, which
            // matches no member name, so it gives false.
            if (EnumHelper.HasFlags<enumType>() == false)
                return Enum.IsDefined(typeof(enumType), value.ToString());
            else
                return IsDefinedFlags(value);
        }

        /// <summary>
        /// Checks IsDefined for Flags
        /// </summary>
        private static bool IsDefinedFlags<enumType>(enumType value) 
            where enumType: struct, IComparable, IFormattable, IConvertible
        {
            var t = typeof(enumType);
            UInt64 flagsVal = 0;
            var val = ToUInt64(value);
            // The public static fields of an enum type are exactly its members.
            var fields = t.GetFields(BindingFlags.Static | BindingFlags.Public);
            Int32 index = 0, count = fields.Length;
            for (; index < count; index++)
            {
                flagsVal |= ToUInt64((fields[index].GetValue(null)));
            }

            // A value counts as defined when every set bit belongs to some member. For example,
            // members 1, 2 and 4 give 7, so value 5 passes, 8 fails, and 0 always passes.
            return (flagsVal & val) == val;
        }

    }
}
