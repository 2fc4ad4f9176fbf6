using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A domain that contains codes with their corresponding values. 
    /// A coded value domain can be assigned to zero or more fields. 
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is how it is known in ArcGIS Desktop, so we will keep it this way")]
    [Serializable]
    [System.ComponentModel.DesignerCategory("code")]
    [System.ComponentModel.DesignTimeVisible(false)]
    public class CodedValueDomain : DataTable, IDomain
    {
        /// <summary>
        /// Used as a flag to determine if the CodedValueDomain is being initialized.
        /// </summary>
        private bool m_initializing;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodedValueDomain"/> class
        /// </summary>
        /// <param name="name">The name of the domain.</param>
        internal CodedValueDomain(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Fills the table with the layer's subtypes, one row per subtype code, with the code
        /// column typed after the field at subtypeIndex. Event forwarding is on only while this
        /// runs.
        /// </summary>
        internal void InitializeAsSubtype(FeatureLayer featureLayer, int subtypeIndex)
        {
            m_initializing = true;
            NativeFieldType codeType = MobileCoreApi.FeatureLayer_GetFieldType(featureLayer.NativeHandle, subtypeIndex);

            // add the columns
            // don't localize hard-coded string values
            Columns.Add("Code", FeatureLayer.FromNativeType(codeType));
            Columns.Add("Value", typeof(string));
            // Keying on Code lets Validate use Rows.Contains, and a duplicate code from the native
            // list throws on Rows.Add.
            PrimaryKey = new DataColumn[] { Columns[0] };

            IntPtr subtypesHandle = MobileCoreApi.FeatureLayer_GetSubtypes(featureLayer.NativeHandle);
            int count = MobileCoreApi.CodedDomain_GetCount(subtypesHandle);

            BeginLoadData();
            for (int i = 0; i < count; i++)
            {
                DataRow row = NewRow();
                row[0] = MobileCoreApi.CodedDomain_GetCode(subtypesHandle, i);
                string value = MobileCoreApi.CodedDomain_GetLabel(subtypesHandle, i);
                // A subtype with no label still gets a readable Value, the code's text, so the
                // Value column never holds null or empty here.
                if (string.IsNullOrEmpty(value))
                {
                    // no value, use the name
                    value = row[0].ToString();
                }

                row[1] = value;
                Rows.Add(row);
            }
            EndLoadData();
            m_initializing = false;
        }

        /// <summary>
        /// Same layout as InitializeAsSubtype, but labels are copied as they come, so Value may be
        /// null or empty. The initializing flag is left set once this returns, so events keep being
        /// forwarded afterwards.
        /// </summary>
        internal void InitializeAsDomain(NativeFieldType subtypeType, IntPtr domainHandle)
        {
            m_initializing = true;

            // add the columns
            // don't localize hard-coded string values
            Columns.Add("Code", FeatureLayer.FromNativeType(subtypeType));
            Columns.Add("Value", typeof(string));
            PrimaryKey = new DataColumn[] { Columns[0] };

            BeginLoadData();
            int count = MobileCoreApi.CodedDomain_GetCount(domainHandle);
            for (int i = 0; i < count; i++)
            {
                DataRow row = NewRow();
                row[0] = MobileCoreApi.CodedDomain_GetCode(domainHandle, i);
                row[1] = MobileCoreApi.CodedDomain_GetLabel(domainHandle, i);
                Rows.Add(row);
            }

            EndLoadData();
        }

        /// <summary>
        /// Overridden so that the column, row and table events are only passed on
        /// while the initializing flag is set.
        /// </summary>
        protected override void OnColumnChanged(DataColumnChangeEventArgs e)
        {
            // Outside initialization these table events are swallowed, so handlers attached to the
            // table see only the load-time changes.
            if (m_initializing)
            {
                base.OnColumnChanged(e);
            }
        }

        protected override void OnColumnChanging(DataColumnChangeEventArgs e)
        {
            if (m_initializing)
            {
                base.OnColumnChanging(e);
            }
        }

        protected override void OnRowChanged(DataRowChangeEventArgs e)
        {
            if (m_initializing)
            {
                base.OnRowChanged(e);
            }
        }

        protected override void OnRowChanging(DataRowChangeEventArgs e)
        {
            if (m_initializing)
            {
                base.OnRowChanging(e);
            }
        }

        protected override void OnRowDeleted(DataRowChangeEventArgs e)
        {
            if (m_initializing)
            {
                base.OnRowDeleted(e);
            }
        }

        protected override void OnRowDeleting(DataRowChangeEventArgs e)
        {
            if (m_initializing)
            {
                base.OnRowDeleting(e);
            }
        }

        protected override void OnTableCleared(DataTableClearEventArgs e)
        {
            if (m_initializing)
            {
                base.OnTableCleared(e);
            }
        }

        protected override void OnTableClearing(DataTableClearEventArgs e)
        {
            if (m_initializing)
            {
                base.OnTableClearing(e);
            }
        }

        protected override void OnTableNewRow(DataTableNewRowEventArgs e)
        {
            if (m_initializing)
            {
                base.OnTableNewRow(e);
            }
        }

        /// <summary>
        /// Determines if the given value is valid for this domain.
        /// </summary>
        /// <param name="proposedValue">The proposed value.  This is the "Code" part from this domain.</param>
        /// <returns>
        ///     <c>true</c> if the value is legal for this domain, otherwise <c>false</c>.
        /// </returns>
        public bool Validate(object proposedValue)
        {
            // Looks up the primary key, so proposedValue must match the Code column's type; a
            // table with no key would throw here.
            return Rows.Contains(proposedValue);
        }
    }
}
