// Stand-in for the maker's SOAP geometry value objects (points, envelopes, multipoints, polylines, polygons with
// their paths and rings, spatial references and units), as the GIS server's SOAP interface sends them.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable] public abstract class Geometry { }

    [Serializable] public abstract class Point : Geometry { }

    [Serializable]
    public class PointN : Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public class EnvelopeN : Geometry
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public class MultipointN : Geometry
    {
        public Point[] PointArray { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public class Path
    {
        public Point[] PointArray { get; set; }
    }

    [Serializable]
    public class Ring
    {
        public Point[] PointArray { get; set; }
    }

    [Serializable]
    public class PolylineN : Geometry
    {
        public Path[] PathArray { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public class PolygonN : Geometry
    {
        public Ring[] RingArray { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public abstract class SpatialReference
    {
        public int WKID { get; set; }
        public bool WKIDSpecified { get; set; }
        public string WKT { get; set; }
    }

    [Serializable] public class GeographicCoordinateSystem : SpatialReference { }
    [Serializable] public class ProjectedCoordinateSystem : SpatialReference { }
    [Serializable] public class UnknownCoordinateSystem : SpatialReference { }

    [Serializable]
    public abstract class Unit
    {
        public int WKID { get; set; }
        public bool WKIDSpecified { get; set; }
    }

    [Serializable] public class LinearUnit : Unit { }
    [Serializable] public class AngularUnit : Unit { }
}
