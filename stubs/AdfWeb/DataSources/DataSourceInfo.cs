// Stand-in for the maker's DataSourceInfo: one data source of a web application (its type, its definition - a server
// host, a URL - and the identity used to reach it).
namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public class DataSourceInfo
    {
        public DataSourceInfo() { }

        public DataSourceInfo(string dataSourceDefinition, ESRI.ArcGIS.ADF.Identity identity, string dataSourceType)
        {
            DataSourceType = dataSourceType;
            Identity = identity;
            DataSourceDefinition = dataSourceDefinition;
        }

        public string DataSourceType { get; set; }
        public string DataSourceDefinition { get; set; }
        public ESRI.ArcGIS.ADF.Identity Identity { get; set; }
    }
}
