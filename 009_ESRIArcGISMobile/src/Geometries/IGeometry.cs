/*
 * Geometry contract with several groups of members. It covers type, dimension, emptiness and
 * parts, distance, and export to Esri shape bytes, either as is or in WGS84 for a given geographic
 * system. It also covers spatial relationship tests, clearing, extent and cloning.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    public interface IGeometry
    {
        GeometryType GeometryType { get; }
        GeometryDimension BoundaryDimension { get; }
        GeometryDimension Dimension { get; }
        bool IsEmpty { get; }
        bool IsGeometryCollection { get; }
        IList<CoordinateCollection> Parts { get; }
        double Distance(IGeometry geometry);
        byte[] ExportToEsriShape();
        byte[] ExportToWgs84EsriShape(SpatialReference geographicCoordinateSystem);

        // methods
        GeometricRelationship Relate(IGeometry geometry);
        /// <summary>
        /// Relate has two forms: the one above returns a GeometricRelationship value, and this one
        /// tests one relationship type and answers with a boolean.
        /// </summary>
        bool Relate(IGeometry geometry, GeometricRelationshipType relationshipType);
        bool Intersects(IGeometry geometry);
        bool Disjoint(IGeometry geometry);
        bool Crosses(IGeometry geometry);
        bool Touches(IGeometry geometry);
        bool Within(IGeometry geometry);

        void Clear();
        Envelope GetExtent();
        object Clone();
    }
}
