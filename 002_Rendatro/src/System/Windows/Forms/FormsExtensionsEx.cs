/*
 * Returns the BindingSource's current item as the requested DataRow type, or null when there is no
 * position or current item, the item is not a DataRowView, or its row is of another type.
 */
using System.Data;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public static class FormsExtensionsEx
    {
        public static TDataRow GetCurrentRow<TDataRow>(this BindingSource bs) where TDataRow : DataRow
        {
            if (bs.Position < 0) return default(TDataRow);
            if (bs.Current == null) return default(TDataRow);

            DataRowView rv = (bs.Current as DataRowView);
            if (rv == null) return default(TDataRow);

            return rv.Row as TDataRow;
        }
    }
}
