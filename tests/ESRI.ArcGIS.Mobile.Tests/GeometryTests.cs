/*
 * Tests the geometry types, spatial references and GlobalId. Two helpers build the inputs: Ring
 * gives the four corners of an axis-aligned rectangle and Line gives a one-part polyline from x, y
 * pairs. The tests cover validity, extent, area, distance, nearest vertex, spatial predicates with
 * holes, editing through the current coordinate, projection round trips, unit conversion and
 * refused input.
 */
using System;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using Xunit;

public class GeometryTests
{
    internal static CoordinateCollection Ring(double x, double y, double w, double h)
    {
        // Corners run up, across and down from (x, y), clockwise with y upward; the ring is left
        // open, and the four-corner square at 333 holds five coordinates.
        return new CoordinateCollection(new[] { new Coordinate(x, y), new Coordinate(x, y + h), new Coordinate(x + w, y + h), new Coordinate(x + w, y) });
    }

    internal static Polyline Line(params double[] xy)
    {
        // xy must hold an even count, read as x, y pairs into one part.
        CoordinateCollection part = new CoordinateCollection();
        for (int i = 0; i < xy.Length; i += 2)
            part.Add(xy[i], xy[i + 1]);
        return new Polyline(part);
    }

    [Fact]
    public void BuildsMeasuresAndRelatesGeometries()
    {
        Polygon square = new Polygon(Ring(0, 0, 10, 10));
        Multipoint points = new Multipoint(new CoordinateCollection(new[] { new Coordinate(1, 1), new Coordinate(20, 20) }));
        Assert.True(square.IsValid && points.IsValid && new Point(5, 5).IsValid && Line(0, 0, 1, 1).IsValid);
        Assert.Equal(5, square.Parts[0].Count);
        Assert.Equal("0, 0, 10, 10", square.GetExtent().ToString());
        Assert.Equal(100, square.GetArea());
        // (15, 5) lies 5 right of the edge x = 10.
        Assert.Equal(5, new Point(15, 5).Distance(square), 9);

        Coordinate nearest = new Coordinate();
        int part = -1, vertex = -1;
        double squareDistance = 0;
        // The nearest vertex to (9, 11) is the corner (10, 10); squareDistance is the squared
        // distance, 1 + 1 = 2.
        Assert.True(square.GetNearestVertex(new Coordinate(9, 11), nearest, ref part, ref vertex, ref squareDistance));
        Assert.Equal(new Coordinate(10, 10), nearest);
        Assert.Equal(2, squareDistance);

        Assert.True(square.Intersects(points));
        Assert.True(new Point(5, 5).Within(square));
        Assert.True(Line(10, 0, 20, 0).Touches(square));
        Assert.True(Line(-5, 5, 15, 5).Crosses(square));
        Assert.True(new Point(15, 5).Disjoint(square));
        // The nine-character intersection matrix of a line lying along the square's bottom-right
        // edge extension, which touches the square at (10, 0) only.
        Assert.Equal("FF1F00212", Line(10, 0, 20, 0).Relate(square).ToString());
    }

    [Fact]
    public void ExtentFollowsAMovedCoordinate()
    {
        Polygon square = new Polygon(Ring(0, 0, 10, 10));
        Assert.Equal("0, 0, 10, 10", square.GetExtent().ToString());
        // Parts[0][2] is the corner (10, 10); moving its X to 20 must widen the extent, so the
        // extent follows the coordinates after construction.
        square.Parts[0][2].X = 20;
        Assert.Equal("0, 0, 20, 10", square.GetExtent().ToString());
    }

    [Fact]
    public void RelatesAreasWithHolesAndEnvelopes()
    {
        Polygon donut = new Polygon(Ring(0, 0, 10, 10));
        donut.AddHole(Ring(3, 3, 4, 4));
        // (5, 5) is in the hole, which spans 3 to 7, so it is not within the donut, while (1, 1)
        // is in the solid ring.
        Assert.False(new Point(5, 5).Within(donut));
        Assert.True(new Point(1, 1).Within(donut));
        Assert.True(new Envelope(new Coordinate(4, 4), new Coordinate(6, 6)).Disjoint(new Polygon(Ring(20, 20, 1, 1))));
        Assert.True(new Envelope(new Coordinate(-1, -1), new Coordinate(11, 11)).Intersects(donut));
        // The square from 5 to 15 overlaps solid ground beyond 7, while the square from 4 to 6
        // lies wholly inside the hole.
        Assert.True(donut.Relate(new Polygon(Ring(5, 5, 10, 10)), GeometricRelationshipType.Intersect));
        Assert.False(donut.Relate(new Polygon(Ring(4, 4, 2, 2)), GeometricRelationshipType.Intersect));
    }

