using System.Diagnostics;
using Rendatro.Utility;

namespace System
{
    /// <summary>
    /// The Decimal extension methods class.
    /// </summary>
    public static class DecimalExtensionsEx
    {
        #region Decimal ext
        /// <summary>
        /// Gets the Decimal value representation in byte array.
        /// </summary>
        /// <param name="d">The Decimal value.</param>
        /// <returns>The byte array representation of the value.</returns>
        [DebuggerHidden]
        public static byte[] GetBits(this decimal d)
        {
            // Lets ToValueTypeMemory get a decimal's bytes through an extension call.
            return NumConvert.GetBits(d);
        }

        /// <summary>
        /// Converts to string invariant culture.
        /// </summary>
        /// <param name="value">The decimal value to convert.</param>
        /// <returns>The string representation of the value using invariant culture.</returns>
        public static string ToStringInvariant(this decimal value)
        {
            // The formatting rules come from NumConvert.
            return NumConvert.ToStringInvariant(value);
        }
        #endregion
    }
}
