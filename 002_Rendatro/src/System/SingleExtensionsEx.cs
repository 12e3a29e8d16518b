using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using Rendatro.Utility;

namespace System
{
    /// <summary>
    /// The Single extension methods class.
    /// </summary>
    public static class SingleExtensionsEx
    {
        #region Single ext
        /// <summary>
        /// Converts a single to a double wihout precision loss.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the conversion.</returns>
        [Pure]
        public static double ToDouble(this float value)
        {
            return NumConvert.ToDouble(value);
        }

        /// <summary>
        /// Validates the value as valid number. The valid values are: not NaN, not Infinity or NegativeInfinity.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True is the value is valid, false otherwise.</returns>
        [Pure]
        public static bool IsValid(this float value)
        {
            // A float overload, so a float receiver is checked as a float rather than widened to
            // the double overload.
            return NumConvert.IsValid(value);
        }

        /// <summary>
        /// Verifies if the value is Infinity or NaN.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if the value is infinity or NaN, false otherwise.</returns>
        [Pure]
        public static bool IsInfinityOrNaN(this float value)
        {
            return NumConvert.IsInfinityOrNaN(value);
        }

        /// <summary>
        /// Converts the value to the string representation using InvariantCulture info.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The string with the representation using InvariantCulture info.</returns>
        public static string ToStringInvariant(this float value)
        {
            return NumConvert.ToStringInvariant(value);
        }
        #endregion
    }
}
