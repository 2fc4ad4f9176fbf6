// Stand-in for the maker's local GIS server data source. A local data source keeps non-pooled server contexts in
// the user's session; the stand-in's data sources keep none there, so releasing them leaves the session as it is.
using System.Web.SessionState;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    public class GISDataSourceLocal
    {
        public static void ReleaseNonPooledContexts(HttpSessionState session)
        {
        }
    }
}
