// Stand-in for the GIS server's IServerObjectConfiguration2: a service's configuration, whose properties can be set.
namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectConfiguration2 : IServerObjectConfiguration
    {
        /// <summary>The configuration's properties; setting them changes this configuration object.</summary>
        new esriSystem.IPropertySet Properties { get; set; }
    }

    public partial class ServerObjectConfiguration : IServerObjectConfiguration2
    {
        esriSystem.IPropertySet IServerObjectConfiguration2.Properties
        {
            get { return Properties; }
            set { service.Properties = ((esriSystem.PropertySet)value).ToList(); }
        }
    }
}
