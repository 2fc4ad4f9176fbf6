/*
 * Drives a real Map control, subclassed as TestMap, over a copy of SampleCache made for each test.
 * TestMap feeds paint, mouse and key events straight into the control's protected handlers, and
 * its Picture method renders to a bitmap, waiting for a drawing thread when one is used. The tests
 * cover coordinate conversion, pan, zoom, rotation, GPS following, map actions, sketch tools with
 * snapping, graphic layer colours, symbol XML and the scale bar. The static constructor sets
 * DISPLAY before any control is created.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Sketch;
using SpatialUnit = ESRI.ArcGIS.Mobile.SpatialReferences.Unit;
using Xunit;

/// <summary>The map over the sample cache, 400 x 300 pixels showing 2000 x 1500 m (5 m a pixel).</summary>
public class MapTests : IDisposable
{
    /// <summary>
    /// Also used by GeometryTests.
    /// </summary>
    internal const string Utm1N = "PROJCS[\"UTM_Zone_1N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",-177.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

    /// <summary>
    /// A unique folder per test, so no test shares or alters the SampleCache files; Dispose deletes
    /// it.
    /// </summary>
    private readonly string m_cache = Path.Combine(Path.GetTempPath(), "MobileMapTests" + Guid.NewGuid().ToString("N"));
    private readonly MobileService m_service = new MobileService();
    private readonly TestMap m_map;

    /// <summary>Windows Forms needs an X display; without one a private Xvfb is started.</summary>
    static MapTests()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            return;
        // The display number 100 + pid % 800 falls in :100 to :899, which spreads parallel test
        // processes over separate displays.
        string display = ":" + (100 + Process.GetCurrentProcess().Id % 800);
        Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
        AppDomain.CurrentDomain.ProcessExit += delegate { xvfb.Kill(); };
        // Waits up to 100 × 50 ms = 5 s for Xvfb's socket file before pointing DISPLAY at it; Xvfb
        // is killed when the process exits.
        for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++)
            System.Threading.Thread.Sleep(50);
        Environment.SetEnvironmentVariable("DISPLAY", display);
    }

    public MapTests()
    {
        Directory.CreateDirectory(m_cache);
        foreach (string file in Directory.GetFiles("SampleCache"))
            File.Copy(file, Path.Combine(m_cache, Path.GetFileName(file)));
        m_service.CacheStoragePath = m_cache;
        m_service.Open(CacheOpenMode.Open);
        m_map = new TestMap();
        // Layers draw on the calling thread, so most tests see them drawn without waiting; one
        // test turns threading on.
        m_map.UseThreadedDrawing = false;
        m_map.Size = new Size(400, 300);
        m_map.DataSources.Add(m_service);
        // Later expectations assume this view, centred at 461000, 4980750.
        m_map.SetExtent(Extent(460000, 4980000, 462000, 4981500));
    }

    public void Dispose()
    {
        m_map.Dispose();
        // The service is closed before its cache folder is deleted.
        m_service.Close();
        Directory.Delete(m_cache, true);
    }

    private static Envelope Extent(double minX, double minY, double maxX, double maxY)
    {
        return new Envelope(new Coordinate(minX, minY), new Coordinate(maxX, maxY));
    }

    private sealed class TestMap : Map
    {
        /// <summary>
        /// True from LayersDrawingStarted until LayersDrawingCompleted.
        /// </summary>
        private bool m_drawing;

        public TestMap()
        {
            LayersDrawingStarted += delegate { m_drawing = true; };
            LayersDrawingCompleted += delegate { m_drawing = false; };
        }

        /// <summary>Paints the map as its window does, once more when a drawing thread has drawn the layers.</summary>
        public Bitmap Picture()
        {
            if (!IsHandleCreated)
                CreateHandle(); // the drawing thread posts its progress to the window
            Bitmap picture = new Bitmap(Width, Height);
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                // If this paint leaves layers drawing, the loop waits up to 250 × 20 ms = 5 s,
                // pumping messages, then paints again to show them; without threading m_drawing is
                // already false.
                OnPaint(new PaintEventArgs(graphics, ClientRectangle));
                for (int i = 0; i < 250 && m_drawing; i++)
                    Wait(20);
                OnPaint(new PaintEventArgs(graphics, ClientRectangle));
            }
            return picture;
        }

        public void Click(int x, int y)
        {
            // A click is a zero-length drag: down, move and up at one point.
            Drag(x, y, x, y);
        }

        public void Drag(int x0, int y0, int x1, int y1)
        {
            // The protected handlers are called directly, so no real input or focus is needed.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x0, y0, 0));
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x1, y1, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
        }

        public void Key(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }
    }

    /// <summary>Draws last and keeps a copy of what the map drew before it.</summary>
    private sealed class ProbeLayer : MapGraphicLayer
    {
        /// <summary>
        /// Replaced at each draw, so it holds the last refresh.
        /// </summary>
        public Bitmap Picture;

        public ProbeLayer() : base("probe") { }

        protected override void Draw(Display display)
        {
            Picture = display.GetBitmap(display.ClientRectangle);
        }
    }

    [Fact]
    public void ShowsTheServiceWithExtentScalePanZoomAndRotation()
    {
        Assert.True(m_map.IsValid);
        Assert.Equal(3, m_map.MapLayers.Count);
        Assert.Equal("460000, 4980000, 462000, 4981500", m_map.GetExtent().ToString());
        // Scale = 5 m a pixel × 39.37007874 inches a metre × 96 pixels an inch ≈ 18897.64.
        Assert.Equal(5 * 39.37007874 * 96, m_map.Scale, 3);
        // The centre maps to pixel (200, 150); pixel (0, 0) is min X and max Y, since screen y
        // grows downward.
        Assert.Equal(new System.Drawing.Point(200, 150), m_map.ToClient(new Coordinate(461000, 4980750)));
        Assert.Equal(new Coordinate(460000, 4981500), m_map.ToMap(0, 0));
        // The middle 1000 × 750 m is 200 × 150 px starting at (100, 75).
        Assert.Equal(new Rectangle(100, 75, 200, 150), m_map.ToClient(Extent(460500, 4980375, 461500, 4981125)));

        // Pan(100, 0) moves the view 100 px × 5 m = 500 m toward larger X.
        m_map.Pan(100, 0);
        Assert.Equal(460500, m_map.GetExtent().MinX, 6);
        m_map.CenterAt(new Coordinate(461000, 4980750));
        Assert.Equal(460000, m_map.GetExtent().MinX, 6);
        // Halving Scale halves the extent about the same centre, to 1000 × 750 m; multiplying by 4
        // then gives 4000 m, 10 m a pixel.
        m_map.Scale /= 2;
        Assert.Equal("460500, 4980375, 461500, 4981125", m_map.GetExtent().ToString());
        m_map.Scale *= 4;
        Assert.Equal(4000, m_map.GetExtent().Width, 6);

        m_map.RotationAngle = 90;
        // Rotated 90 degrees, the 4000 × 3000 m view's rotated extent is 3000 wide.
        Assert.Equal(3000, m_map.GetRotatedExtent().Width, 6);
        Assert.Equal(new System.Drawing.Point(10, 20), m_map.ToClient(m_map.ToMap(10, 20)));
        // Pixel (200, 0) is 150 px above the centre; at 10 m a pixel and rotated 90 degrees that
        // offset runs along X, 1500 m west.
        Assert.Equal(461000 - 150 * 10, m_map.ToMap(200, 0).X, 6);
    }

    /// <summary>Lets the map's thread and the GPS connection's post to the map.</summary>
    private static void Wait(int milliseconds)
    {
        // Pumping messages lets work posted by other threads run on this one.
        System.Threading.Thread.Sleep(milliseconds);
        Application.DoEvents();
    }

    /// <summary>The GPS display pans the map along the sample track (east, course 90, to 461800, 4980750): the map
    /// draws its layers at the new extent, where the road ends at x 462000, and the arrow points east.</summary>
    [Fact]
    public void GpsDisplayPansTheMapThatDrawsItsLayersAgain()
    {
        // 1000 m over 400 px is 2.5 m a pixel; this first Picture draws before the GPS moves the
        // view.
        m_map.SetExtent(Extent(460000, 4980000, 461000, 4980750));
        m_map.Picture().Dispose();
        using (FileGpsConnection gps = new FileGpsConnection())
        using (GpsDisplay display = new GpsDisplay())
        {
            gps.FileName = "SampleTrack.nmea";
            gps.ReadInterval = 1;
            display.GpsConnection = gps;
            display.Map = m_map;
            gps.Open();
            // Waits up to 250 × 20 ms = 5 s for the position to reach 461800.
            for (int i = 0; i < 250 && (display.Position == null || display.Position.X < 461800); i++)
                Wait(20);
            // 461800 - 500: the 1000 m wide view is centred on the GPS position.
            Assert.Equal(461300, m_map.GetExtent().MinX, 0);
            using (Bitmap picture = m_map.Picture())
            {
                // x 270 is 461300 + 270 × 2.5 = 461975, just short of the road's end at 462000; x
                // 300 is 462050, beyond it.
                Assert.True(picture.GetPixel(270, 150).R < 128, "road");
                Assert.True(picture.GetPixel(300, 150).R > 200, "beyond the road");
                // The arrow is centred at (200, 150); a red pixel 6 px east and a dark one 6 px
                // west show it points east.
                Color tip = picture.GetPixel(206, 150), tail = picture.GetPixel(194, 150);
                Assert.True(tip.R > 200 && tip.G < 100, "tip " + tip);
                Assert.True(tail.R < 128, "tail " + tail);
            }
        }
    }

    /// <summary>With threaded drawing, a map panned by a map action draws its layers at the new extent.</summary>
    [Fact]
    public void ThreadedMapDrawsItsLayersAtTheExtentAMapActionSets()
    {
        m_map.UseThreadedDrawing = true;
        // Pixel x 200 is 461000, First Avenue, at 5 m a pixel.
        Assert.True(m_map.Picture().GetPixel(200, 50).R < 128, "First Avenue");
        m_map.CurrentMapAction = new PanMapAction();
        // A 100 px drag to the left pans 500 m toward larger X, so First Avenue moves to pixel
        // 100.
        m_map.Drag(200, 150, 100, 150);
        using (Bitmap picture = m_map.Picture())
        {
            Assert.True(picture.GetPixel(100, 50).R < 128, "First Avenue panned");
            Assert.True(picture.GetPixel(200, 50).R > 200, "parcel");
        }
    }

    [Fact]
    public void MapActionsPanZoomAndSelect()
    {
        m_map.CurrentMapAction = new PanMapAction();
        m_map.Drag(200, 150, 100, 150);
        Assert.Equal(460500, m_map.GetExtent().MinX, 6);

        m_map.CurrentMapAction = new ZoomInMapAction();
        // The box covers pixels 100 to 299, half the 400 px view, so the width halves from 2000 to
        // 1000 m; zooming out with the same box doubles it back.
        m_map.Drag(100, 75, 299, 224);
        Assert.Equal(1000, m_map.GetExtent().Width, 6);

        m_map.CurrentMapAction = new ZoomOutMapAction();
        m_map.Drag(100, 75, 299, 224);
        Assert.Equal(2000, m_map.GetExtent().Width, 6);

        RockerPanZoomMapAction rocker = new RockerPanZoomMapAction();
        m_map.CurrentMapAction = rocker;
        double centerX = m_map.GetExtent().XCenter;
        // At this width the Right key moves the centre 1000 m east.
        m_map.Key(Keys.Right);
        Assert.Equal(centerX + 1000, m_map.GetExtent().XCenter, 6);
        // Reading Handle forces the window to exist before the rocker's zoom starts.
        Assert.NotEqual(IntPtr.Zero, m_map.Handle);
        rocker.StartZoomAction(RockerZoomType.ZoomIn);
        rocker.StartZoomAction(RockerZoomType.ZoomIn);
        // Two zoom-in steps and FinishZoom take the width from 2000 to 1400 m.
        rocker.FinishZoom();
        Assert.Equal(1400, m_map.GetExtent().Width, 6);
        m_map.SetExtent(Extent(460000, 4980000, 462000, 4981500));

        SelectionMapAction selection = new SelectionMapAction();
        selection.SelectionGraphicLayer = new SelectionGraphicLayer();
        m_map.MapGraphicLayers.Add(selection.SelectionGraphicLayer);
        m_map.CurrentMapAction = selection;
        // The hydrant at 460600, 4980600 is pixel (120, 180); a click 1 px off still selects it
        // and the parcel under it.
        System.Drawing.Point hydrant = m_map.ToClient(new Coordinate(460600, 4980600));
        m_map.Click(hydrant.X + 1, hydrant.Y);
        Assert.Equal(new[] { "Hydrants", "Parcels" }, Array.ConvertAll(new System.Collections.Generic.List<FeatureDataTable>(selection.SelectedFeatures).ToArray(), t => t.FeatureLayer.Name));
        Assert.Equal(1, selection.SelectedFeatures[0].Rows[0]["OBJECTID"]);
        Assert.Equal("Smith", selection.SelectedFeatures[1].Rows[0]["OWNER"]);
        Assert.Equal(2, selection.SelectionGraphicLayer.SelectedGeometries.Count);

        // A box over the left half selects in three tables, with 1, 2 and 2 rows.
        m_map.Drag(0, 0, 199, 299);
        Assert.Equal(new[] { 1, 2, 2 }, Array.ConvertAll(new System.Collections.Generic.List<FeatureDataTable>(selection.SelectedFeatures).ToArray(), t => t.Rows.Count));
    }

    [Fact]
    public void SketchToolsAddInsertMoveDeleteAndSnapVertices()
    {
        SketchGraphicLayer sketch = new SketchGraphicLayer();
        m_map.MapGraphicLayers.Add(sketch);
        Polyline line = new Polyline();
        sketch.Geometry = line;

        m_map.CurrentMapAction = new AddVertexSketchTool();
        m_map.Click(20, 150);
        m_map.Click(100, 150);
        // Pixels 20 and 100 on row 150 are x 460100 and 460500 at y 4980750.
        Assert.Equal(new Coordinate(460100, 4980750), line.Parts[0][0]);
        Assert.Equal(2, line.Parts[0].Count);

        m_map.CurrentMapAction = new InsertVertexSketchTool();
        // A click 1 px off the segment at pixel 60 inserts a vertex at x 460300, between the two.
        m_map.Click(60, 151);
        Assert.Equal(new Coordinate(460300, 4980750), line.Parts[0][1]);

        m_map.CurrentMapAction = new MoveVertexSketchTool();
        // MoveVertex takes two clicks: the first picks the vertex near (60, 150) and the second
        // drops it at (60, 100), which is y 4981000.
        m_map.Click(61, 150);
        m_map.Click(60, 100);
        Assert.Equal(new Coordinate(460300, 4981000), line.Parts[0][1]);

        m_map.CurrentMapAction = new DeleteVertexSketchTool();
        // Deleting the moved vertex leaves 2, the second now the old end at 460500.
        m_map.Click(59, 101);
        Assert.Equal(2, line.Parts[0].Count);
        Assert.Equal(new Coordinate(460500, 4980750), line.Parts[0][1]);

        // snapping to the edges of the road layer (First Avenue runs along x = 461000)
        SnappingAgent roads = new SnappingAgent(m_map.MapLayers[1]);
        roads.SnappingType = SnappingType.Edge;
        roads.Active = true;
        m_map.SnappingEnvironment.SnappingAgents.Add(roads);
        m_map.SnappingEnvironment.Active = true;
        m_map.CurrentMapAction = new AddVertexSketchTool();
        // Pixel (203, 60) is x 461015, y 4981200; edge snapping pulls x onto First Avenue at
        // 461000.
        m_map.Click(203, 60);
        Assert.Equal(new Coordinate(461000, 4981200), line.Parts[0][2]);
    }

    [Fact]
    public void MoveVertexSketchToolMovesTheCornerOfAPolygonBuiltWhileItIsActive()
    {
        SketchGraphicLayer sketch = new SketchGraphicLayer();
        m_map.MapGraphicLayers.Add(sketch);
        // The tool is current before the polygon is set and filled, so it must see geometry that
        // changes after it was activated.
        m_map.CurrentMapAction = new MoveVertexSketchTool();
        Polygon square = new Polygon();
        sketch.Geometry = square;
        square.AddCoordinates(GeometryTests.Ring(460100, 4980100, 400, 400));

        // The corner 460100, 4980100 is pixel (20, 280); the second click moves it to pixel 40, x
        // 460200.
        m_map.Click(20, 280);
        m_map.Click(40, 280);
        Assert.Equal(new Coordinate(460200, 4980100), square.Parts[0][0]);
    }

    [Fact]
    public void GraphicLayersDrawTheirSymbolsThroughTheDisplay()
    {
        SelectionGraphicLayer selection = new SelectionGraphicLayer();
        selection.SelectedGeometries.Add(new Polygon(GeometryTests.Ring(460100, 4980100, 400, 400)));
        ProbeLayer probe = new ProbeLayer();
        // The probe is added before the selection layer, yet its copy shows the selection colour,
        // so earlier entries in MapGraphicLayers draw later.
        m_map.MapGraphicLayers.Add(probe);
        m_map.MapGraphicLayers.Add(selection);
        m_map.Refresh();

        // (40, 260) lies inside the selected square, pixels 20 to 100 by 200 to 280; (120, 260) is
        // a parcel outside it and (150, 150) a street.
        Color selected = probe.Picture.GetPixel(40, 260);
        Color parcel = probe.Picture.GetPixel(120, 260);
        Color street = probe.Picture.GetPixel(150, 150);
        Assert.True(selected.B > 200 && selected.G > 200 && selected.R < 200, selected.ToString());
        Assert.NotEqual(selected, parcel);
        Assert.True(street.R < 128 && street.G < 128, street.ToString());
    }

    [Fact]
    public void SymbolsReadBackEveryPaintOperationAndStopAtTheirEndTag()
    {
        Symbol symbol = new Symbol();
        symbol.Add(new StrokePaintOperation());
        symbol.Add(new PointPaintOperation());
        System.Text.StringBuilder xml = new System.Text.StringBuilder();
        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xml))
        {
            // A Name element follows Symbol inside Layer, so ReadXml must stop at Symbol's end tag
            // and leave the reader on Name.
            writer.WriteStartElement("Layer");
            writer.WriteStartElement("Symbol");
            symbol.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteElementString("Name", "Hydrants");
            writer.WriteEndElement();
        }

        Symbol read = new Symbol();
        using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml.ToString())))
        {
            reader.ReadStartElement("Layer");
            // ReadXml starts with the reader on the Symbol element.
            read.ReadXml(reader);
            Assert.Equal("Hydrants", reader.ReadElementContentAsString("Name", ""));
        }
        Assert.Equal(new[] { typeof(StrokePaintOperation), typeof(PointPaintOperation) }, Array.ConvertAll(new System.Collections.Generic.List<PaintOperation>(read).ToArray(), op => op.GetType()));
    }

    [Fact]
    public void ScaleBarShowsMetricAndUSCustomaryUnits()
    {
        ScaleBar scaleBar = new ScaleBar();
        scaleBar.Map = m_map;
        scaleBar.UnitSystem = ScaleBarUnitSystem.Metric;
        // Doubling Scale gives 10 m a pixel, where the metric bar uses kilometres.
        m_map.Scale *= 2;
        Assert.Equal(SpatialUnit.Kilometers, scaleBar.SpatialUnit);
        Assert.True(scaleBar.RoundedWidth > 0);
        scaleBar.FixedWidth = true;
        // A 1 px pan changes the map so the bar updates; with FixedWidth its rounded width equals
        // the control's width.
        m_map.Pan(1, 0);
        Assert.Equal(scaleBar.Width, scaleBar.RoundedWidth);
        scaleBar.UnitSystem = ScaleBarUnitSystem.US;
        m_map.Pan(1, 0);
        // In US units at this scale the bar uses yards, and its labels switch to
        // USCustomaryUnitLabels.
        Assert.Equal(SpatialUnit.Yards, scaleBar.SpatialUnit);
        Assert.IsType<USCustomaryUnitLabels>(scaleBar.UnitLabels);
    }
}
