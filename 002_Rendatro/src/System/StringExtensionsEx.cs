using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;

using Rendatro.Utility;
using Rendatro.Localization;

namespace System
{
    /// <summary>
    /// The String extension methods class.
    /// </summary>
    public static class StringExtensionsEx
    {
        #region Object ext        
        /// <summary>
        /// Determines if the string is null or empty.
        /// </summary>
        /// <param name="thisString">This instance.</param>
        /// <returns>True if string is null or empty, false otherwise.</returns>
        [DebuggerHidden]
        public static bool IsNullOrEmpty(this string thisString)
        {
            // Safe to call on a null receiver, since extension calls are static.
            return (thisString == null || thisString.Length < 1);
        }

        /// <summary>
        /// Returns the specified string instance, returns empty if it is null.
        /// </summary>
        /// <param name="thisString">This instance.</param>
        /// <returns>Returns the specified instance, returns empty if it is null</returns>
        public static string EmptyIfNull(this string thisString)
        {
            return thisString ?? string.Empty;
        }

        #region Format
        /// <summary>
        /// Replaces one or more format items in a specified string with the string representation of a specified object.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        /// <returns>A copy of format in which the format items have been replaced by the string representation of the corresponding objects in args.</returns>
        [DebuggerHidden]
        public static string FormatEx(this string format, params object[] args)
        {
            // A null provider means the current culture's formatting, not invariant formatting.
            return string.Format(null, format, args);
        }

        /// <summary>
        /// Replaces one or more format items in a specified string with the string representation of a specified object.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        /// <returns>A copy of format in which the format items have been replaced by the string representation of the corresponding objects in args.</returns>
        [DebuggerHidden]
        public static string FormatEx(this string format, IFormatProvider provider, params object[] args)
        {
            // Use this overload with CultureInfo.InvariantCulture when the output must not depend
            // on the thread culture.
            return string.Format(provider, format, args);
        }
        #endregion

        #region ConvertTo
        /// <summary>
        /// Converts a System.String to other data type. The supported data types are: Byte[], all primitive types and Enumeration object.
        /// </summary>
        /// <typeparam name="TResult">The target data type.</typeparam>
        /// <param name="stringValue">The string value to be converted.</param>
        /// <returns>An instance of the TResult data type.</returns>
        public static TResult ConvertTo<TResult>(this string stringValue)
        {
            // The supported target types and failure behavior are decided by
            // StringConvert.ConvertTo.
            return StringConvert.ConvertTo<TResult>(stringValue);
        }

        /// <summary>
        /// Converts a System.String to other data type. The supported data types are: Byte[], all primitive types and Enumeration object.
        /// </summary>
        /// <typeparam name="TResult">The target data type.</typeparam>
        /// <param name="stringValue">The string value to be converted.</param>
        /// <param name="result">An instance of the TResult data type.</param>
        /// <returns>True if the value is converted, false otherwise.</returns>
        public static bool TryConvertTo<TResult>(this string stringValue, out TResult result)
        {
            // Unlike ConvertTo, this reports failure through the return value rather than an
            // exception.
            return StringConvert.TryConvertTo(stringValue, out result);
        }
        #endregion
        #endregion
               
        #region Split        
        /// <summary>
        /// Split a string into substrings separated individually by the specified strings. The substrings in the array element are not contains the separator string.
        /// </summary>
        /// <param name="value">The string to split into substrings.</param>
        /// <param name="separator">An array of strings that delimit the substrings in this string, an empty array that contains no delimiters, or null.</param>
        /// <returns>An array of strings that are separated individually by the specified strings.</returns>
        [DebuggerHidden]
        public static string[] Split(this string value, params string[] separator)
        {
            // This resolves to the instance Split(string[], StringSplitOptions), not to this
            // extension, so it does not recurse. A null or empty separator array splits on white
            // space.
            return value.Split(separator, StringSplitOptions.None);
        }

        /// <summary>
        /// Split a string into substrings separated individually by the specified strings. 
        /// </summary>
        /// <param name="value">The string to split into substrings.</param>
        /// <param name="options">
        /// An Enum System.StringSplitOptions value that specify the behavior of the method.
        /// </param>
        /// <param name="separator">An array of strings that delimit the substrings in this string, an empty array that contains no delimiters, or null.</param>
        /// <returns>An array of strings that are separated individually by the specified strings.</returns>
        [DebuggerHidden]
        public static string[] Split(this string value, StringSplitOptions options, params string[] separator)
        {
            // Same instance call with caller-chosen options; RemoveEmptyEntries drops the empty
            // strings that None keeps ("a,,b" on "," gives "a", "", "b").
            return value.Split(separator, options);
        }

        /// <summary>
        /// Split a string into substrings separated individually by the specified strings. 
        /// </summary>
        /// <param name="value">The string to split into substrings.</param>
        /// <param name="separator">The string that delimits the substrings in this string.</param>
        /// <param name="options">
        /// An Enum System.StringSplitOptions value that specify the behavior of the method.
        /// </param>
        /// <returns>An array of strings that are separated individually by the specified separator string.</returns>
        [DebuggerHidden]
        public static string[] Split(this string value, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            // The single separator is wrapped in an array to reach the instance Split(string[],
            // StringSplitOptions).
            return value.Split(new string[] { separator }, options);
        }
        #endregion
    }
}
