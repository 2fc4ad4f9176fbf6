/*
 * A serializable System.Data.DataTable subclass that overrides each of the table's column-change,
 * row-change, delete, clear and new-row hooks with an empty body. None of these overrides calls
 * its base method, so handlers attached to this table's matching DataTable events are not raised.
 */
using System;
using System.Data;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    [Serializable()]
    public class CodedValueDomain : System.Data.DataTable
    {
        /// <summary>
        /// This override does not call base.OnColumnChanged, so ColumnChanged subscribers on this
        /// table do not run. The same holds for every override below.
        /// </summary>
        protected override void OnColumnChanged(DataColumnChangeEventArgs e)
        { }

        protected override void OnColumnChanging(DataColumnChangeEventArgs e)
        { }

        protected override void OnRowChanged(DataRowChangeEventArgs e)
        { }

        protected override void OnRowChanging(DataRowChangeEventArgs e)
        { }

        protected override void OnRowDeleted(DataRowChangeEventArgs e)
        { }

        protected override void OnRowDeleting(DataRowChangeEventArgs e)
        { }

        protected override void OnTableCleared(DataTableClearEventArgs e)
        { }

        protected override void OnTableClearing(DataTableClearEventArgs e)
        { }

        protected override void OnTableNewRow(DataTableNewRowEventArgs e)
        { }
    }
}
