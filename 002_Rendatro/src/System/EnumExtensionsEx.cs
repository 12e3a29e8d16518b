using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Reflection;
using Rendatro.Utility;
using Rendatro.Localization;

namespace System
{
    /// <summary>
    /// The Enum extension methods class.
    /// </summary>
    public static class EnumExtensionsEx
    {        
        /// <summary>
        /// Gets a value that indicates if the current enumeration type is flagable.
        /// </summary>
        /// <param name="value">The enum instance.</param>
        /// <returns>True if the enum instance accept bit AND operation.</returns>
        public static bool IsFlagable(this Enum value)
        {
            // inherit is false, so only the attribute on the enum type itself counts.
            return value.GetType().IsDefined(typeof(FlagsAttribute), false);
        }

        /// <summary>
        /// Converts the enum value to UInt64 type.
        /// </summary>
        /// <param name="value">The Enum instance to be converted.</param>
        /// <returns>A ulong value type.</returns>
        public static ulong ToUInt64(this Enum value)
        {
            return EnumHelper.ToUInt64(value);
        }

        ///<summary>
        ///Gets the underlying type of the given System.Enum instance.
        ///</summary>
        /// <param name="value">The Enum instance to be converted.</param>
        ///<returns>The underlying type of the enum</returns>
        public static Type UnderlyingType(this Enum value)
        {
            // An enum's only instance field holds its value, and that field's type is the
            // underlying type; static member fields are excluded by BindingFlags.Instance.
            return value.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)[0].FieldType;
        }

        #region HasFlag
        /// <summary>
        /// Determines whether one or more bit fields are set in the current instance.
        /// </summary>
        /// <param name="thisVal">
        /// An enumeration value.
        /// </param>
        /// <param name="flag">
        /// An enumeration flag.
        /// If the underlying type of thisVal is an integer, this parameter also accepts an instance of the following incompatible types: char, byte, sbyte, short, unshort, uint, int, long, ulong and Enum.        
        /// </param>
        /// <returns>True if the bit field or bit fields that are set in flag are also set in the current instance; otherwise, false.</returns>
        [Pure]
        public static bool HasFlag(this Enum thisVal, object flag)
        {
            if (flag == null) throw new ArgumentNullException("flag");

            // Every bit in flag must be set. With thisVal 0b0110, flag 0b0100 gives true and
            // 0b1100 gives false. A zero flag is always true.
            ulong uFlag = flag.GetType().IsEnum ? (flag as Enum).ToUInt64() : EnumHelper.ToUInt64(flag);
            return (thisVal.ToUInt64() & uFlag) == uFlag;
        }
        #endregion

        #region IsDefined
        /// <summary>
        /// Returns a indication if this enumeration instance value is defined bases upon it defition.
        /// Works as specified below:
        /// - If the enumeration type is not flagable, then it simply returns if the value is defined on enum member list
        /// - If the enumeration type is flagable, it sums all defined (flags) values and make a AND operation between the sum result and the specified enum instance, after, it verifies if the and operation returned an equal value to the instance.
        /// </summary>
        /// <param name="value">The enumeration instance to verify on the definition of the enum.</param>
        /// <returns>True if the value is defined.</returns>
        [Pure]
        public static bool IsDefined(this Enum value)
        {
            // Flags enums are tested bit by bit against the union of members; other enums need an
            // exact member value.
            if (!value.IsFlagable()) return value.IsDefinedWithoutFlags();
            return value.IsDefinedWithFlags();
        }

        /// <summary>
        /// Gets a indication if the specified value is defined as is, it make no flag operation as AND.
        /// </summary>
        /// <param name="value">The value for which to verify.</param>
        /// <returns>True if the value is defined, false otherwise.</returns>
        public static bool IsDefinedWithoutFlags(this Enum value)
        {
            ulong[] values = value.GetValuesAsUInt64();
            ulong underlyValue = value.ToUInt64();
            ulong defined;
            for (int i = 0; i < values.Length; i++)
            {
                defined = values[i];
                // A linear comparison against each member's value; aliases with equal values match
                // the same way.
                if (underlyValue == defined) return true;
            }
            return false;
        }

        /// <summary>
        /// Gets a indication if the specified value is defined as is or it position quited on sum of all values.
        /// </summary>
        /// <param name="value">The value for which to verify.</param>
        /// <returns>True if the value is defined, false otherwise.</returns>
        public static bool IsDefinedWithFlags(this Enum value)
        {
            ulong underlyValue = value.ToUInt64();
            // With members Read = 1 and Write = 2 the union is 3, so 3 is defined and 4 is not. 0
            // always passes this test.
            return (value.SumOr() & underlyValue) == underlyValue;
        }
        #endregion

        /// <summary>
        /// Performs the binary OR operation to the sum of all enum values.
        /// </summary>
        /// <param name="value">The enum instance to check.</param> 
        /// <returns>ulong. </returns> 
        public static ulong SumOr(this Enum value)
        {
            ulong[] values = value.GetValuesAsUInt64();
            ulong sumOr = 0;
            ulong @enum;
            // The OR sits in the iterator clause, so each value is folded in after the body
            // assigns it. An enum with no members yields 0.
            for (int i = 0; i < values.Length; sumOr |= @enum, i++)
                @enum = values[i];

            return sumOr;
        }

        /// <summary>
        /// Gets the defined values of the enumeration in its underlying type.
        /// </summary>
        /// <param name="value">The enum which to retrieve the underlying value defined.</param>
        /// <returns>An array of the defined values in the underlying enumeration type.</returns>
        public static Array GetValuesUnderlying(this Enum value)
        {
            // An enum's static fields are exactly its members. GetFields does not guarantee
            // declaration order.
            FieldInfo[] fields = value.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
            Type underlyingType = value.UnderlyingType();
            Array values = Array.CreateInstance(underlyingType, fields.Length);
            for (int i = 0; i < fields.Length; i++)
            {
                // GetRawConstantValue returns the value as the underlying type rather than the
                // enum type, which is what an array of the underlying type accepts.
                values.SetValue(fields[i].GetRawConstantValue(), i);
            }
            return values;
        }

        /// <summary>
        /// Gets an array of all defined values on this enum representing in UInt64 type.
        /// </summary>
        /// <param name="value">The enum instance to check.</param> 
        /// <returns>An array of ulong. </returns> 
        public static ulong[] GetValuesAsUInt64(this Enum value)
        {
            Array values = value.GetValuesUnderlying();
            ulong[] definedValues = new ulong[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Widening to ulong lets members of any underlying type be compared and combined
                // with bit masks.
                definedValues[i] = EnumHelper.ToUInt64(values.GetValue(i));
            }
            return definedValues;
        }

        /// <summary>
        /// Register on the assembly, the LocalizedEnumConverter for the specified enumeration.
        /// </summary>
        /// <param name="value">The enumeration instance.</param>
        public static void RegisterLocalizedEnumConverter(this Enum value)
        {
            // The registration is keyed by the enum's type, so any member of that enum registers
            // the same converter.
            LocalizedEnumConverter.RegisterOn(value.GetType());
        }
    }
}
