/*
 * Lets the user pick the area whose data the synchronize page should fetch: the whole map, a
 * square of chosen size around the current position, or an extent chosen on a map. OnLoad adds one
 * list item per choice, and OnItemActivated compares the selected item by reference to decide
 * which path runs. Each path ends by passing an Envelope to SynchronizePage.GetData and going back
 * to that page. The map-choice path does this later, from ExtentChosen, when the pushed module
 * raises ExtentChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Status;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal class RefreshAreaMenuPage : ListViewPage
    {
        private System.ComponentModel.IContainer components;
        EsriListViewItem m_fullExtentListItem;
        EsriListViewItem m_currentLocationListItem;
        EsriListViewItem m_chooseExtentListItem;

        public RefreshAreaMenuPage()
        {
            InitializeComponent();
            ListView.SelectedIndexChanged += new EventHandler(ListView_SelectedIndexChanged);
        }

        void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The left soft key activates the selection, so it is enabled only while an item is
            // selected.
            LeftSoftKey.Enabled = ListView.SelectedIndex >= 0;
        }

        protected override void OnLoad(EventArgs e)
        {
            m_fullExtentListItem = new EsriListViewItem();
            m_fullExtentListItem.Text = Resources.EntireMap;
            m_fullExtentListItem.SecondaryStrings.Add (Resources.GetDataForEntireMap);
            this.Items.Add(m_fullExtentListItem);

            m_currentLocationListItem = new EsriListViewItem();
            m_currentLocationListItem.Text = Resources.CurrentLocation;
            m_currentLocationListItem.SecondaryStrings.Add(Resources.GetDataForCurrentLocation);
            this.Items.Add(m_currentLocationListItem);

            m_chooseExtentListItem = new EsriListViewItem();
            m_chooseExtentListItem.Text = Resources.ChooseMapLocation;
            m_chooseExtentListItem.SecondaryStrings.Add(Resources.ChooseLocationForGettingData);
            this.Items.Add(m_chooseExtentListItem);

            // The three items are added before base.OnLoad runs.
            base.OnLoad(e);
        }

        protected override void OnItemActivated(EventArgs e)
        {
            EsriListViewItem item = this.SelectedItem as EsriListViewItem;
            try
            {
                // The finally block restores the normal cursor on every path, including the early
                // return when the dialog is cancelled.
                Cursor.Current = Cursors.WaitCursor;
                if (item == m_fullExtentListItem)
                {
                    ProjectManager.Project.SynchronizePage.GetData(ProjectManager.Project.MapPage.Map.GetFullExtent());
                    Flow.GoBack(ProjectManager.Project.SynchronizePage);
                }
                else if (item == m_currentLocationListItem)
                {
                    // The cursor is reset before the GPS start and the modal dialog, both of which
                    // wait on the user.
                    Cursor.Current = Cursors.Default;

                    bool started = GpsStatusPage.StartGps(true);
                    if( started )
                        ProjectManager.Project.MapPage.CenterOnGps = true;

                    CurrentLocationDialog cld = new CurrentLocationDialog(this);
                    // Cancelling leaves the page as it is, without fetching data or calling
                    // base.OnItemActivated.
                    if (cld.ActivateModuleDialog() != DialogResult.OK)
                        return;


                    double distance = cld.GetDistance();
                    Unit unit = cld.GetUnits();
                    // The dialog's distance is converted into the map's units so it can be used
                    // directly with the map coordinates in the envelope below.
                    distance = Unit.FromUnitToUnit(distance, unit, ProjectManager.Project.MapPage.Map.Unit);

                    Coordinate c = null;
                    // A GPS fix is used only when both latitude and longitude are numbers. It is
                    // projected from WGS84, longitude first, into the project's spatial reference;
                    // otherwise the center of the visible map is used instead.
                    if( double.IsNaN(ApplicationManager.Gps.Connection.Latitude) == false && double.IsNaN(ApplicationManager.Gps.Connection.Longitude) == false )
                        c = ProjectManager.Project.SpatialReference.FromWgs84(ApplicationManager.Gps.Connection.Longitude,ApplicationManager.Gps.Connection.Latitude);
                    else
                        c = ProjectManager.Project.MapPage.Map.GetExtent().GetCenter();
                    // The envelope is built around that point, with the converted distance passed
                    // for both dimensions.
                    Envelope e2 = new Envelope(c, distance, distance);
                    ProjectManager.Project.SynchronizePage.GetData(e2);
                    Flow.GoBack(ProjectManager.Project.SynchronizePage);
                }
                else if (item == m_chooseExtentListItem)
                {
                    // Nothing is fetched here; ExtentChosen does that once the module reports a
                    // new extent.
                    ChooseExtentMapModule chooseExtentPage = new ChooseExtentMapModule();
                    chooseExtentPage.ExtentChanged += ExtentChosen;
                    Flow.GoForward(chooseExtentPage);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            base.OnItemActivated(e);
        }

        private void ExtentChosen(object sender, EventArgs e)
        {
            // Reads the main map page's current extent, not anything taken from the sender.
            ProjectManager.Project.SynchronizePage.GetData(ProjectManager.Project.MapPage.Map.GetExtent());
            Flow.GoBack(ProjectManager.Project.SynchronizePage);
        }

        public override Bitmap SmallIcon
        {
            get
            {
                // Borrowed from the synchronize page so both pages show the same icon.
                return ProjectManager.Project.SynchronizePage.SmallIcon;
            }
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            EsriListViewItem item = this.SelectedItem as EsriListViewItem;
            if (item == null)
                return;
            // Routed through OnItemActivated so the soft key and item activation run the same
            // code; nothing happens without a selection.
            OnItemActivated(EventArgs.Empty);
        }

        private void RightSoftKey_Click(object sender, EventArgs e)
        {
            // Calls the base class's left soft key handling rather than this class's override, so
            // this key never activates an item.
            base.LeftSoftKeyClick(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefreshAreaMenuPage));
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            resources.ApplyResources(RightSoftKey, "RightSoftKey");
            RightSoftKey.Click += new System.EventHandler(this.RightSoftKey_Click);
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(LeftSoftKey, "LeftSoftKey");
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // RefreshAreaMenuPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Name = "RefreshAreaMenuPage";
            this.Title = "Choose Refresh Area";
            this.ResumeLayout(false);
        }
    }
}
