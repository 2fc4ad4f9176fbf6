/*
 * Browse mode for a feature layer that opens the attribute page of a tapped feature. It listens to
 * the status events of its browse map action. On status 1101 it moves forward to a
 * ViewAttributesPage for the selected location, provided that location is a Feature.
 */
using System;
using System.ComponentModel;

using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;

using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeatures;

using ESRI.ArcGIS.Mobile.ApplicationLibrary;
using ESRI.ArcGIS.Mobile.MapActions;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    class BrowseFeatureMode : BrowseMode
    {
        private BrowseMapAction m_bma;

        public BrowseFeatureMode(BrowseFeatureLayer browseFeatureLayer)
            : base(browseFeatureLayer)
        {
            m_bma = this.MapAction as BrowseMapAction;
            m_bma.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChanged);
        }

        void MapActionStatusChanged(object sender, MapActionStatusChangedEventArgs e)
        {
            if (e.StatusId == 1101)
            {
                Feature result = m_bma.SelectedLocation as Feature;
                // A selection that is not a feature, or no selection at all, leaves the flow
                // unchanged.
                if (result != null)
                {
                    ViewAttributesPage viewAttributesPage = new ViewAttributesPage(result, true);
                    Flow.GoForward(viewAttributesPage);
                }
            }
        }

        public override void PullUI()
        {
            base.PullUI();
        }

        public override void PushUI()
        {
            base.PushUI();

        }
    }
}
