// Stand-in for the maker's resource contracts: a GIS resource (a named resource of a data source), a map resource
// (drawn with display settings, described by its map information) and a data source.
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public interface IGISDataSource
    {
        string DataSourceDefinition { get; set; }
        /// <summary>The identity that reaches the data source, in its encoded string form ("" none).</summary>
        string Identity { get; }
    }

    public interface IGISResource
    {
        string Name { get; set; }
        IGISDataSource DataSource { get; }
    }

    public interface IMapResource : IGISResource
    {
        DisplaySettings DisplaySettings { get; }
        MapInformation MapInformation { get; }

        /// <summary>A functionality of the resource (of the type asked for: IMapFunctionality).</summary>
        IGISFunctionality CreateFunctionality(System.Type functionalityType, string functionalityName);
    }

    /// <summary>What a map resource tells of its map: the extent it first shows, and its layers.</summary>
    public class MapInformation
    {
        public Envelope DefaultExtent { get; set; }
        public Envelope FullExtent { get; set; }
        public ESRI.ArcGIS.ADF.ArcGISServer.MapLayerInfo[] Layers { get; set; }
    }

    public class SpatialReferenceNotSupportedException : System.Exception
    {
        public SpatialReferenceNotSupportedException(string message) : base(message) { }
    }

    public class UnsupportedSpatialReferenceException : System.Exception
    {
        public UnsupportedSpatialReferenceException(string message) : base(message) { }
    }

    public class RotationNotSupportedException : System.Exception
    {
        public RotationNotSupportedException(string message, string resourceName) : base(message)
        {
            ResourceName = resourceName;
        }

        public string ResourceName { get; private set; }
    }
}
