using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using PureAttribute = System.Diagnostics.Contracts.PureAttribute;
using System.Diagnostics;
using Rendatro.Utility;

namespace System
{
    /// <summary>
    /// The Object extension methods class.
    /// </summary>
    public static class ObjectExtensionsEx
    {
        /// <summary>
        /// Determines if the specified object is null.
        /// </summary>
        /// <param name="thisObject">This instance object.</param>
        /// <returns>True if this object is null.</returns>
        [DebuggerHidden]
        [Pure, ContractAnnotation("thisObject:null => true")]
        public static bool IsNull(this object thisObject)
        {
            // Calling this on a null reference is legal because an extension method is a static
            // call.
            return thisObject == null;
        }

        /// <summary>
        /// Determines if the specified object is a DBNull object.
        /// </summary>
        /// <param name="thisObject">This instance object.</param>
        /// <returns>True if this object is DBNull.</returns>
        [DebuggerHidden]
        [Pure]
        public static bool IsDBNull(this object thisObject)
        {
            // The DBNull.Value reference is tested first. Null is not IConvertible, so null gives
            // false, not true.
            if (thisObject == DBNull.Value) return true;
            // Also catches any IConvertible that reports TypeCode.DBNull, even if it is not the
            // DBNull.Value singleton.
            return !(thisObject is IConvertible) ? false : ((IConvertible)thisObject).GetTypeCode() == TypeCode.DBNull;
        }

        /// <summary>
        /// Converts the object to its string representation using Invariant culture rules.
        /// </summary>
        /// <param name="instance">This instance object.</param>
        /// <param name="enumNamed">If this instance is an enumeration type, it will return the value string representation using it name instead of the numeric value. Discarded if this object is not an enumeration.</param>
        /// <returns>The string representation of the object, performing some operations bases upon it data type.</returns>
        public static string ToStringEx(this object instance, bool enumNamed = false)
        {
            // Formatting, including the enumNamed choice, is done by StringConvert.
            return StringConvert.ToStringInvariant(instance, enumNamed);
        }
    }
}
