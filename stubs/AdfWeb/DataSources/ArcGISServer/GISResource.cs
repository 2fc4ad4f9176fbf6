// Stand-in for the maker's GIS server resources and their data source: a resource names a service of the GIS
// server (stubs/GisServer's store, reached through the SOAP end points of stubs/AdfSoap). It is initialized by
// asking the server's catalog for the service; a map resource also reads the service's map: its extent and layers.
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
    public class GISDataSource : IGISDataSource
    {
        public GISDataSource(string dataSourceDefinition, string identity, string dataSourceType)
        {
            DataSourceDefinition = dataSourceDefinition;
            Identity = identity ?? string.Empty;
            DataSourceType = dataSourceType;
        }

        /// <summary>The server's host name ("ArcGIS Server Local") or its services URL ("ArcGIS Server Internet").</summary>
        public string DataSourceDefinition { get; set; }
        public string Identity { get; private set; }
        public string DataSourceType { get; private set; }

        internal ESRI.ArcGIS.ADF.Identity ServerIdentity
        {
            get { return Identity.Length == 0 ? null : ESRI.ArcGIS.ADF.Identity.FromString(Identity); }
        }
    }

    public class GISResource : IGISResource
    {
        public GISResource(string name, GISDataSource dataSource, string resourceDefinition, string serviceType)
        {
            Name = name;
            DataSource = dataSource;
            ResourceDefinition = resourceDefinition;
            ServiceType = serviceType;
        }

        public string Name { get; set; }
        public IGISDataSource DataSource { get; private set; }
        public string ResourceDefinition { get; private set; }
        /// <summary>The server's type of the service: MapServer, GeocodeServer, GPServer.</summary>
        public string ServiceType { get; private set; }

        /// <summary>The folder-qualified name of the service ("Folder/Name").</summary>
        public string ServiceName
        {
            get { return ResourceDefinition.Substring(ResourceDefinition.IndexOf('@') + 1); }
        }

        protected GISDataSource Source
        {
            get { return (GISDataSource)DataSource; }
        }

        /// <summary>Finds the service in the server's catalog; a service that is not there (or not started) fails.</summary>
        public virtual void Initialize()
        {
            int slash = ServiceName.LastIndexOf('/');
            using (Catalog catalog = Catalog.Create(Source.DataSourceDefinition, Source.ServerIdentity))
                foreach (ServiceDescription service in catalog.GetServiceDescriptions(slash < 0 ? "" : ServiceName.Substring(0, slash)))
                    if (string.Equals(service.Name, ServiceName, StringComparison.OrdinalIgnoreCase) && service.Type == ServiceType)
                        return;
            throw new InvalidOperationException("The service '" + ServiceName + "' (" + ServiceType + ") is not available on '" + Source.DataSourceDefinition + "'.");
        }
    }

    public class MapResource : GISResource, IMapResource
    {
        public MapResource(string name, GISDataSource dataSource, string resourceDefinition, DisplaySettings displaySettings)
            : base(name, dataSource, resourceDefinition, "MapServer")
        {
            DisplaySettings = displaySettings ?? new DisplaySettings();
        }

        public DisplaySettings DisplaySettings { get; private set; }
        public MapInformation MapInformation { get; private set; }

        public IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName)
        {
            if (functionalityType != typeof(IMapFunctionality))
                throw new NotSupportedException("A map resource has no functionality of the type " + functionalityType + ".");
            return new MapFunctionality(this, functionalityName);
        }

        /// <summary>Reads the service's map ("(default)" its first): its extent and layers.</summary>
        public override void Initialize()
        {
            base.Initialize();
            string map = ResourceDefinition.Contains("@") ? ResourceDefinition.Substring(0, ResourceDefinition.IndexOf('@')) : "(default)";
            using (MapServerProxy proxy = MapServerProxy.Create(Source.DataSourceDefinition, ServiceName, Source.ServerIdentity))
            {
                MapServerInfo info = proxy.GetServerInfo(map == "(default)" ? null : map);
                EnvelopeN extent = info.Extent as EnvelopeN;
                EnvelopeN fullExtent = info.FullExtent as EnvelopeN;
                MapInformation = new MapInformation
                {
                    DefaultExtent = extent == null ? null : new Envelope(extent.XMin, extent.YMin, extent.XMax, extent.YMax),
                    FullExtent = fullExtent == null ? null : new Envelope(fullExtent.XMin, fullExtent.YMin, fullExtent.XMax, fullExtent.YMax),
                    Layers = info.MapLayerInfos ?? new MapLayerInfo[0]
                };
            }
        }
    }
}