    [Fact]
    public void InvalidGeometriesAreReportedInvalid()
    {
        Polygon polygon = new Polygon();
        polygon.AddCoordinate(new Coordinate(0, 0));
        polygon.AddCoordinate(new Coordinate(1, 1));
        // Two coordinates can't enclose an area; IsValid and Validate agree.
        Assert.False(polygon.IsValid);
        Assert.False(polygon.Validate());
        Assert.False(new Polyline(new CoordinateCollection(new[] { new Coordinate(1, 1), new Coordinate(1, 1) })).IsValid);
        Assert.False(new Point().IsValid);
        // A point holds one coordinate, so adding a ring throws.
        Assert.Throws<InvalidOperationException>(() => new Point(1, 1).AddCoordinates(Ring(0, 0, 1, 1)));
    }

    [Fact]
    public void ConstructionMovesAndDeletesTheCurrentCoordinate()
    {
        // Each AddCoordinate makes the new coordinate current, so after three the index is 2;
        // deleting the current coordinate makes the previous one current.
        Polyline line = (Polyline)Geometry.Create(GeometryType.Polyline);
        line.AddCoordinate(new Coordinate(0, 0));
        line.AddCoordinate(new Coordinate(5, 0));
        line.AddCoordinate(new Coordinate(10, 0));
        Assert.Equal(2, line.CurrentCoordinateIndex);
        line.MoveCurrentCoordinate(new Coordinate(10, 5));
        Assert.Equal(new Coordinate(10, 5), line.Parts[0][2]);
        line.DeleteCurrentCoordinate();
        Assert.Equal(2, line.Parts[0].Count);
        Assert.Equal(1, line.CurrentCoordinateIndex);
    }

    [Fact]
    public void SpatialReferencesProjectAndConvertUnits()
    {
        SpatialReference utm = SpatialReference.Create(MapTests.Utm1N);
        Assert.IsType<ProjectedCoordinateSystem>(utm);
        // Zone 1N's central meridian is -177, so -177.5 lies west of it and X falls below the
        // 500000 false easting.
        Coordinate projected = utm.FromWgs84(-177.5, 45.0);
        Assert.Equal(460592.35, projected.X, 2);
        Assert.Equal(4983071.99, projected.Y, 2);
        Coordinate back = utm.ToWgs84(projected);
        Assert.Equal(-177.5, back.X, 7);
        Assert.Equal(45.0, back.Y, 7);
        Assert.Equal("Meter", utm.Unit.UnitName);
        // 2 miles × 5280 = 10560 feet.
        Assert.Equal(10560, Unit.FromUnitToUnit(2, Unit.Miles, Unit.Feet), 6);

        SpatialReference lambert = SpatialReference.Create("PROJCS[\"Colombia_bogota_zone\",GEOGCS[\"GCS_Bogota\",DATUM[\"D_Bogota\",SPHEROID[\"International_1924\",6378388.0,297.0]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Lambert_Conformal_Conic\"],PARAMETER[\"False_Easting\",1000000.0],PARAMETER[\"False_Northing\",1000000.0],PARAMETER[\"Central_Meridian\",-74.08091666666666],PARAMETER[\"Standard_Parallel_1\",4.624333333333333],PARAMETER[\"Scale_Factor\",1.0],PARAMETER[\"Latitude_Of_Origin\",4.624333333333333],UNIT[\"Meter\",1.0]]");
        // The projection's own origin projects to its false easting and northing, 1000000 each.
        Coordinate origin = lambert.FromWgs84(-74.08091666666666, 4.624333333333333);
        Assert.Equal(1000000, origin.X, 3);
        Assert.Equal(1000000, origin.Y, 3);
        // A null string yields a geographic coordinate system.
        Assert.IsType<GeographicCoordinateSystem>(SpatialReference.Create(null));
    }

    [Fact]
    public void UnknownSpatialReferenceStringsAreRefused()
    {
        // An unfinished string and an unknown projection name both throw ArgumentException.
        Assert.Throws<ArgumentException>(() => SpatialReference.Create("GEOGCS[\"broken\""));
        Assert.Throws<ArgumentException>(() => SpatialReference.Create(MapTests.Utm1N.Replace("Transverse_Mercator", "Unknown_Projection")));
    }

    [Fact]
    public void GlobalIdParsesAndFormats()
    {
        GlobalId id = new GlobalId("{0F8FAD5B-D9CB-469F-A165-70867728950E}");
        // ToString() gives lower case without braces, "B" adds braces (upper-cased here to
        // compare), and the byte-array round trip gives an equal id.
        Assert.Equal("0f8fad5b-d9cb-469f-a165-70867728950e", id.ToString());
        Assert.Equal("{0F8FAD5B-D9CB-469F-A165-70867728950E}", id.ToString("B").ToUpperInvariant());
        Assert.Equal(id, new GlobalId(id.ToByteArray()));
        Assert.Throws<FormatException>(() => new GlobalId("not a guid"));
    }
}
