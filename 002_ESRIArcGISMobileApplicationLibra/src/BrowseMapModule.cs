using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// A <see cref="ModuleBase"/> for browsing a <see cref="BrowseLayer"/> on the <see cref="Map"/>.
    /// </summary>
    /// <remarks>
    /// This <see cref="ModuleBase"/> is to be used if a <see cref="BrowseLayer"/> is to be browsed using the Map.
    /// It takes care of showing the title of the browse layer, back button and also handles <see cref="BrowseMode"/> 
    /// if the boolean parameter handleBrowseMode is true.
    /// </remarks>
    internal class BrowseMapModule : ModuleBase
    {

        #region ivars

        /// <summary>
        /// An instance of <see cref="MapPageContext"/> type.
        /// </summary>
        private MapPageContext m_context = null;

        /// <summary>
        /// An instance of <see cref="BrowseLayer"/> type.
        /// </summary>
        private BrowseLayer m_browseLayer = null;

        /// <summary>
        /// An instance of <see cref="BrowseMode"/> type.
        /// </summary>
        private BrowseMode m_browseMode = null;

        private bool m_disposed = false;

        #endregion  // ivars

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseMapModule"/> class with the specified browse layer and handleBrowseMode flag.
        /// </summary>
        /// <param name="browseLayer">The browse layer browsed using this module.</param>
        /// <param name="handleBrowseMode">A boolean that tells whether the browse mode should be handled by the Map.</param>
        public BrowseMapModule(BrowseLayer browseLayer, bool handleBrowseMode)
        {
            // The layer name goes into the title right away, so a null layer is rejected before
            // anything is built.
            if (browseLayer == null)
            {
                throw new ArgumentNullException("browseLayer");
            }
            m_browseLayer = browseLayer;

            MenuItem backMenuItem = new MenuItem();
            backMenuItem.Text = Properties.Resources.Back;
            backMenuItem.Click += BackMenuItemClick;

            // Create the context
            m_context = new MapPageContext();
            m_context.LeftMenuItem = backMenuItem;
            // The title is set once from the layer name; a later rename of the layer does not
            // change it.
            m_context.Title = String.Format(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.BrowseLayerFormatString, m_browseLayer.LayerName);

            // Without the flag no BrowseMode is created, and activation and deactivation then skip
            // adding and removing it.
            if (handleBrowseMode)
                m_browseMode = new BrowseMode(m_browseLayer);
        }

        #endregion // constructors

        #region ModuleBase Members

        public override void ActivateModule()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            
            // base.ActivateModule runs in finally, so the module is marked active even if a
            // map-page call throws.
            try
            {
                // The browse mode is registered before the context is pushed and SetBrowseMode
                // runs, so the map page already knows it when the layer is set.
                if (m_browseMode != null)
                    ProjectManager.Project.MapPage.AddBrowseMode(m_browseMode);

                ProjectManager.Project.MapPage.PushContext(m_context);

                ProjectManager.Project.MapPage.SetBrowseMode(m_browseLayer);
                ProjectManager.Project.MapPage.ActivateModule();
            }
            finally
            {
                base.ActivateModule();
            }
        }

        private void BackMenuItemClick(object sender, EventArgs e)
        {
            Flow.GoBack();
        }

        /// <summary>
        /// Undoes ActivateModule in reverse order: pop the context, clear the browse layer, then
        /// remove the browse mode.
        /// </summary>
        public override void DeactivateModule()
        {
            ProjectManager.Project.MapPage.PopContext();

            ProjectManager.Project.MapPage.SetBrowseMode(null);

            // When the map page itself came before this module it stays active, because going back
            // returns to it.
            if (this.PreviousModule != ProjectManager.Project.MapPage)
            {
                ProjectManager.Project.MapPage.DeactivateModule();
            }

            if (m_browseMode != null)
                ProjectManager.Project.MapPage.RemoveBrowseMode(m_browseMode);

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

        #endregion // ModuleBase Members

        /// <summary>
        /// Guarded by m_disposed so that a second Dispose call does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }            
            try
            {
                // The context is cleared only when it has a back menu item, which the constructor
                // always sets.
                if(m_context != null && m_context.LeftMenuItem != null)
                {
                    m_context.LeftMenuItem.Dispose();
                    m_context.LeftMenuItem = null;
                    m_context = null;
                }
                if(m_browseMode != null)
                {
                    m_browseMode.Dispose();
                    m_browseMode = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
                // Set after the base Dispose so the object is flagged even if cleanup throws.
                m_disposed = true;
            }
        }
    }
}
