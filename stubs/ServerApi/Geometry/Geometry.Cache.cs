// Stand-in for the GIS server's COM geometry interfaces that the manager's map-cache code calls: points, envelopes
// and the kinds of spatial reference (geographic, projected with its projection, unknown) and their domains.
namespace ESRI.ArcGIS.Geometry
{
    public partial interface ISpatialReference
    {
        string Name { get; }
        void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
    }

    public interface IGeographicCoordinateSystem : ISpatialReference
    {
    }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IProjection Projection { get; }
    }

    public interface IUnknownCoordinateSystem : ISpatialReference
    {
    }

    public interface IProjection
    {
        string Name { get; }
    }

    public interface IPoint
    {
        double X { get; set; }
        double Y { get; set; }
        void PutCoords(double x, double y);
    }

    public partial interface IEnvelope
    {
        IPoint UpperLeft { get; }
        void Expand(double dx, double dy, bool asRatio);
    }
}
