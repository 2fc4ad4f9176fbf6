/*
 * Catalog entry type whose six string properties (name, type, URL, parent type, capabilities,
 * description) can only be set, not read.
 */
namespace ESRI.ArcGIS.Mobile.CatalogServices
{
    public class ServiceDescription
    {
        public ServiceDescription() { }
        public string Name { set { } }
        public string Type { set { } }
        public string Url { set { } }
        public string ParentType { set { } }
        public string Capabilities { set { } }
        public string Description { set { } }
    }
}
