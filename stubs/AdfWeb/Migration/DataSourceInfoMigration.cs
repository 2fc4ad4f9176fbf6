// Stand-in for the maker's DataSourceInfoMigration: takes the data sources of an earlier application's connections
// file (the plain XML file that DataSourceInfoCollection reads) into a new list, telling of each one it takes.
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.Migration
{
    public class DataSourceInfoMigration
    {
        public delegate void LogMessageEventHandler(string message);

        public event LogMessageEventHandler OnMessage;

        public DataSourceInfoCollection MigrateDataSources(string file)
        {
            DataSourceInfoCollection migrated = new DataSourceInfoCollection();
            foreach (DataSourceInfo info in new DataSourceInfoCollection(file))
            {
                migrated.Add(info);
                if (OnMessage != null)
                    OnMessage(string.Format("Migrated data source {0}: {1}", info.DataSourceType, info.DataSourceDefinition));
            }
            return migrated;
        }
    }
}
