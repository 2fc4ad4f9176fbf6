// Stand-in for the maker's SOAP ServiceDescription: a service of the catalog, by name, type and description.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class ServiceDescription
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
    }
}
