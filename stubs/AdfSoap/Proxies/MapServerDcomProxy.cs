// Stand-in for the maker's DCOM proxy of map services (MapServerDcomProxy): the map service's server object in a
// server context; besides what the SOAP end point answers, it gives the default map's name and the document's
// properties.
using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class MapServerDcomProxy : MapServerProxy
    {
        public MapServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }

        public string GetDefaultMapName()
        {
            return GetMap(null).Document.Name;
        }

        public PropertySet GetDocumentInfo()
        {
            List<PropertySetProperty> properties = new List<PropertySetProperty>();
            foreach (NameValue p in GetMap(null).Document.DocumentInfo)
                properties.Add(new PropertySetProperty { Key = p.Name, Value = p.Value });
            return new PropertySet { PropertyArray = properties.ToArray() };
        }
    }
}
