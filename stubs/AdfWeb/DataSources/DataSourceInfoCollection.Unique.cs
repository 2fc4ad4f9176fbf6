// Stand-in for the maker's DataSourceInfoCollection (see DataSourceInfoCollection.cs): adding a data source once,
// and writing the list to a connections file.
namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public partial class DataSourceInfoCollection
    {
        /// <summary>Adds the data source unless one of the same type and definition is listed already.</summary>
        public void AddUnique(DataSourceInfo dataSource)
        {
            foreach (DataSourceInfo listed in this)
                if (listed.DataSourceType == dataSource.DataSourceType && listed.DataSourceDefinition == dataSource.DataSourceDefinition)
                    return;
            Add(dataSource);
        }

        public void Serialize(string file)
        {
            DataSourceInfoHelper.SerializeDataSourceInfoCollection(file, this);
        }
    }
}
