/*
 * Sealed renderer exposing column indexes, a column delimiter and a symbol map built from
 * collections of UniqueValue entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile.MobileServices
{    
    public sealed class UniqueValueRenderer : MobileServiceRenderer
    {
        public IList<int> ColumnIndexes { get; }
        public Collection<Collection<UniqueValue>> SymbolMap { get; }
        public string ColumnDelimiter { get; }

        public UniqueValueRenderer() { }
    }
}
