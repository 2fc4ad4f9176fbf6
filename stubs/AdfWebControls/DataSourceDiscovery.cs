// Stand-in for the maker's data source discovery: turns a data source and one of its resources (as a services
// browser gives them) into a resource item of a page, and back; tells a resource's properties. The stand-in knows
// the GIS server's data sources ("ArcGIS Server Local": a host; "ArcGIS Server Internet": a services URL), whose
// resources have no configuration parameters of their own.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>What a resource item is made for.</summary>
    public enum DataSourceDiscoveryTarget
    {
        None,
        Definer,
        Composite,
        Map
    }

    /// <summary>Defines resource items of one type of data source.</summary>
    public interface IDataSourceDefiner
    {
    }

    public static class DataSourceDiscovery
    {
        private class GISServerDataSourceDefiner : IDataSourceDefiner
        {
        }

        /// <summary>The definer of a type of data source; the stand-in's one serves the GIS server's types.</summary>
        public static IDataSourceDefiner CreateDataSourceDefiner(string dataSourceType, string target, out string message)
        {
            message = string.Empty;
            if (dataSourceType != "ArcGIS Server Local" && dataSourceType != "ArcGIS Server Internet")
                throw new NotSupportedException("Data sources of the type '" + dataSourceType + "' are not supported.");
            return new GISServerDataSourceDefiner();
        }

        /// <summary>A resource item (map, geocode or geoprocessing, by the resource's type) for the resource.</summary>
        public static GISResourceItem ToResourceItem(IDataSourceDefiner definer, DataSourceInfo dataSource, ResourceInfo resource, string name)
        {
            GISResourceItem item;
            if (resource.Type == ResourceType.Geocode)
                item = new GeocodeResourceItem();
            else if (resource.Type == ResourceType.Geoprocessing || resource.Type == ResourceType.GPServer)
                item = new GeoprocessingResourceItem();
            else
                item = new MapResourceItem();
            item.Name = name;
            item.Definition = new GISResourceItemDefinition
            {
                DataSourceType = dataSource.DataSourceType,
                DataSourceDefinition = dataSource.DataSourceDefinition,
                Identity = dataSource.Identity == null ? string.Empty : dataSource.Identity.ToString(),
                ResourceDefinition = resource.ResourceDefinition
            };
            return item;
        }

        /// <summary>The data source and resource that a resource item refers to.</summary>
        public static void FromResourceItem(GISResourceItem item, IDataSourceDefiner definer, string target, out DataSourceInfo dataSource, out ResourceInfo resource)
        {
            GISResourceItemDefinition definition = item.Definition;
            dataSource = new DataSourceInfo(definition.DataSourceDefinition,
                string.IsNullOrEmpty(definition.Identity) ? null : ESRI.ArcGIS.ADF.Identity.FromString(definition.Identity), definition.DataSourceType);
            resource = new ResourceInfo(definition.ResourceDefinition,
                item is GeocodeResourceItem ? ResourceType.Geocode : item is GeoprocessingResourceItem ? ResourceType.Geoprocessing : ResourceType.MapResource);
        }

        /// <summary>What the resource is, for reading: its server and service (and map).</summary>
        public static Dictionary<string, string> GetResourceProperties(DataSourceInfo dataSource, ResourceInfo resource, string target)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties["Server"] = dataSource.DataSourceDefinition;
            string definition = resource.ResourceDefinition ?? string.Empty;
            int at = definition.IndexOf('@');
            properties["Service"] = definition.Substring(at + 1);
            if (at > 0)
                properties["Map"] = definition.Substring(0, at);
            return properties;
        }

        /// <summary>The resource's configuration parameters: the GIS server's resources have none.</summary>
        public static Dictionary<string, UIParameter> GetResourceConfigParameters(DataSourceInfo dataSource, ResourceInfo resource, string target)
        {
            return new Dictionary<string, UIParameter>();
        }

        /// <summary>Applies configuration parameters to the resource; the GIS server's resources take none.</summary>
        public static void ApplyResourceConfiguration(DataSourceInfo dataSource, ResourceInfo resource, Dictionary<string, UIParameter> parameters, string target)
        {
        }
    }
}
