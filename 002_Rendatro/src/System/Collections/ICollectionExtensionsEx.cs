using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Collections;

namespace System
{    
    /// <summary>
    /// Provides a set of extension methods that operate over the ICollection object.
    /// </summary>
    public static class ICollectionExtensionsEx
    {
        /// <summary>
        /// Gets a value that indicate if the collection is not null and has at least one item in it.
        /// </summary>
        /// <param name="collection">This collection.</param>
        /// <returns>True if the collection has items; false otherwise.</returns>
        [System.Diagnostics.DebuggerHidden]
        [Pure]
        public static bool HasItems(this System.Collections.ICollection collection)
        {
            // Null counts as having no items, so no separate null check is needed.
            return collection != null && collection.Count > 0;
        }

        /// <summary>
        /// Gets a value that indicate the number of items the collection has in them.
        /// </summary>
        /// <param name="collection">This collection.</param>
        /// <returns>The number of items in the collection or 0 if is null.</returns>
        [System.Diagnostics.DebuggerHidden]
        [Pure]
        public static int LengthEx(this ICollection collection)
        {
            // IsNull works on a null receiver, so a null collection gives 0 instead of throwing.
            return collection.IsNull() ? 0 : collection.Count;
        } 
    }
}
