using ESRI.ArcGIS.ADF.Web.DataSources;

/// <summary>
/// A resource that the application builder added to a page, with the data source it comes from (kept with the
/// resource's node in the builder's trees).
/// </summary>
public class ResourceAndDataSourceInfo
{
    public ResourceAndDataSourceInfo(ResourceInfo resourceInfo, DataSourceInfo dataSourceInfo)
    {
        ResourceInfo = resourceInfo;
        DataSourceInfo = dataSourceInfo;
    }

    public ResourceInfo ResourceInfo { get; set; }
    public DataSourceInfo DataSourceInfo { get; set; }
}
