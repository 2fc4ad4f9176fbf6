/*
 * Shows a browse layer as a map page mode. It creates a BrowseMapAction for the layer, passes the
 * action's status changes on to the map page's info panel, and turns GPS centering off while the
 * mode is in front. PushUI and PullUI work as a pair that share m_wasMapCenteredOnGps, so PushUI
 * has to run before PullUI for the original centering setting to come back.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	public class BrowseMode : MapPageMode
	{
		#region Private Members

		private BrowseLayer m_browseLayer;
        /// <summary>
        /// Holds the map page's CenterOnGps value that PushUI captured. Until PushUI runs it is
        /// false, so a PullUI that runs first would switch centering off.
        /// </summary>
        private bool m_wasMapCenteredOnGps;
        private bool m_disposed;

        #endregion  

        #region Constructors

		public BrowseMode(BrowseLayer browseLayer)
		{      
            if (browseLayer == null)
            {
                throw new ArgumentNullException("browseLayer");
            }
            m_browseLayer = browseLayer;
            // The menu entry shows the layer's name, and the map action is wired to the info panel
            // listener so that its later status changes reach the map page.
            MenuItem.Text = m_browseLayer.LayerName;
            MapAction = new BrowseMapAction(m_browseLayer);
            MapAction.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChangedInfoPanelListener);
		}

        #endregion

        #region Event Handlers

        private void MapActionStatusChangedInfoPanelListener(object sender, MapActionStatusChangedEventArgs e)
        {  
            BrowseMapAction mapAction = (BrowseMapAction)MapAction;
            // A status id that is not listed below leaves the info panel text as it is.
            switch (e.StatusId)
            {
                case 1001:
                    ProjectManager.Project.MapPage.SetInfoPanelText(string.Empty);
                break;
                case 1100:
                    if (mapAction.SelectedLocation != null)
                    {
                        // A location with exactly one help string shows its name and that string
                        // on separate lines. With no help strings or several, only the name is
                        // shown. A null selection leaves the panel unchanged.
                        if (mapAction.SelectedLocation.HelpStrings.Count == 1)
                        {
                            ProjectManager.Project.MapPage.SetInfoPanelText(mapAction.SelectedLocation.Name + "\r\n" + mapAction.SelectedLocation.HelpStrings[0]);
                        }
                        else
                        {
                            ProjectManager.Project.MapPage.SetInfoPanelText(mapAction.SelectedLocation.Name);
                        }
                    }
                break;
                case 1103:
                    ProjectManager.Project.MapPage.SetInfoPanelText(Resources.BrowseLayerMapActionHelpString);
                break;
                case 1102:
                    ProjectManager.Project.MapPage.SetInfoPanelText(Resources.BrowseLayerNoFeaturesString);
                break;
            }                
        }

        #endregion

        #region Properties

        public BrowseLayer BrowseLayer
        {
            get
            {
                return m_browseLayer;
            }
        }

        #endregion

        #region Public Methods

        public override void PullUI()
        {
            ProjectManager.Project.MapPage.CenterOnGps = m_wasMapCenteredOnGps;
        }      
  
        public override void PushUI()
        {
            m_wasMapCenteredOnGps = ProjectManager.Project.MapPage.CenterOnGps;
            ProjectManager.Project.MapPage.CenterOnGps = false;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            // The base Dispose runs in the finally block, so the mode is still marked disposed
            // even when disposing the map action throws. Once the flag is set, later calls return
            // at once.
            try
            {
                if (disposing && this.MapAction != null)
                {
                    this.MapAction.Dispose();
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
