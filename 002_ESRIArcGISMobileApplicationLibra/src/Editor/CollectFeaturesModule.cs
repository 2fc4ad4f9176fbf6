using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// Collect New Features flow module
    /// </summary>
    public class CollectFeaturesModule : ModuleBase, ITask
    {
        /// <summary>
        /// The page is built on first activation and kept across activations; WorkFlowDisposable is
        /// cleared so the flow does not dispose it, and Dispose closes it instead.
        /// </summary>
        CollectFeaturesPage m_collectFeaturesPage;
        BindingList<FeatureType> m_featureTypes;
        string m_taskName;
        string m_description;
        bool m_disposed;

        /// <summary>
        /// Creates a new instance of CollectFeaturesModule
        /// </summary>
        public CollectFeaturesModule()
        {
        }

        /// <summary>
        /// CollectFeaturesModule activated
        /// </summary>
        public override void ActivateModule()
        {
            base.ActivateModule();

            // The wait cursor is reset here only on failure; on success it stays set for the page
            // to clear once it is shown.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (m_collectFeaturesPage == null)
                {
                    m_collectFeaturesPage = new CollectFeaturesPage(this);
                    m_collectFeaturesPage.WorkFlowDisposable = false;
                }

                // PreviousModule is passed so the page can navigate back to whatever module opened
                // this one.
                Flow.GoForward(m_collectFeaturesPage, PreviousModule);
            }
            catch
            {
                Cursor.Current = Cursors.Default;
                throw;
            }
        }

        /// <summary>
        /// Gets a list of FeatureTypes that can be added to the map
        /// </summary>
        public BindingList<FeatureType> FeatureTypes
        {
            get
            {
                // The list is built once and cached, so layers or permissions that change later
                // are not picked up until a new module is created.
                if (m_featureTypes == null)
                {
                    m_featureTypes = new BindingList<FeatureType>();
                    foreach (FeatureLayer fl in ProjectManager.Project.FeatureTypeHelper.FeatureTypeDictionary.Keys)
                    {
                        // A layer must allow new features and, when the service lists it, be
                        // marked Editable; a layer missing from FeatureLayerInfoCollection counts
                        // as editable.
                        if (fl.AllowNew)
                        {
                            if (ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[fl.Name] == null || ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[fl.Name].Editable)
                            {
                                var featureTypes = ProjectManager.Project.FeatureTypeHelper.FeatureTypeDictionary[fl];
                                foreach (FeatureType ft in featureTypes)
                                {
                                    m_featureTypes.Add(ft);
                                }
                            }
                        }
                    }

                }
                return m_featureTypes;
            }
        }

        /// <summary>
        /// Icon resource for the module as it is shown in lists
        /// </summary>
        public override Bitmap SmallIcon
        {
            get
            {
                return ApplicationManager.GetResourceIcon("CollectFeatures", IconSize.Small);
            }
        }

        /// <summary>
        /// Icon resource for the module as it is shown in workflows buttons
        /// </summary>
        public override Bitmap LargeIcon
        {
            get
            {
                return ApplicationManager.GetResourceIcon("CollectFeatures", IconSize.Large);
            }
        }

        /// <summary>
        /// This method is reserved and should not be used.
        /// When implementing the IXmlSerializable interface, you should return null
        /// from this method, and instead, if specifying a custom schema is required, apply 
        /// the XmlSchemaProviderAttribute to the class. 
        /// </summary>
        /// <returns>An XmlSchema that describes the XML representation of the object 
        /// that is produced by the WriteXml method and consumed by the ReadXml method</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="T:XmlReader"></see> stream from which the object is deserialized.
        /// </param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // Missing attributes come back as null, which makes TaskName and Description fall back
            // to their default text.
            TaskName = reader.GetAttribute("name");
            Description = reader.GetAttribute("description");

            // Skip moves the reader past the whole element, including any child content, so the
            // caller continues at the next sibling.
            reader.Skip();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="T:XmlWriter"></see> stream to which the object is serialized.
        /// </param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteAttributeString("name", TaskName);
            writer.WriteAttributeString("description", Description);
        }

        /// <summary>
        /// Loads state at application startup.
        /// </summary>
        public void LoadState()
        { }

        /// <summary>
        /// Saves state at application shutdown.
        /// </summary>
        public void SaveState()
        { }

        /// <summary>
        /// Name of the task to appear in menu
        /// </summary>
        public string TaskName
        {
            get
            {
                // Null means no name was read or set; the default is stored so later reads return
                // the same string.
                if (m_taskName == null)
                {
                    m_taskName = "Collect Features";
                }
                return m_taskName;
            }
            protected set
            {
                m_taskName = value;
            }
        }

        /// <summary>
        /// Description of the task
        /// </summary>
        public string Description
        {
            get
            {
                // Unlike TaskName, the default description is returned without being stored, so
                // m_description stays null.
                if (m_description == null)
                {
                    return "Create new map features";
                }
                return m_description;
            }
            protected set
            {
                m_description = value;
            }
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose closing the page twice; the flag is set in finally
            // so it holds even if Close throws.
            if (m_disposed)
                return;
            try
            {
                if (disposing)
                {
                    if (m_collectFeaturesPage != null)
                    {
                        m_collectFeaturesPage.Close(false);
                        m_collectFeaturesPage = null;
                    }
                }  //if(disposing)
            } //try
            finally
            {
                base.Dispose(disposing);
                m_disposed = true;
            }
        }
    } //class CollectFeaturesModule
} //namespace
