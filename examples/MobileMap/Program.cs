/*
 * Builds a form with a Map under a tool strip, opens a cached MobileService as the map's data
 * source, and ties a ScaleBar and a GpsDisplay to that same map. Each map action gets a tool strip
 * button that makes it current, and its status changes are printed. The GPS file connection only
 * opens once the form is shown. Cleanup runs after Application.Run returns, whether the form was
 * closed by the user or by the timer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace MobileMap
{
    /// <summary>
    /// A small Windows Forms program on the mobile SDK: a Map over the cache of a MobileService
    /// (SampleCache), the pan, zoom in and zoom out map actions on a tool bar, a ScaleBar, and a
    /// GpsDisplay fed by a recorded NMEA file (SampleTrack.nmea). Given a number of seconds as
    /// argument it closes itself after that time and prints what it saw, so it can run headless.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Application.EnableVisualStyles();

            Form form = new Form();
            form.Text = "Mobile map";
            form.ClientSize = new Size(480, 360);
            Map map = new Map();
            map.Dock = DockStyle.Fill;
            ToolStrip tools = new ToolStrip();
            // The filled map is added before the strip because Windows Forms docks from the back
            // of the z-order: the strip, docked to the top by default, claims its band first and
            // the map fills the rest, whereas the reverse order would put the map under the strip.
            form.Controls.Add(map);
            form.Controls.Add(tools);

            MobileService service = new MobileService();
            service.CacheStoragePath = Path.Combine(folder, "SampleCache");
            // The cache is opened before the service joins the map, and the layer count and
            // spatial reference printed below are read with it open.
            service.Open(CacheOpenMode.Open);
            map.DataSources.Add(service);

            foreach (MapAction action in new MapAction[] { new PanMapAction(), new ZoomInMapAction(), new ZoomOutMapAction() })
            {
                // A fresh local per pass gives each button handler its own action; otherwise the
                // handlers could all see one shared loop variable.
                MapAction current = action;
                map.MapActions.Add(current);
                // The button text is ToString with "MapAction" removed, so a string such as
                // PanMapAction would read Pan.
                tools.Items.Add(current.ToString().Replace("MapAction", ""), null, delegate { map.CurrentMapAction = current; });
                current.StatusChanged += delegate(object sender, MapActionStatusChangedEventArgs e)
                {
                    Console.WriteLine("{0}: status {1}", sender, e.StatusId);
                };
            }

            ScaleBar scaleBar = new ScaleBar();
            scaleBar.Map = map;
            FileGpsConnection gps = new FileGpsConnection();
            gps.FileName = Path.Combine(folder, "SampleTrack.nmea");
            gps.ReadInterval = 100;
            gps.GpsError += delegate(object sender, GpsErrorEventArgs e) { Console.WriteLine("GPS error: {0}", e.Exception.Message); };
            GpsDisplay gpsDisplay = new GpsDisplay();
            gpsDisplay.GpsConnection = gps;
            gpsDisplay.Map = map;
            // Opening waits for the Shown event, so reading the track only starts once the window
            // is on screen.
            form.Shown += delegate { gps.Open(); };

            Console.WriteLine("Map {0}: {1} layers, spatial reference {2}", service.ServerMapName, map.MapLayers.Count, map.SpatialReference.Unit.UnitName);
            if (args.Length > 0)
            {
                Timer timer = new Timer();
                // The value is clamped to at least one second: "5" gives 5000 ms, and "0" or a
                // negative number gives 1000 ms, while text that is not a number throws.
                timer.Interval = Math.Max(1, int.Parse(args[0])) * 1000;
                timer.Tick += delegate
                {
                    // Stopping first keeps the tick from firing again while the report runs.
                    timer.Stop();
                    Report(map, scaleBar, gps, gpsDisplay);
                    form.Close();
                };
                timer.Start();
            }
            Application.Run(form);

            // Runs only after the form has closed.
            gps.Close();
            gpsDisplay.Dispose();
            service.Close();
        }

        private static void Report(Map map, ScaleBar scaleBar, FileGpsConnection gps, GpsDisplay gpsDisplay)
        {
            Console.WriteLine("Extent {0}, scale 1:{1:0}", map.GetExtent(), map.Scale);
            // A scale bar without a spatial unit prints an empty unit name.
            Console.WriteLine("Scale bar {0} px, unit {1}", scaleBar.RoundedWidth, scaleBar.SpatialUnit == null ? "" : scaleBar.SpatialUnit.UnitName);
            Console.WriteLine("GPS {0:0.000000}, {1:0.000000}, fix {2}, {3} satellites, speed {4:0.0}, course {5:0}",
                gps.Latitude, gps.Longitude, gps.FixStatus, gps.FixSatelliteCount, gps.Speed, gps.Course);
            Console.WriteLine("GPS position on the map {0}", gpsDisplay.Position);
            // The extent is printed again after centering, so the move to the GPS position shows
            // in the output.
            map.CenterAt(gpsDisplay.Position);
            Console.WriteLine("Centered at the GPS position: {0}", map.GetExtent());
        }
    }
}
