using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// A specialized BrowseLayer for browsing the features of a particular FeatureLayer in the project.
    /// </summary>
    internal class BrowseFeatureLayer : BrowseLayer
    {
        /// <summary>
        /// The list is referenced, not copied, so later changes by the caller show up in Count and
        /// SelectedLocation.
        /// </summary>
        private IList<Feature> m_featureList = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseFeatureLayer"/> class with the specified layer name.
        /// </summary>
        /// <param name="layerName">The name of the layer to initialize this <see cref="BrowseLayer"/> with.</param>
        public BrowseFeatureLayer(string layerName, IList<Feature> featureCollection)
            : base(layerName)
        {
            if (featureCollection == null)
            {
                throw new ArgumentNullException("featureCollection");
            }
            m_featureList = featureCollection;
        }

        #region BrowseLayer overrides

        /// <summary>
        /// Gets the currently selected <see cref="ILocation"/>.
        /// </summary>
        public override ILocation SelectedLocation
        {
            get
            {
                // Any index outside 0..Count-1, including -1 when nothing is selected, gives null
                // instead of throwing.
                if (SelectedIndex < 0)
                {
                    return null;
                }

                if (SelectedIndex >= m_featureList.Count)
                {
                    return null;
                }

                return m_featureList[SelectedIndex];
            }
        }

        /// <summary>
        /// Gets the number of items in this <see cref="BrowseLayer"/>.
        /// </summary>
        public override int Count
        {
            get { return m_featureList.Count; }
        }

        #endregion
    }
}
