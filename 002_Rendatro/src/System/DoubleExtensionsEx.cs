using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Globalization;
using Rendatro.Utility;

namespace System
{
    /// <summary>
    /// The Double extension methods class.
    /// </summary>
    public static class DoubleExtensionsEx
    {
        #region Double ext
        /// <summary>
        /// Validates the value as valid number. The valid values are: not NaN, not Infinity or NegativeInfinity.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True is the value is valid, false otherwise.</returns>
        [Pure]
        public static bool IsValid(this double value)
        {
            return NumConvert.IsValid(value);
        }

        /// <summary>
        /// Verifies if the value is Infinity or NaN.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if the value is infinity or NaN, false otherwise.</returns>
        [Pure]
        public static bool IsInfinityOrNaN(this double value)
        {
            return NumConvert.IsInfinityOrNaN(value);
        }

        /// <summary>
        /// Converts the value to the string representation using InvariantCulture info.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The string with the representation using InvariantCulture info.</returns>
        public static string ToStringInvariant(this double value)
        {
            return NumConvert.ToStringInvariant(value);
        }

        /// <summary>
        /// Verifies if the double value is within the range of the float (Single) data type. If the value is valid the conversion is true, false otherwise.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="result">The result of the conversion.</param>
        /// <returns>True if the value is converted, false otherwise.</returns>
        public static bool TryToSingle(this double value, ref float result)
        {
            return NumConvert.TryToSingle(value, ref result);
        }
        #endregion

        #region String ext
        /// <summary>
        /// Converts the string to a double taking care of the proper decimal separator.
        /// This method tries to parse the string using a InvariantCulture rules first;
        /// then if the parsing result in Exception tries to use the current culture.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The double result of the conversion.</returns>
        [Pure]
        public static double ToDouble(this string value)
        {
            try
            {
                // Invariant rules are tried first, so '.' is always accepted as the decimal point
                // whatever the thread culture. Thousands separators are not allowed here, so "1,5"
                // goes on to the current culture.
                return double.Parse(value, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
            }
            catch
            {
                // Reached only when the invariant parse throws. An exception from this attempt
                // propagates, so null input throws from here.
                return double.Parse(value, NumberFormatInfo.CurrentInfo);
            }
        }

        /// <summary>
        /// Converts the string to a double taking care of the proper decimal separator.
        /// This method tries to parse the string using a InvariantCulture rules first;
        /// then if the parsing result in Exception tries to use the current culture.
        /// If an exception occur the result will not be converted and the method will return false.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="result">The result of the conversion.</param>
        /// <returns>True if the value is converted, false otherwise.</returns>
        [Pure]
        public static bool TryToDouble(this string value, out double result)
        {
            // On failure the result stays NaN; any exception, including one for null input, gives
            // false.
            result = double.NaN;
            try
            {
                result = value.ToDouble();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
