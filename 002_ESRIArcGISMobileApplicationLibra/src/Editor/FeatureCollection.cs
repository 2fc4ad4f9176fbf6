/*
 * Keeps a bindable list of Feature objects in step with project-level feature edits and saves it
 * to, or loads it from, XML as layer names and object ids. The first list notification subscribes
 * to the project's FeatureChanged and FeatureDeleted events. Their handlers look up the matching
 * item by layer name and object id, then either refresh it and raise ItemChanged, or mark it
 * deleted and remove it. WriteXml groups items by layer into FeatureLayer elements holding object
 * id children. ReadXml walks the same shape, queries each known layer for its ids and adds one
 * Feature per returned row. Dispose clears the list with notifications suspended and detaches the
 * handlers.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.MobileServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    public sealed class FeatureCollection : BindingList<Feature>, IXmlSerializable, IDisposable
    {
        #region Private Data Members

        /// <summary>
        /// Stays null until the first OnListChanged call and is later used by Dispose to
        /// unsubscribe.
        /// </summary>
        private EventHandler<FeatureChangedEventArgs> m_featureChangedEventHandler;
        private EventHandler<FeatureDeletedEventArgs> m_featureDeletedEventHandler;
        /// <summary>
        /// Set only during disposal, so that Clear raises no ListChanged to bound consumers.
        /// </summary>
        private bool m_suspendChangeEvents;
        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool m_disposed;

        #endregion


        #region Constructor

        public FeatureCollection()
        {
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// An event for a feature that is not in this list is ignored. Otherwise the item is
        /// refreshed from the event's row, and an ItemChanged at its index lets bound views redraw
        /// just that row.
        /// </summary>
        private void FeatureChanged(object sender, FeatureChangedEventArgs e)
        {
            Feature f = Find(e.FeatureLayerName, e.ObjectId);
            if (f == null)
                return;

            f.Refresh(e.FeatureDataRow);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, IndexOf(f)));
        }

        /// <summary>
        /// Removal goes through BindingList.Remove, which raises ItemDeleted via OnListChanged.
        /// </summary>
        private void FeatureDeleted(object sender, FeatureDeletedEventArgs e)
        {
            Feature f = Find(e.FeatureLayerName, e.ObjectId);
            if (f == null)
                return;

            f.SetAsDeleted();
            this.Remove(f);
        }


        #endregion


        #region Override

        /// <summary>
        /// Subscribes here rather than in the constructor, so a collection that never raises a list
        /// notification stays unhooked from the project. The null checks keep each subscription to
        /// a single attempt.
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (m_featureChangedEventHandler == null)
            {
                m_featureChangedEventHandler = new EventHandler<FeatureChangedEventArgs>(FeatureChanged);
                ProjectManager.Project.FeatureChanged += m_featureChangedEventHandler;
            }

            if (m_featureDeletedEventHandler == null)
            {
                m_featureDeletedEventHandler = new EventHandler<FeatureDeletedEventArgs>(FeatureDeleted);
                ProjectManager.Project.FeatureDeleted += new EventHandler<FeatureDeletedEventArgs>(FeatureDeleted);
            }

            // Subscriptions above still happen while suspended; only forwarding to listeners is
            // skipped.
            if (m_suspendChangeEvents)
                return;
            base.OnListChanged(e);
        }

        #endregion


        #region Public Methods

        //assumed all feature layers in list have the same schema
        public Feature Find(string featureLayerName, int objectId)
        {
            // Linear scan that matches on both object id and layer name, because ids can repeat
            // across layers. The first match wins, and null is returned when nothing matches.
            foreach (Feature f in Items)
            {
                if (f.ObjectId == objectId && featureLayerName == f.FeatureLayer.Name)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Appends straight to the inner list, which must be a List&lt;Feature&gt; as the default
        /// constructor creates, so no per-item ItemAdded fires. A single Reset then tells bound
        /// views to reload.
        /// </summary>
        public void AddRange(IEnumerable<Feature> fc)
        {
            ((List<Feature>)Items).AddRange(fc);
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        #endregion


        #region IXmlSerializable Members

        /// <summary>
        /// Returning null is allowed by IXmlSerializable.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // An empty element has no children and no end tag, so there is nothing to load.
            if (reader.IsEmptyElement)
                return;

            // Grab the top level node
            string topLevelNode = reader.Name;
            if (!reader.Read())
                return;

            // Loops until the end tag of the element it started on. End tags of nested elements
            // are stepped over by the branch below.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != topLevelNode)
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    //Step past the end of an inner element
                    if (!reader.Read())
                        break;
                    continue;
                }

                if (reader.Name == "FeatureLayer")
                {
                    FeatureLayer fl = ProjectManager.Project.FindFeatureLayer(reader.GetAttribute("name"));
                    reader.Read(); //Read to the first "ObjectId" element

                    //Obtain a list of all object ids
                    List<int> objectids = new List<int>();
                    // Each ReadElementContentAsInt call consumes one child element and moves to
                    // the next, so the loop stops at the FeatureLayer end tag.
                    while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
                    {
                        int objectId = reader.ReadElementContentAsInt();
                        objectids.Add(objectId);
                    }

                    //Load these features as a feature data rows in a feature data table with a query filter
                    if (fl != null)
                    {
                        // For a layer the project does not know, its ids are still consumed but no
                        // items are added. An empty id list skips the query.
                        if (objectids.Count > 0)
                        {
                            QueryFilter utFilter = new QueryFilter(objectids);
                            FeatureDataTable fcs = fl.GetDataTable(utFilter, new string[0]);
                            if (fcs != null && fcs.Rows.Count > 0)
                                //Add to collection
                                foreach (FeatureDataRow aFdr in fcs.Rows)
                                    this.Add(new Feature(aFdr));

                            //Dispose the FeatureDataTable after use
                            if (fcs != null)
                                fcs.Dispose();
                            fcs = null;
                        }
                    }
                }
                else
                    reader.Skip();  //not understood, so skip this element
            }

            //Read the EndElement
            if (reader.NodeType == XmlNodeType.EndElement)
                reader.Read();
        }

        /// <summary>
        /// For example, items A:1, B:5, A:2 are written as FeatureLayer name="A" with ids 1 and 2,
        /// then name="B" with 5. The layer order follows the dictionary's key enumeration.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            //Seperate all features by its feature layer name (since updatetable was added to the collection
            Dictionary<string, List<Feature>> featuresPerFeatureLayer = new Dictionary<string, List<Feature>>();
            List<Feature> aList;
            foreach (Feature aFeature in Items)
            {
                if (featuresPerFeatureLayer.ContainsKey(aFeature.FeatureLayer.Name))
                    aList = featuresPerFeatureLayer[aFeature.FeatureLayer.Name];
                else
                {
                    // Sized to the whole item count, the most any single layer can hold.
                    aList = new List<Feature>(Items.Count); //Set to max so no resize in the future
                    featuresPerFeatureLayer[aFeature.FeatureLayer.Name] = aList;
                }
                aList.Add(aFeature);
            }

            //Write all features
            List<Feature> currentFeatures;
            foreach (string aFeatureLayerName in featuresPerFeatureLayer.Keys)
            {
                currentFeatures = featuresPerFeatureLayer[aFeatureLayerName];

                writer.WriteStartElement("FeatureLayer");
                writer.WriteAttributeString("name", aFeatureLayerName);

                // Uses a fixed en-US number format, so the written ids do not depend on the
                // device's current culture.
                foreach (Feature aFeature in currentFeatures)
                    writer.WriteElementString("ObjectID", aFeature.ObjectId.ToString(ApplicationManager.EnglishUSCulture.NumberFormat));

                writer.WriteEndElement();
            }
        }

        #endregion

        #region Disposable Implementation
        /// <summary>
        /// Passes false, so a finalizer run only sets the disposed flag and leaves the list and the
        /// project events untouched.
        /// </summary>
        ~FeatureCollection()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes any managed or native resources associated with the instance.
        /// </summary>        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    // Set before Clear, so the Reset notification that Clear causes is not
                    // forwarded.
                    m_suspendChangeEvents = true;
                    this.Clear();
                    ProjectManager.Project.FeatureChanged -= m_featureChangedEventHandler;
                    ProjectManager.Project.FeatureDeleted -= m_featureDeletedEventHandler;
                }
            }
            finally
            {
                // Runs in finally, so even if clearing or unsubscribing throws, later Dispose
                // calls return at once.
                m_disposed = true;
            }
        }
        #endregion
    }
}
