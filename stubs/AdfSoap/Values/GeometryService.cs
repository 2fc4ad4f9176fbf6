// Stand-in for the maker's SOAP value objects of geometry services: a relation's result pair.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class RelationResult
    {
        public int leftIndex { get; set; }
        public int rightIndex { get; set; }
    }
}
