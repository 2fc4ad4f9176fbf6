using System;
using System.Xml;
using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Schema;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// This task allows the user to search for features on the map
    /// </summary>
    /// <remarks>
    /// <para>This task does not appear in the Tasks Menu by default. See the Workflow help topic 
    /// to learn how you can enable this and other tasks.</para>
    /// </remarks>
    /// <example>To enable this task, modify the workflow file accordingly.
    /// <code escaped="true">
    /// &lt;EditNavigation>
    ///     &lt;Port modulePort="SearchFeaturesModule"/>
    /// &lt;/EditNavigation>
    /// 
    /// &lt;SearchFeaturesModule name="Search Features" description="Search features using an attribute query">
    /// &lt;/SearchFeaturesModule>
    /// </code></example>
    public class SearchFeaturesModule : ModuleBase, ITask
    {
        private ChooseFeatureTypePage m_chooseFeatureTypePage;
        private SearchFeaturesPage m_searchFeaturesPage;
        private string m_taskName;
        private string m_description;
        /// <summary>
        /// Guards Dispose so the pages are closed and base cleanup runs only once.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Kept unless the workflow XML supplies a graphicLayerName attribute. WriteXml always
        /// writes it back.
        /// </summary>
        private string m_graphicLayerName = "Search Results";

        /// <summary>
        /// Creates an instance of the <see cref="SearchFeaturesModule"/> class.
        /// </summary>
        public SearchFeaturesModule()
        {
        }

        #region ModuleBase Overrides

        /// <summary>
        /// Performs activation logic.
        /// </summary>
        public override void ActivateModule()
        {
            base.ActivateModule();

            // The wait cursor is reset here only on failure. On success it stays up for the pages
            // being shown.
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // When a search is already under way, the search page is put first in the flow.
                // The type picker then returns to that page on OK instead of starting over.
                if (SearchFeaturesPage.IsSearchStarted)
                {
                    // Allow feature type picker to know where to return 
                    // when the user clicks the OK button.
                    Flow.GoForward(SearchFeaturesPage, ChooseFeatureTypePage, ChooseFeatureTypePage);
                }
                else
                {
                    // With no search started, the picker goes back to the module that activated
                    // this task.
                    Flow.GoForward(ChooseFeatureTypePage, PreviousModule);
                }
            }
            catch
            {
                Cursor.Current = Cursors.Default;
                // Rethrowing keeps the original exception after the cursor is restored.
                throw;
            }
        }

        #endregion ModuleBase Overrides

        #region Properties

        internal ChooseFeatureTypePage ChooseFeatureTypePage
        {
            get
            {
                if (m_chooseFeatureTypePage == null)
                {
                    m_chooseFeatureTypePage = new ChooseFeatureTypePage(this);
                    // The pages are created once and reused across activations. The flow must not
                    // dispose them, so this module closes them in Dispose.
                    m_chooseFeatureTypePage.WorkFlowDisposable = false;
                }

                return m_chooseFeatureTypePage;
            }
        }

        internal SearchFeaturesPage SearchFeaturesPage
        {
            get
            {
                if (m_searchFeaturesPage == null)
                {
                    m_searchFeaturesPage = new SearchFeaturesPage(this);
                    m_searchFeaturesPage.WorkFlowDisposable = false;
                }

                return m_searchFeaturesPage;
            }
        }

        /// <summary>
        /// Gets the name of the graphic display layer where search results are highlighted.
        /// </summary>
        /// <value>The name of the graphic display layer.</value>
        public string GraphicLayerName
        {
            get { return m_graphicLayerName; }
        }

        /// <summary>
        /// Gets an icon for the <see cref="SearchFeaturesModule"/> suitable for display in a small area.
        /// </summary>
        /// <value>A 16x16 pixel icon representing the <see cref="SearchFeaturesModule"/>.</value>
        public override Bitmap SmallIcon
        {
            get { return ApplicationManager.GetResourceIcon("SearchFeatures", IconSize.Small); }
        }

        /// <summary>
        /// Gets an icon for the <see cref="SearchFeaturesModule"/> suitable for display in a large area.
        /// </summary>
        /// <value>A 24x24 pixel icon representing the <see cref="SearchFeaturesModule"/>.</value>
        public override Bitmap LargeIcon
        {
            get { return ApplicationManager.GetResourceIcon("SearchFeatures", IconSize.Large); }
        }

        #endregion Properties

        #region IXmlSerializable Overrides

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Deserializes the module.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            //Deserialize this class's properties.
            TaskName = reader.GetAttribute("name");
            Description = reader.GetAttribute("description");

            // Checked first so that a missing attribute does not overwrite the default with null.
            if (reader.GetAttribute("graphicLayerName") != null)
                m_graphicLayerName = reader.GetAttribute("graphicLayerName");

            // Consume the rest of the tag
            reader.Skip();
        }

        /// <summary>
        /// Serializes the module.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteAttributeString("name", TaskName);
            writer.WriteAttributeString("description", Description);
            writer.WriteAttributeString("graphicLayerName", m_graphicLayerName);
        }

        #endregion IXmlSerializable Overrides

        #region ITask Members

        /// <summary>
        /// Loads the state of the task
        /// </summary>
        public void LoadState()
        {
            return;
        }

        /// <summary>
        /// Saves the state of the task
        /// </summary>
        public void SaveState()
        {
            return;
        }

        /// <summary>
        /// Gets/Sets the name of the task
        /// </summary>
        public string TaskName
        {
            get
            {
                if (m_taskName == null)
                    m_taskName = "Search Features";
                return m_taskName;
            }
            protected set { m_taskName = value; }
        }

        /// <summary>
        /// Gets/Sets the description of the task
        /// </summary>
        public string Description
        {
            get
            {
                if (m_description == null)
                    return "Search map features";
                return m_description;
            }
            protected set { m_description = value; }
        }

        #endregion ITask Members

        /// <summary>
        /// Override the dispose method to perform cleanup.
        /// </summary>
        /// <param name="disposing">A value indicating whether to dispose of managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            try
            {
                if (disposing)
                {
                    if (m_chooseFeatureTypePage != null)
                    {
                        // Close(false) is used because these pages were excluded from disposal by
                        // the workflow.
                        m_chooseFeatureTypePage.Close(false);
                        m_chooseFeatureTypePage = null;
                    }

                    if (m_searchFeaturesPage != null)
                    {
                        m_searchFeaturesPage.Close(false);
                        m_searchFeaturesPage = null;
                    }
                }
            }
            finally
            {
                // Runs even if closing a page throws, and the flag is set afterwards so a failed
                // close is not retried.
                base.Dispose(disposing);
                m_disposed = true;
            }
        }
    }
}
