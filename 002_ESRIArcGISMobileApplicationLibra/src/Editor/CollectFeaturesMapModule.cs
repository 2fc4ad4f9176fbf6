using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Sketch;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
#if WindowsCE
using Microsoft.WindowsCE.Forms;
#endif

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// A module for <see cref="CollectFeaturesModule"/> derived modules that use the map page for geometry collection.
    /// </summary>
    internal class CollectFeaturesMapModule : ModuleBase
    {
        private SketchGraphicLayer m_sketchGraphicLayer;
        private Geometry m_geometry;
        private FeatureLayer m_featureLayer;
        private FeatureDataTable m_featureDataTable;
        private FeatureType m_featureType;
        private CollectFeaturesModule m_collectFeaturesModule;
        private bool m_attachedToMapPage = false;
        private MenuItem m_collectUsingMenuItem;
        private MenuItem m_gpsCollectionSettingsMenuItem;
        private MenuItem m_cancelTaskMenuItem;
        private MenuItem m_acceptMenuItem;
        private MenuItem m_offsetLocationMenuItem;
        private MenuItem m_cancelLastLocationMenuItem;
        private MenuItem m_enterXYCoordinateMenuItem;

        // mode options
        private List<MapPageMode> m_constructionModes;

        private GpsAveragingMode m_gpsAveragingMode;

        private SketchMapMode m_sketchMode;

        private bool m_disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectFeaturesMapModule"/> using the specified 
        /// <see cref="FeatureType"/> and <see cref="CollectFeaturesModule"/> .
        /// </summary>
        /// <param name="featureType">The feature type to collect a geometry
        /// (the geometry type of the feature layer is used to define the sketch geometry type).</param>
        /// <param name="collectFeaturesModule">The module that contains this module.</param>
        public CollectFeaturesMapModule(FeatureType featureType, CollectFeaturesModule collectFeaturesModule)
        {
            // get the sketch graphic layer of the map page
            m_sketchGraphicLayer = ProjectManager.Project.MapPage.SketchGraphicLayer;

            // set owning module
            if (collectFeaturesModule == null) throw new ArgumentNullException("collectFeaturesModule");
            m_collectFeaturesModule = collectFeaturesModule;

            // set feature type and feature layer
            if (featureType == null) throw new ArgumentNullException("featureType");
            m_featureType = featureType;
            m_featureLayer = featureType.FeatureLayer;

            // acquire feature data table for newly constructed features
            m_featureDataTable = m_featureLayer.GetDataTable();

            // create new empty geometry
            m_geometry = Geometry.Create(m_featureLayer.GeometryType);
            m_geometry.GeometryChanged += new EventHandler<GeometryChangedEventArgs>(GeometryChanged);

            InstantiateMenuItems();
        }

        private void InstantiateMenuItems()
        {
            // instantiate cancel task
            m_cancelTaskMenuItem = new MenuItem();
            m_cancelTaskMenuItem.Text = Resources.CancelTask;
            m_cancelTaskMenuItem.Click += new EventHandler(CancelTaskMenuItemClick);

            // instantiate accept 
            m_acceptMenuItem = new MenuItem();
            m_acceptMenuItem.Text = Resources.Accept;
            m_acceptMenuItem.Enabled = false;
            m_acceptMenuItem.Click += new EventHandler(AcceptMenuItemClick);

            // instantiate offset location
            m_offsetLocationMenuItem = new MenuItem();
            m_offsetLocationMenuItem.Text = Resources.OffsetLocation;
            m_offsetLocationMenuItem.Enabled = false;
            m_offsetLocationMenuItem.Click += new EventHandler(OffsetLocationClick);

            // instantiate cancel location
            m_cancelLastLocationMenuItem = new MenuItem();
            m_cancelLastLocationMenuItem.Text = Resources.CancelLastLocation;
            m_cancelLastLocationMenuItem.Enabled = false;
            m_cancelLastLocationMenuItem.Click += new EventHandler(CancelLastVertexMenuItemClick);

            // instantiate enter XY
            m_enterXYCoordinateMenuItem = new MenuItem();
            m_enterXYCoordinateMenuItem.Text = Resources.XYCoordinate;
            m_enterXYCoordinateMenuItem.Enabled = true;
            m_enterXYCoordinateMenuItem.Click += new EventHandler(EnterXYCoordinateClick);

            // instantiate collect using menu item
            m_collectUsingMenuItem = new MenuItem();
            m_collectUsingMenuItem.Text = Resources.CollectUsing;

            // instantiate construction method
            m_constructionModes = new List<MapPageMode>();

            // instantiate sketch mode
            m_sketchMode = new SketchMapMode();
            m_constructionModes.Add(m_sketchMode);

            // instantiate gps averaging mode, used to collect. 
            m_gpsAveragingMode = new GpsAveragingMode(this);
            m_constructionModes.Add(m_gpsAveragingMode);

            // suscribe to GPS opened events.
            m_gpsCollectionSettingsMenuItem = new MenuItem();
            m_gpsCollectionSettingsMenuItem.Text = Resources.GPSCollectionSettingsEllipsis;
            m_gpsCollectionSettingsMenuItem.Click += new EventHandler(GpsCollectionSettingsMenuItemClick);
            m_gpsCollectionSettingsMenuItem.Enabled = ApplicationManager.Gps.Connection.IsOpen;
            ApplicationManager.Gps.Connection.GpsOpened += new EventHandler(GpsConnectionOpenedOrClosed);
            ApplicationManager.Gps.Connection.GpsClosed += new EventHandler(GpsConnectionOpenedOrClosed);
        }

        #region IModule Overrides

        /// <summary>
        /// Overrides the method 
        /// </summary>
        public override void ActivateModule()
        {
            try
            {
                // attach the module to the mapPage
                if (!m_attachedToMapPage)
                {
                    AttachToMapPage();
                }

                // make sure the map page is showing
                ProjectManager.Project.MapPage.ActivateModule();

                // initialize the sketch tool depending on GPS state
                if (ApplicationManager.Gps.Connection.IsOpen)
                {
                    ProjectManager.Project.MapPage.SetMode(m_gpsAveragingMode);
                }
                else
                {
                    ProjectManager.Project.MapPage.SetMode(m_sketchMode);
                }

                // clear this just in case we're going back
                m_sketchGraphicLayer.Geometry = m_geometry;
            }
            finally
            {
                // call base to let everyone know module is being activated
                base.ActivateModule();
            }
        }

        /// <summary>
        /// Called when the module is shown.
        /// </summary>
        public override void Show()
        {
            ProjectManager.Project.MapPage.Show();

            base.Show();
        }

        private void AttachToMapPage()
        {
            // instantiate menu items
            List<MenuItem> navigationItems = new List<MenuItem>(ProjectManager.Project.MapPage.NavigationMenuItems);

            // tag gps menu items
            ProjectManager.Project.MapPage.GpsMenuItem.MenuItems.Add(m_gpsCollectionSettingsMenuItem);
            navigationItems.Add(ProjectManager.Project.MapPage.GpsMenuItem);

            // add separator
            navigationItems.Add(new SeparatorMenuItem());

            // tag collect using menu items
            m_collectUsingMenuItem.MenuItems.Clear();
            foreach (MapPageMode constructionMethod in m_constructionModes)
            {
                // add construction mode menu item
                m_collectUsingMenuItem.MenuItems.Add(constructionMethod.MenuItem);
            }

            // add enter xy option
            m_collectUsingMenuItem.MenuItems.Add(m_enterXYCoordinateMenuItem);
            navigationItems.Add(m_collectUsingMenuItem);

            // add other tools options to right MenuItems
            navigationItems.Add(m_offsetLocationMenuItem);

            // add cancel last location for polyline, polygon and multipoint geometry types. 
            if ((this.m_geometry.GeometryType == GeometryType.Polyline)
                    || (this.m_geometry.GeometryType == GeometryType.Polygon)
                    || (this.m_geometry.GeometryType == GeometryType.Multipoint))
            {
                navigationItems.Add(m_cancelLastLocationMenuItem);
            }


            // tag cancel task
            navigationItems.Add(new SeparatorMenuItem());
            navigationItems.Add(m_cancelTaskMenuItem);

            //Setup the context
            MapPageContext context = new MapPageContext();

            context.Title = Resources.CollectFeatures;
            context.LeftMenuItem = m_acceptMenuItem;
            context.RightMenuItems.AddRange(navigationItems);
            context.Image = SmallIcon;

            // push accept menu item onto map page context stack
            ProjectManager.Project.MapPage.PushContext(context);

            // set attached flag to true
            m_attachedToMapPage = true;
        }

        /// <summary>
        /// Performs deactivation logic.
        /// </summary>
        public override void DeactivateModule()
        {
            // remove reference to the sketch geometry 
            // so it isn't persisted
            m_sketchGraphicLayer.Geometry = null;

            // remove gps collection settings menu item
            ProjectManager.Project.MapPage.GpsMenuItem.MenuItems.Remove(m_gpsCollectionSettingsMenuItem);

            // pop context off of map page context stack
            ProjectManager.Project.MapPage.PopContext();

            if (PreviousModule != ProjectManager.Project.MapPage)
            {
                ProjectManager.Project.MapPage.DeactivateModule();
            }
            // set attached flag
            m_attachedToMapPage = false;

            // call base to let everyone know module is being deactivated
            base.DeactivateModule();
        }

        /// <summary>
        /// Called when the module is hidden.
        /// </summary>
        public override void Hide()
        {
            ProjectManager.Project.MapPage.Hide();

            base.Hide();
        }

        #endregion IModule Overrides

        #region Members

        /// <summary>
        /// Gets the Gps collection settings menu item.
        /// </summary>
        public MenuItem GpsCollectionSettingsMenuItem
        {
            get { return m_gpsCollectionSettingsMenuItem; }
        }

        /// <summary>
        /// Gets the offset location menu item.
        /// </summary>
        public MenuItem OffsetLocationMenuItem
        {
            get { return m_offsetLocationMenuItem; }
        }

        /// <summary>
        /// Gets the cancel last location menu item.
        /// </summary>
        public MenuItem CancelLastLocationMenuItem
        {
            get { return m_cancelLastLocationMenuItem; }
        }

        /// <summary>
        /// Gets the Collect using menu item.
        /// </summary>
        public MenuItem CollectUsingMenuItem
        {
            get { return m_collectUsingMenuItem; }
        }

        /// <summary>
        /// Gets the accept menu item.
        /// </summary>
        public MenuItem AcceptMenuItem
        {
            get { return m_acceptMenuItem; }
        }

        /// <summary>
        /// Gets the <see cref="FeatureLayer"/> associated with this module.
        /// </summary>
        public FeatureLayer FeatureLayer
        {
            get { return m_featureLayer; }
        }

        /// <summary>
        /// Gets the geometry associated with the collect feature module.
        /// </summary>
        public Geometry Geometry
        {
            get { return m_geometry; }
        }

        #endregion Members

        /// <summary>
        /// Determines if the current geometry of the feature being collected is valid.
        /// </summary>
        private bool IsGeometryValid()
        {
            //if the geometry is empty, it is not valid.
            if (m_geometry.IsEmpty)
                return false;

            return m_geometry.IsValid;
        }

        private void GpsConnectionOpenedOrClosed(object sender, EventArgs e)
        {
            m_gpsCollectionSettingsMenuItem.Enabled = ApplicationManager.Gps.Connection.IsOpen;
        }

        private void GeometryChanged(object sender, GeometryChangedEventArgs e)
        {
            // enable accept if valid
            bool enable = IsGeometryValid();
            m_acceptMenuItem.Enabled = enable;

            // manage the other menu items
            m_offsetLocationMenuItem.Enabled = !(m_geometry.IsEmpty);
            m_cancelLastLocationMenuItem.Enabled = !(m_geometry.IsEmpty);
        }

        private void CancelTaskMenuItemClick(object sender, EventArgs e)
        {
            // go back
            Flow.GoBack();
        }

        private void AcceptMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                // wait cursor
                Cursor.Current = Cursors.WaitCursor;

                // no-op check for valid geometry
                if (!IsGeometryValid())
                    return;

                // create a new row
                FeatureDataRow newRow = null;
                try
                {
                    newRow = m_featureDataTable.NewRow();
                }
                catch (Exception)
                {
                    MessageBox.Show(Resources.ErrorCreatingNewFeature, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    Flow.GoBack();
                    return;
                }

                try
                {
                    //Note: The Shell of the Polygon is deleted by the Hole Tool when it is activated.
                    //So if this Polygon did not have any holes, the Shell will need to be recreated.
                    if (m_geometry.GeometryType == GeometryType.Polygon)
                        m_geometry.Parts[0].MakeShell();

                    newRow[m_featureDataTable.FeatureLayer.GeometryColumnIndex] = m_geometry;

                    if (newRow.HasErrors)
                    {
                        newRow.ClearErrors();
                        throw new Exception();
                    }
                }
                catch (InvalidOperationException)
                {
                    if (m_geometry.GeometryType == GeometryType.Polygon)
                        MessageBox.Show(Resources.InvalidGeometrySelfIntersectingPolygon, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    else
                        MessageBox.Show(Resources.ErrorSettingGeometryInvalidGeometry, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                    m_geometry.Clear();
                    return;
                }
                catch (Exception)
                {
                    MessageBox.Show(Resources.ErrorSettingGeometryInvalidGeometry, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    m_geometry.Clear();
                    return;
                }

                try
                {
                    m_featureDataTable.Rows.Add(newRow);
                }
                catch (ConstraintException)
                {
                    MessageBox.Show(Resources.ErrorCreatingNewFeature, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    Flow.GoBack();
                    return;
                }
                catch (NoNullAllowedException)
                {
                    MessageBox.Show(Resources.ErrorCreatingNewFeature, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    Flow.GoBack();
                    return;
                }
                
                // go forward to attribute page
                Flow.GoForward(new EditAttributesPage(newRow, this.m_featureType, EditAttributesPage.EditMode.Collect), PreviousModule);
            }
            finally
            {
                // default cursor
                Cursor.Current = Cursors.Default;
            }

            return;
        }

        #region Enter XY

        private void EnterXYCoordinateClick(object sender, EventArgs e)
        {
            // go forward to geometry page
            EnterXYCoordinatePage enterXY = new EnterXYCoordinatePage(m_geometry);
            Flow.GoForward(enterXY);
        }

        #endregion Enter XY

        #region Offset Location

        private void OffsetLocationClick(object sender, EventArgs e)
        {
            OffsetLocationPage page = new OffsetLocationPage(m_geometry);
            Flow.GoForward(page);
        }
        #endregion Offset Location

        #region Cancel Last Location

        private void CancelLastVertexMenuItemClick(object sender, EventArgs e)
        {
            m_geometry.DeleteCurrentCoordinate();
        }

        #endregion Cancel Last Location

        #region Collectors

        private void GpsCollectionSettingsMenuItemClick(object sender, EventArgs e)
        {
            // go forward
            GpsCollectionSettingsPage page = new GpsCollectionSettingsPage(m_featureLayer);
            Flow.GoForward(page);
        }

        #endregion Collectors

        #region ITask Members

        /// <summary>
        /// Gets an icon suitable for display in a small area.
        /// </summary>
        /// <value>A 16x16 pixel icon suitable for display in a small area.</value>
        public override Bitmap SmallIcon
        {
            get { return m_collectFeaturesModule.SmallIcon; }
        }

        #endregion ITask Members

        /// <summary>
        /// Override the dispose method to perform cleanup
        /// </summary>
        /// <param name="disposing">A value indicating whether to dispose of managed resources</param>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            try
            {
                if (disposing)
                {
                    ApplicationManager.Gps.Connection.GpsOpened -= new EventHandler(GpsConnectionOpenedOrClosed);
                    ApplicationManager.Gps.Connection.GpsClosed -= new EventHandler(GpsConnectionOpenedOrClosed);

                    m_geometry.GeometryChanged -= new EventHandler<GeometryChangedEventArgs>(GeometryChanged);                        

                    Utility.DisposeAndClearObject(m_collectUsingMenuItem);
                    Utility.DisposeAndClearObject(m_gpsCollectionSettingsMenuItem);
                    Utility.DisposeAndClearObject(m_cancelTaskMenuItem);
                    Utility.DisposeAndClearObject(m_acceptMenuItem);
                    Utility.DisposeAndClearObject(m_offsetLocationMenuItem);
                    Utility.DisposeAndClearObject(m_cancelLastLocationMenuItem);
                    Utility.DisposeAndClearObject(m_enterXYCoordinateMenuItem);

                    foreach (MapPageMode constructionMethod in m_constructionModes)
                    {
                        Utility.DisposeAndClearObject(constructionMethod);
                    }

                    m_featureDataTable.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
                m_disposed = true;
            }
        }
    }
}
