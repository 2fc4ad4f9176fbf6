/*
 * UI tests of the sample town project's tasks, all run against one application that the
 * TownApplication fixture starts once and shares through the "Town" collection. They cover map
 * zoom, pan, full extent and layer visibility, zooming around a tapped point, identify and the
 * work list, collecting a point, GPS from an NMEA track, and the network and battery status pages.
 * Each test drives pages the way a user would, but by calling their private handlers and fields
 * through AppHost.Call and AppHost.Field inside app.Run. xUnit creates a new TaskTests instance
 * for each test, and its constructor first returns navigation to the task list. Because the
 * application is shared, the state one test leaves behind, such as the map extent or the work
 * list, is still there for the next test, and some tests put things back (Roads visibility, GPS).
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Status;
using ESRI.ArcGIS.Mobile.Geometries;
using Xunit;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Tests
{
    /// <summary>The application started once over the sample town project (which opens by itself).</summary>
    public sealed class TownApplication : IDisposable
    {
        /// <summary>
        /// Started in the constructor and shared by every test in the collection.
        /// </summary>
        internal readonly AppHost App;

        /// <summary>
        /// xUnit builds this once, before the first test in the collection. It returns only after
        /// the project has opened by itself and its task list is visible.
        /// </summary>
        public TownApplication()
        {
            AppHost.PrepareProjects("Town");
            App = new AppHost();
            App.WaitFor(() => ProjectManager.Project != null && ProjectManager.Project.IsInitialized && ProjectManager.Project.TasksPage.Visible);
        }

        /// <summary>
        /// Called after the last test in the collection; AppHost.Dispose exits the application and
        /// waits for its thread.
        /// </summary>
        public void Dispose()
        {
            App.Dispose();
        }
    }

    /// <summary>
    /// Ties the TownApplication fixture to the name "Town", so that ProjectFileTests and TaskTests
    /// get the same instance.
    /// </summary>
    [CollectionDefinition("Town")]
    public class TownCollection : ICollectionFixture<TownApplication>
    {
    }

    [Collection("Town")]
    public class TaskTests
    {
        private readonly AppHost app;

        public TaskTests(TownApplication town)
        {
            app = town.App;
            // Gives every test the same starting page, whatever page the previous test left open.
            app.Run(() => Flow.GoBack(ProjectManager.Project.TasksPage));
        }

        /// <summary>
        /// Read each time it is used, so it is used only inside app.Run, on the UI thread.
        /// </summary>
        private static Map Map
        {
            get { return ProjectManager.Project.MapPage.Map; }
        }

        /// <summary>
        /// Returns the first task of type T in project order, and throws if there is none.
        /// </summary>
        private static T Task<T>()
        {
            foreach (ITask task in ProjectManager.Project.Tasks)
                if (task is T)
                    return (T)task;
            throw new InvalidOperationException();
        }

        /// <summary>Taps the map at a map coordinate.</summary>
        private static void Tap(double x, double y)
        {
            // Converts the map coordinate to client pixels; the press and the release both come at
            // that point, with no move between them.
            System.Drawing.Point point = Map.ToClient(new Coordinate(x, y));
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
            AppHost.Call(Map, "OnMouseDown", e);
            AppHost.Call(Map, "OnMouseUp", e);
        }

        [Fact]
        public void MapPage_ZoomsPansGoesToFullExtentAndHidesLayers()
        {
            MapPage page = ProjectManager.Project.MapPage;
            app.Run(() => Flow.GoForward(page));
            // The scale when the page opens; it is the baseline the zoom is compared against.
            double fullScale = app.Run(() => Map.Scale);

            // Zoom in: the rocker zoom, one step with the action key, then Done.
            double zoomedScale = app.Run(() =>
            {
                // The zoom is armed from the menu, one step is taken with the Return key, and
                // RockerZoomDoneClick ends the rocker mode.
                AppHost.Field<MenuItem>(page, "ZoomInMenuItem").PerformClick();
                AppHost.Call(Map, "OnKeyDown", new KeyEventArgs(Keys.Return));
                AppHost.Call(Map, "OnKeyUp", new KeyEventArgs(Keys.Return));
                AppHost.Call(page, "RockerZoomDoneClick", null, EventArgs.Empty);
                return Map.Scale;
            });
            Assert.True(zoomedScale < fullScale);

            // Pan: a drag moves the extent and keeps the scale.
            Envelope before = app.Run(() => Map.GetExtent());
            Envelope after = app.Run(() =>
            {
                // A drag from (100,100) to (150,120), which is 50 pixels right and 20 down.
                AppHost.Call(Map, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
                AppHost.Call(Map, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 150, 120, 0));
                AppHost.Call(Map, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 150, 120, 0));
                return Map.GetExtent();
            });
            // The drag pulls the map right and down, so the extent moves left and up: MinX becomes
            // smaller and MaxY becomes larger.
            Assert.True(after.MinX < before.MinX && after.MaxY > before.MaxY);
            // Compared to three decimal places.
            Assert.Equal(zoomedScale, app.Run(() => Map.Scale), 3);

            app.Run(() => AppHost.Field<MenuItem>(page, "ZoomFullExtentMenuItem").PerformClick());
            // After full extent, the view covers the whole full extent.
            Assert.True(app.Run(() => Map.GetExtent().Contains(Map.GetFullExtent())));

            // Layer visibility: unchecking Roads on the layer page hides it on the map.
            app.Post(() => AppHost.Field<MenuItem>(page, "LayerVisibilityMenuItem").PerformClick());
            app.WaitFor(() => app.Top is VisibleLayerListPage);
            app.Run(() =>
            {
                Form layers = app.Top;
                ListView list = AppHost.Field<ListView>(layers, "LayerList");
                foreach (ListViewItem item in list.Items)
                    item.Checked = item.Text != "Roads";
                AppHost.Call(layers, "LeftSoftKeyClick", null, EventArgs.Empty);
            });
            Assert.False(app.Run(() => Map.MapLayers["Roads"].Visible));
            Assert.True(app.Run(() => Map.MapLayers["Hydrants"].Visible));
            // Puts Roads back for the other tests that share the map.
            app.Run(() => Map.MapLayers["Roads"].Visible = true);
        }

        [Fact]
        public void MapPage_ZoomInOrOut_ThenATapZoomsAroundTheTappedPoint()
        {
            MapPage page = ProjectManager.Project.MapPage;
            app.Run(() => Flow.GoForward(page));
            // Starting from full extent means that zooming in and then out should end at the same
            // scale.
            app.Run(() => AppHost.Field<MenuItem>(page, "ZoomFullExtentMenuItem").PerformClick());
            double fullScale = app.Run(() => Map.Scale);
            // Zooming in halves the scale and zooming out doubles it. For example, a scale of 1000
            // goes to 500 and then back to 1000, which the final check compares against.
            foreach (string zoom in new[] { "ZoomInMenuItem", "ZoomOutMenuItem" })
            {
                double scale = app.Run(() => Map.Scale);
                Envelope extent = app.Run(() =>
                {
                    AppHost.Field<MenuItem>(page, zoom).PerformClick();
                    Tap(460600, 4980600);
                    return Map.GetExtent();
                });
                Assert.Equal(zoom == "ZoomInMenuItem" ? scale / 2 : scale * 2, app.Run(() => Map.Scale), 3);
                // The new center must lie within a fiftieth of the extent's width of the tapped
                // point (and of its height for y).
                Assert.InRange(extent.XCenter, 460600 - extent.Width / 50, 460600 + extent.Width / 50);
                Assert.InRange(extent.YCenter, 4980600 - extent.Height / 50, 4980600 + extent.Height / 50);
            }
            Assert.Equal(fullScale, app.Run(() => Map.Scale), 3);
        }

        [Fact]
        public void Identify_ListsTheFeaturesAtAPoint_ShowsAttributes_AndAddsToTheWorkList()
        {
            app.Run(() => Flow.GoForward(ProjectManager.Project.MapPage));
            app.Run(() => AppHost.Field<MenuItem>(ProjectManager.Project.MapPage, "IdentifyMenuItem").PerformClick());
            app.Run(() => Tap(460600, 4980600));
            app.WaitFor(() => app.Top is IdentifyResultsPage);
            Form results = app.Top;
            // Hydrant 1 and the parcel under it.
            app.WaitFor(() => AppHost.Texts(results).Contains("features identified"));
            Assert.Contains("[2 features identified]", app.Run(() => AppHost.Texts(results)));
            // Ascending, before any sort was chosen, keeps the list.
            app.Run(() => AppHost.Call(results, "AscendingMenuItemClick", null, EventArgs.Empty));
            Assert.Contains("[2 features identified]", app.Run(() => AppHost.Texts(results)));

            app.Run(() => AppHost.Call(results, "ViewAttributesMenuItemClick", null, EventArgs.Empty));
            Assert.Contains("[Hydrant 1]", app.Run(() => AppHost.Texts(app.Top)));
            app.Run(() => Flow.GoBack());

            // Adds the selected result to the work list, which then shows one feature.
            app.Run(() => AppHost.Call(results, "SelectedFeatureMenuItemClick", null, EventArgs.Empty));
            FeatureListPage workList = Task<FeatureListPage>();
            app.Run(() => Flow.GoForward(workList));
            Assert.Contains("[1 features]", app.Run(() => AppHost.Texts(workList)));
        }

        [Fact]
        public void Collect_APointSketchedOnTheMapOpensItsAttributes()
        {
            // Opening the module leads to CollectFeaturesPage, which the next line waits for.
            app.Run(() => Flow.GoForward(Task<CollectFeaturesModule>()));
            app.WaitFor(() => app.Top is CollectFeaturesPage);
            app.Run(() =>
            {
                EsriTreeView types = AppHost.Field<EsriTreeView>(app.Top, "ListView");
                // Only the editable layers are offered.
                Assert.Equal(2, types.Nodes.Count);
                // Selecting the first node and activating it starts a sketch on the map.
                types.SelectedNode = types.Nodes[0];
                AppHost.Call(app.Top, "ListView_ItemActivated", null, EventArgs.Empty);
            });
            // The tap puts the point at this map coordinate. Clicking the map page's first menu
            // item after it leads to EditAttributesPage.
            app.Run(() => Tap(461500, 4980500));
            app.Run(() => ProjectManager.Project.MapPage.Menu.MenuItems[0].PerformClick());
            app.WaitFor(() => app.Top is EditAttributesPage);
            Assert.Contains("[NAME]", app.Run(() => AppHost.Texts(app.Top)));
            // Leaves the attributes page through its right soft key.
            app.Run(() => AppHost.Call(app.Top, "RightSoftKey_Click", null, EventArgs.Empty));
        }

        [Fact]
        public void Gps_PositionsFromTheNmeaTrackShowOnTheGpsStatusPage()
        {
            app.Run(() => Flow.GoForward(Task<StatusMenuPage>()));
            // Activating the status menu's selected item leads to GpsStatusPage.
            app.Run(() => AppHost.Call(app.Top, "ListViewItemActivated", null, EventArgs.Empty));
            app.WaitFor(() => app.Top is GpsStatusPage);
            // StartGps must report success before any position can appear.
            app.Run(() => Assert.True(GpsStatusPage.StartGps(true)));
            // Waits for the first position from the track to reach the page.
            app.WaitFor(() => AppHost.Texts(app.Top).Contains("Latitude:34.05"));
            string texts = app.Run(() => AppHost.Texts(app.Top));
            Assert.Contains("Longitude:-117.1", texts);
            Assert.Contains("Satellites:8", texts);
            // Stops the GPS so that it is not left running in the shared application.
            app.Run(() => GpsStatusPage.StopGps());
        }

        [Fact]
        public void StatusPages_ShowTheDevicesNetworkAndBatteryFromItsSettings()
        {
            // The page is built on the UI thread, inside the Run call, and pushed directly rather
            // than reached through a menu.
            app.Run(() => Flow.GoForward(new NetworkStatusPage()));
            Assert.Contains("[Network connections][Office network][Guest network]", app.Run(() => AppHost.Texts(app.Top)));
            app.Run(() => Flow.GoBack());

            BatteryStatusPage battery = app.Run(() => new BatteryStatusPage());
            app.Run(() => Flow.GoForward(battery));
            // The page fills itself when the device activates it.
            app.Run(() => AppHost.Call(battery, "OnActivated", EventArgs.Empty));
            string texts = app.Run(() => AppHost.Texts(battery));
            Assert.Contains("[Battery state][Low][Battery strength][Very low]", texts);
            // The battery page shows no backup battery line.
            Assert.DoesNotContain("Backup battery", texts);
        }
    }
}
