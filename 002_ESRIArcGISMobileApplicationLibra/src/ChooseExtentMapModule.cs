/*
 * Lets the user pick a map extent on the shared map page, then either keep it or roll it back.
 * ActivateModule saves the current extent and the GPS-centering flag and turns centering off. It
 * then pushes a map context with Accept on the left and the page's navigation items plus Cancel on
 * the right, and activates the map page. Accept goes back and raises ExtentChanged, leaving the
 * chosen extent on the map for listeners to read. Cancel first restores the saved extent, then
 * goes back and raises Cancelled. DeactivateModule undoes the centering change and pops the pushed
 * context.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeatures;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    class ChooseExtentMapModule : ModuleBase
    {
        /// <summary>
        /// Centering flag as it was at activation, put back in DeactivateModule.
        /// </summary>
        private bool m_originalCenterOnGps;
        /// <summary>
        /// Extent at activation; only Cancel uses it, to put the map back where it was.
        /// </summary>
        private Envelope m_originalExtent;

        public ChooseExtentMapModule()
        {
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            
            m_originalExtent = (ProjectManager.Project.MapPage.Map.GetExtent()).Clone() as Envelope;
            m_originalCenterOnGps = ProjectManager.Project.MapPage.CenterOnGps;

            // Turned off so GPS updates cannot re-center the map while the user is choosing an
            // extent.
            ProjectManager.Project.MapPage.CenterOnGps = false;

            MenuItem acceptMenuItem = new MenuItem();
            acceptMenuItem.Text = Resources.Accept;
            acceptMenuItem.Click += new EventHandler(AcceptMenuItemClick);

            MenuItem cancelMenuItem = new MenuItem();
            cancelMenuItem.Text = Resources.Cancel;
            cancelMenuItem.Click += new EventHandler(CancelMenuItemClick);

            MapPageContext mapContext = new MapPageContext();
            mapContext.Title = Resources.ChooseExtent;
            mapContext.RightMenuItems.AddRange(ProjectManager.Project.MapPage.NavigationMenuItems);
            mapContext.RightMenuItems.Add(cancelMenuItem);
            mapContext.LeftMenuItem = acceptMenuItem;

            ProjectManager.Project.MapPage.PushContext(mapContext);

            ProjectManager.Project.MapPage.ActivateModule();
        }

        private void CancelMenuItemClick(object sender, EventArgs e)
        {
            // The extent is restored before going back, so the map the user returns to shows the
            // old view.
            ProjectManager.Project.MapPage.Map.SetExtent(m_originalExtent);
            Flow.GoBack();
            OnCancelled();
        }

        public event EventHandler Cancelled;

        protected virtual void OnCancelled()
        {
            if (Cancelled != null)
            {
                Cancelled(this, EventArgs.Empty);
            }
        }


        public event EventHandler ExtentChanged;

        protected virtual void OnExtentChanged()
        {
            if (ExtentChanged != null)
            {
                ExtentChanged(this, EventArgs.Empty);
            }
        }

        private void AcceptMenuItemClick(object sender, EventArgs e)
        {
            Flow.GoBack();
            OnExtentChanged();
        }

        public override void DeactivateModule()
        {
            ProjectManager.Project.MapPage.CenterOnGps = m_originalCenterOnGps;

            ProjectManager.Project.MapPage.PopContext();

            // When the map page is the module we came from, it is left active so the user returns
            // to a live map; otherwise it was only activated for this module and is shut down
            // here.
            if (this.PreviousModule != ProjectManager.Project.MapPage)
            {
                ProjectManager.Project.MapPage.DeactivateModule();
            }

            base.DeactivateModule();
        }

        public override void Show()
        {
            ProjectManager.Project.MapPage.Show();
            base.Show();
        }

        public override void Hide()
        {
            ProjectManager.Project.MapPage.Hide();
            base.Hide();
        }
    }
}
