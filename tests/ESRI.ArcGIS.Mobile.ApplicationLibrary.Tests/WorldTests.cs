/*
 * Drives the mobile application end to end through an AppHost against a local test server,
 * reaching pages, fields and handlers that are not public through AppHost's reflection helpers.
 * Every UI access goes through app.Run or app.Post on the application's thread, and app.WaitFor
 * polls until a page or state appears, so each helper returns only once the page it leads to is on
 * top. The first test takes one World project through Get Data, search, edit, collect (sketched
 * and by GPS), delete, Post Updates offline and online, and a second Get Data, checking the cache
 * and the server's store document along the way. The second test adds a date field with a domain
 * and checks that saving an out-of-range date fails and keeps the attributes page open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Status;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Tests;
using Xunit;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Tests
{
    /// <summary>The shipped World project over the mobile server stand-in (a fresh copy of the sample store).</summary>
    public class WorldTests
    {
        /// <summary>
        /// Looked up again on each read, so it follows whichever project ProjectManager holds at
        /// that moment; the tests read it inside app.Run, on the application's thread.
        /// </summary>
        private static FeatureLayer Cities
        {
            get { return ProjectManager.Project.FindFeatureLayer("Cities"); }
        }

        /// <summary>Starts the modal action, waits for its message box, clicks the button and returns the message.</summary>
        private static string MessageOf(AppHost app, Action action, string button = "OK")
        {
            // Queued with Post rather than Run, because the action opens a modal box that would
            // block until closed; the box is then found by polling.
            app.Post(action);
            Form box = null;
            // The assignment inside the predicate keeps the form that matched, so the click below
            // goes to that same box; it is matched by type name because the form's class is not
            // referenced here.
            app.WaitFor(() => (box = app.Top) != null && box.GetType().Name == "MessageBoxForm");
            return app.Run(() =>
            {
                // The text is read before the click, because the click closes the box.
                string text = AppHost.Field<string>(box, "msgbox_text");
                Click(box, button);
                return text;
            });
        }

        private static void Click(Form box, string button)
        {
            // Captions are compared with their ampersands removed, so "&Yes" matches "Yes"; every
            // matching button is clicked, and if none matches nothing happens.
            foreach (Control control in box.Controls)
                if (control is Button && control.Text.Replace("&", "") == button)
                    ((Button)control).PerformClick();
        }

        /// <summary>Locates a new city (collect task, first feature type) and returns its attributes page: sketched on the
        /// map, or with the GPS open averaged from its positions (Enter starts, and after the layer's minimum stops it).</summary>
        private static Form Collect(AppHost app)
        {
            app.Run(() =>
            {
                // Going back to the tasks page first makes the collect task open from a known
                // page, whatever was on top before.
                Flow.GoBack(ProjectManager.Project.TasksPage);
                foreach (ITask task in ProjectManager.Project.Tasks)
                    if (task is CollectFeaturesModule)
                        Flow.GoForward((CollectFeaturesModule)task);
            });
            app.WaitFor(() => app.Top is CollectFeaturesPage);
            app.Run(() =>
            {
                EsriTreeView types = AppHost.Field<EsriTreeView>(app.Top, "ListView");
                // When the first node has children, its first child is the type chosen; otherwise
                // the first node is chosen itself.
                types.SelectedNode = types.Nodes[0].Nodes.Count > 0 ? types.Nodes[0].Nodes[0] : types.Nodes[0];
                // The activation handler is called directly, as a user's activation would call it;
                // the map's point input is used next.
                AppHost.Call(app.Top, "ListView_ItemActivated", null, EventArgs.Empty);
            });
            Map map = ProjectManager.Project.MapPage.Map;
            // The GPS state picks the path: with the connection open the point is averaged from
            // GPS positions, otherwise it is placed by clicking the map.
            if (app.Run(() => ApplicationManager.Gps.Connection.IsOpen))
            {
                // A whole Return press, key down then key up, sent to the map's own key handlers.
                Action enter = () =>
                {
                    AppHost.Call(map, "OnKeyDown", new KeyEventArgs(Keys.Return));
                    AppHost.Call(map, "OnKeyUp", new KeyEventArgs(Keys.Return));
                };
                // The info widget is fetched once and then polled; its Text reports the averaging
                // progress.
                InfoWidget info = app.Run(() => AppHost.Field<InfoWidget>(ProjectManager.Project.MapPage, "m_infoWidget"));
                app.Run(enter);
                // The first Enter starts averaging; the wait ends when the widget reports 5 of 5
                // positions, and only then does the second Enter stop it.
                app.WaitFor(() => info.Text == "Averaging: 5 of 5 positions");
                app.Run(enter);
                Assert.Equal("GPS averaging of the point is finished.", app.Run(() => info.Text));
            }
            else
                app.Run(() =>
                {
                    // The map coordinate (10, 10) is turned into client pixels so the simulated
                    // click lands on it; down followed by up makes a single click.
                    System.Drawing.Point point = map.ToClient(new Coordinate(10, 10));
                    MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
                    AppHost.Call(map, "OnMouseDown", e);
                    AppHost.Call(map, "OnMouseUp", e);
                });
            // The map page's first menu item accepts the located point and leads to the attributes
            // page.
            app.Run(() => ProjectManager.Project.MapPage.Menu.MenuItems[0].PerformClick());
            app.WaitFor(() => app.Top is EditAttributesPage);
            return app.Top;
        }

        /// <summary>Types the name and population into the attributes page and returns its Save.</summary>
        private static Action Fill(AppHost app, Form page, string name, string population)
        {
            app.Run(() =>
            {
                // Each EsriTextBox in the dynamic panel gets the population when it is in Numeric
                // mode and the name otherwise; other controls, such as a date picker, are left as
                // they are.
                foreach (Control control in AppHost.Field<Control>(page, "DynamicPanel").Controls)
                {
                    EsriTextBox box = control as EsriTextBox;
                    if (box != null)
                        box.Text = box.Mode == EsriTextBoxMode.Numeric ? population : name;
                }
            });
            // Save is returned rather than run, so the caller picks app.Run when it closes the
            // page or MessageOf when it raises a message box.
            return () => AppHost.Call(page, "LeftSoftKeyClick", null, EventArgs.Empty);
        }

        /// <summary>Picks the area on the Get Data area page: 0 the entire map, 2 a location chosen on the map.</summary>
        private static void ChooseArea(AppHost app, int index)
        {
            // The step before opens the area page, so this waits for it before selecting.
            app.WaitFor(() => app.Top is RefreshAreaMenuPage);
            app.Run(() =>
            {
                EsriListView areas = AppHost.Field<EsriListView>(app.Top, "m_listView");
                // The index selects the area entry, 0 for the entire map and 2 for a location on
                // the map; the activation handler then acts on that selection.
                areas.SelectedIndex = index;
                AppHost.Call(app.Top, "OnItemActivated", EventArgs.Empty);
            });
        }

        [Fact]
        public void World_GetsData_SearchesAndEdits_CollectsWithinTheDomains_Deletes_AndPostsToTheServer()
        {
            // Each test gets its own server over a fresh store, disposed when the test ends.
            using (StandInServer server = new StandInServer())
            {
                AppHost.PrepareProjects(null);
                string folder = Directory.CreateDirectory(Path.Combine(AppHost.Projects, "World")).FullName;
                string shipped = File.ReadAllText(Path.Combine(AppHost.Bin, "../../../../../web/mobile/Projects/World/World.amp"));
                // The shipped project file names a fixed server address; it is replaced with this
                // server's Url so the application talks to the test's server.
                File.WriteAllText(Path.Combine(folder, "World.amp"), shipped.Replace("http://127.0.0.1:8080", server.Url));
                // The project is in place before the application starts, so it is opened at launch
                // and its empty cache triggers the question below.
                using (AppHost app = new AppHost())
                {
                    // The new project's empty cache: the application offers Get Data; Yes, both layers, the entire map.
                    Form question = null;
                    app.WaitFor(() => (question = app.Top) != null && question.GetType().Name == "MessageBoxForm");
                    Assert.Equal("Get data", app.Run(() => question.Text));
                    app.Run(() => Click(question, "Yes"));
                    // The layers page must also be Enabled before its soft key is used.
                    app.WaitFor(() => app.Top is GetDataLayersPage && app.Top.Enabled);
                    // AppHost.Texts gives the page's texts in brackets; both layer names must
                    // appear, Cities then Countries.
                    Assert.Contains("[Cities][Countries]", app.Run(() => AppHost.Texts(app.Top)));
                    app.Run(() => AppHost.Call(app.Top, "RightSoftKeyClick", null, EventArgs.Empty));
                    ChooseArea(app, 0);
                    SynchronizePage sync = app.Run(() => ProjectManager.Project.SynchronizePage);
                    // LastGetDataTime moves off DateTime.MinValue only once a Get Data run
                    // finishes, so this waits for the download.
                    app.WaitFor(() => sync.State.LastGetDataTime != DateTime.MinValue);
                    Assert.Null(app.Run(() => sync.State.LastGetDataErrors));
                    // The full-extent download holds 4 cities and 2 countries, the baseline for
                    // the counts that follow.
                    Assert.Equal(4, app.Run(() => Cities.GetFeatureCount()));
                    Assert.Equal(2, app.Run(() => ProjectManager.Project.FindFeatureLayer("Countries").GetFeatureCount()));

                    // Search, from the project's task list: the cities with an "a", then (a second search) those named Paris.
                    app.Run(() => Flow.GoBack(ProjectManager.Project.TasksPage));
                    app.WaitFor(() => ProjectManager.Project.TasksPage.Visible);
                    app.Run(() =>
                    {
                        // Every SearchFeaturesModule among the tasks gets its page set up on
                        // Cities, opened and run with "a", all in one step on the application's
                        // thread.
                        foreach (ITask task in ProjectManager.Project.Tasks)
                        {
                            SearchFeaturesModule search = task as SearchFeaturesModule;
                            if (search == null)
                                continue;
                            search.SearchFeaturesPage.SetupSearch(Cities, null);
                            Flow.GoForward(search.SearchFeaturesPage);
                            AppHost.Field<EsriTextBox>(search.SearchFeaturesPage, "SearchText").Text = "a";
                            AppHost.Call(search.SearchFeaturesPage, "FindClick", null, EventArgs.Empty);
                        }
                    });
                    // Three of the four downloaded cities contain an "a".
                    Assert.Contains("[3 features found]", app.Run(() => AppHost.Texts(app.Top)));
                    app.Run(() =>
                    {
                        AppHost.Field<EsriTextBox>(app.Top, "SearchText").Text = "Paris";
                        AppHost.Call(app.Top, "FindClick", null, EventArgs.Empty);
                    });
                    // The second search on the same page replaces the results, leaving only Paris.
                    Assert.Contains("[1 features found]", app.Run(() => AppHost.Texts(app.Top)));

                    // Edit the found city: its population is saved into the cache; it goes on the work list too.
                    Form results = app.Top;
                    app.Run(() =>
                    {
                        AppHost.Field<EsriListView>(results, "ListView").SelectedIndex = 0;
                        // Adding Paris to the work list before editing it makes it the entry at
                        // index 0 that the delete step uses.
                        AppHost.Call(results, "AddSelectedItemMenuItemClick", null, EventArgs.Empty);
                        AppHost.Call(results, "EditAttributesMenuItemClick", null, EventArgs.Empty);
                    });
                    app.Run(Fill(app, app.Top, "Paris", "2200000"));
                    // The cached population comes back as a number, not the typed string.
                    Assert.Equal(2200000, app.Run(() => Cities.GetDataTable(new QueryFilter("NAME = 'Paris'", true)).Rows[0]["POP"]));

                    // Collect: Population cleared, no number, then out of its domain: Save warns with the range and the page
                    // stays; then a valid city is kept.
                    Form page = Collect(app);
                    // Empty, non-numeric and out-of-range input all give the same range message;
                    // the page stays open and the count stays at 4.
                    foreach (string population in new[] { "", "-", "150000000" })
                    {
                        Assert.Equal("Enter a value between 0 and 100000000.", MessageOf(app, Fill(app, page, "Testville", population)));
                        Assert.True(app.Run(() => page.Visible));
                        Assert.Equal(4, app.Run(() => Cities.GetFeatureCount()));
                    }
                    // A valid population saves with no message box, so plain Run is used; the
                    // cache now holds 5 cities.
                    app.Run(Fill(app, page, "Testville", "2800000"));
                    Assert.Equal(2800000, app.Run(() => Cities.GetDataTable(new QueryFilter("NAME = 'Testville'", true)).Rows[0]["POP"]));
                    // View collected features (from the collect page): the new city and the edited Paris; the new one opens.
                    app.Run(() => AppHost.Call(app.Top, "ViewCollectedFeaturesMenuItemClick", null, EventArgs.Empty));
                    // The collected list holds two features: the new Testville and the edited
                    // Paris.
                    Assert.Contains("[2 features collected]", app.Run(() => AppHost.Texts(app.Top)));
                    app.Run(() =>
                    {
                        EsriListView collected = AppHost.Field<EsriListView>(app.Top, "ListView");
                        // The order of the list is not relied on; Testville is selected by its
                        // display name.
                        for (int i = 0; i < collected.Items.Count; i++)
                            if (((Feature)collected.Items[i]).DisplayName == "Testville")
                                collected.SelectedIndex = i;
                        AppHost.Call(app.Top, "ListViewItemActivated", null, EventArgs.Empty);
                    });
                    Assert.Contains("[Testville]", app.Run(() => AppHost.Texts(app.Top)));
                    // Collect with the GPS (the recorded track, in Redlands): the averaged position is the city's.
                    app.Run(() => Assert.True(GpsStatusPage.StartGps(true)));
                    app.Run(Fill(app, Collect(app), "Gpsville", "10"));
                    app.Run(() => GpsStatusPage.StopGps());
                    // The shape is read from the cached row as a Point; its coordinates must fall
                    // inside a small box around the recorded track.
                    Point gpsville = app.Run(() => (Point)Cities.GetDataTable(new QueryFilter("NAME = 'Gpsville'", true)).Rows[0]["Shape"]);
                    Assert.InRange(gpsville.Coordinate.X, -117.3, -117.1);
                    Assert.InRange(gpsville.Coordinate.Y, 34.0, 34.1);

                    // Delete: Paris, from the work list (confirmed).
                    FeatureListPage workList = app.Run(() => ProjectManager.Project.FeatureListPage);
                    app.Run(() =>
                    {
                        Flow.GoBack(ProjectManager.Project.TasksPage);
                        Flow.GoForward(workList);
                        // Index 0 is Paris, the first feature added to the work list.
                        AppHost.Field<EsriListView>(workList, "ListView").SelectedIndex = 0;
                    });
                    Assert.Equal("Delete this feature?", MessageOf(app, () => AppHost.Call(workList, "DeleteFeatureMenuItemClick", null, EventArgs.Empty), "Yes"));
                    // The cache held 6 cities (4, plus Testville and Gpsville); with Paris deleted
                    // the count settles at 5.
                    app.WaitFor(() => Cities.GetFeatureCount() == 5);

                    // Post Updates with the server offline: the error is kept and shown by View errors.
                    GisServer.ServerStore.Open().UpdateState(state => state.Online = false);
                    app.Run(() =>
                    {
                        Flow.GoForward(sync);
                        AppHost.Call(sync, "PostUpdates");
                    });
                    // Errors are read only after synchronizing has ended.
                    app.WaitFor(() => !sync.IsSynchronizing);
                    Assert.NotNull(app.Run(() => sync.State.LastPostUpdatesErrors));
                    app.Run(() => AppHost.Call(sync, "ViewPostUpdatesErrorsLinkLabelClick", null, EventArgs.Empty));
                    // The errors page shows exactly the error text kept in the synchronize state.
                    Assert.Equal(app.Run(() => sync.State.LastPostUpdatesErrors), app.Run(() => AppHost.Field<TextBox>(app.Top, "ErrorsTextBox").Text));
                    app.Run(() => Flow.GoBack());

                    // Online again: the server's store holds the new cities and no longer Paris.
                    GisServer.ServerStore.Open().UpdateState(state => state.Online = true);
                    app.Run(() => AppHost.Call(sync, "PostUpdates"));
                    app.WaitFor(() => !sync.IsSynchronizing);
                    Assert.Null(app.Run(() => sync.State.LastPostUpdatesErrors));
                    // A successful post leaves Cities with no pending edits.
                    Assert.False(app.Run(() => Cities.HasEdits));
                    // The server store's map document is read as text to check which city names it
                    // now holds.
                    string document = File.ReadAllText(Path.Combine(server.Store.Folder, "input", "World.mxd"));
                    Assert.Contains("<value>Testville</value>", document);
                    Assert.Contains("<value>Gpsville</value>", document);
                    Assert.DoesNotContain("<value>Paris</value>", document);

                    // Get Data again, for the map's extent chosen on the map (around Europe; accepted with the left key).
                    DateTime last = app.Run(() => sync.State.LastGetDataTime);
                    app.Run(() => AppHost.Call(sync, "GetDataMenuItemClick", null, EventArgs.Empty));
                    app.WaitFor(() => app.Top is GetDataLayersPage && app.Top.Enabled);
                    app.Run(() => AppHost.Call(app.Top, "RightSoftKeyClick", null, EventArgs.Empty));
                    ChooseArea(app, 2);
                    app.Run(() =>
                    {
                        // The map's extent is set first; the first menu item then accepts it as
                        // the area to download.
                        ProjectManager.Project.MapPage.Map.SetExtent(new Envelope(new Coordinate(15, 45), 50, 30));
                        ProjectManager.Project.MapPage.Menu.MenuItems[0].PerformClick();
                    });
                    app.WaitFor(() => sync.State.LastGetDataTime != last && !sync.IsSynchronizing);
                    Assert.Null(app.Run(() => sync.State.LastGetDataErrors));
                    // After the refresh the cache still holds 5 cities.
                    Assert.Equal(5, app.Run(() => Cities.GetFeatureCount()));
                }
            }
        }

        [Fact]
        public void EditAttributes_AValueOutsideItsDomainIsShown_AndThePageStaysOpenUntilSaved()
        {
            // A fresh server store, so the edits to its map document below touch only this test.
            using (StandInServer server = new StandInServer())
            {
                // The cities get a date of a visit, in 2000 to 2030 (its date picker holds to no range).
                string mxd = Path.Combine(server.Store.Folder, "input", "World.mxd");
                // A VISITED date field with a domain is inserted in front of the TYPE field of the
                // World document.
                string document = File.ReadAllText(mxd).Replace("<field name=\"TYPE\"",
                    "<field name=\"VISITED\" type=\"Date\"><domain name=\"Visits\" min=\"36526\" max=\"47848\" /></field><field name=\"TYPE\"");
                // Each feature whose third value is a number gets an empty value appended right
                // after it, so the existing rows carry a blank VISITED.
                File.WriteAllText(mxd, System.Text.RegularExpressions.Regex.Replace(document, "(<feature>(<value>[^<]*</value>){2}<value>\\d+</value>)", "$1<value />"));
                AppHost.PrepareProjects(null);
                string folder = Directory.CreateDirectory(Path.Combine(AppHost.Projects, "World")).FullName;
                string shipped = File.ReadAllText(Path.Combine(AppHost.Bin, "../../../../../web/mobile/Projects/World/World.amp"));
                // VISITED is added to the edit mode's fields, so the attributes page shows a date
                // picker for it.
                File.WriteAllText(Path.Combine(folder, "World.amp"), shipped.Replace("http://127.0.0.1:8080", server.Url)
                    .Replace("<Field name=\"POP\" /></Fields></EditMode>", "<Field name=\"POP\" /><Field name=\"VISITED\" /></Fields></EditMode>"));
                using (AppHost app = new AppHost())
                {
                    Form question = null;
                    app.WaitFor(() => (question = app.Top) != null && question.GetType().Name == "MessageBoxForm");
                    app.Run(() => Click(question, "Yes"));
                    app.WaitFor(() => app.Top is GetDataLayersPage && app.Top.Enabled);
                    app.Run(() => AppHost.Call(app.Top, "RightSoftKeyClick", null, EventArgs.Empty));
                    ChooseArea(app, 0);
                    // The download is awaited through the city count rather than the Get Data
                    // time.
                    app.WaitFor(() => Cities.GetFeatureCount() == 4);

                    // A visit in 1990: Save shows the error and the page stays; with 2010 it saves.
                    Form page = Collect(app);
                    // The first DateTimePicker in the dynamic panel is taken as the VISITED
                    // editor.
                    DateTimePicker visited = app.Run(() => AppHost.Field<Control>(page, "DynamicPanel").Controls.OfType<DateTimePicker>().First());
                    app.Run(() => visited.Value = new DateTime(1990, 1, 1));
                    // Name and population are typed once; the same save action is reused for both
                    // attempts.
                    Action save = Fill(app, page, "Testville", "2800000");
                    // The out-of-domain date is rejected when the cache is updated, and the
                    // message begins with that cache error.
                    Assert.StartsWith("Error updating cache.", MessageOf(app, save));
                    Assert.True(app.Run(() => page.Visible));
                    Assert.Equal(4, app.Run(() => Cities.GetFeatureCount()));
                    app.Run(() => visited.Value = new DateTime(2010, 6, 1));
                    app.Run(save);
                    // Once a valid date saves, the page closes.
                    Assert.False(app.Run(() => page.Visible));
                    Assert.Equal(new DateTime(2010, 6, 1), app.Run(() => Cities.GetDataTable(new QueryFilter("NAME = 'Testville'", true)).Rows[0]["VISITED"]));
                }
            }
        }
    }
}
