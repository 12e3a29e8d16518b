using System;
using System.Data;

namespace System.Data
{       
    /// <summary>
    /// Provides a set of static methods for the DataRow class.
    /// </summary>
    public static class DataRowExtensionsEx
    {
        /// <summary>
        /// Determine if the value is DBNull and return a default if it is.
        /// </summary>
        /// <param name="r">This data row.</param>
        /// <param name="column">The column to assess if is a DBNull.</param>
        /// <param name="Default">The typed result in cast of result is DBNull.</param>
        /// <returns>Return the specified default if is DBNull, a typed result otherwise.</returns>
        public static T DefaultIfDBNull<T>(this DataRow r, DataColumn column, T Default)
        {
            object val = r[column];
            // DBNull yields the caller's default; any other value is unboxed directly.
            if (val is DBNull)
                return Default;
            // Unboxing needs the exact stored type, so an Int32 column read as long throws
            // InvalidCastException.
            return (T)val;
        }

        /// <summary>
        /// A null view, or a row that is not a TDataRow, yields null instead of throwing.
        /// </summary>
        public static TDataRow GetCurrentRow<TDataRow>(this DataRowView v) where TDataRow : DataRow
        {
            if (v == null) return default(TDataRow);
            var row = v.Row as TDataRow;
            if (row == null) return default(TDataRow);
            return row;
        }
    }
}
