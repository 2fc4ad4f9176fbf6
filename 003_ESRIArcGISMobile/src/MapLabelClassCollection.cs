using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Represents a strongly-typed list of <see cref="MapLabelClass"/> objects 
    /// that can be accessed by index.  Provides methods to search, sort, and 
    /// manipulate lists.
    /// </summary>
    public sealed class MapLabelClassCollection : Collection<MapLabelClass>
    {
        /// <summary>
        /// The list that holds the label classes of this collection.
        /// </summary>
        private List<MapLabelClass> m_innerList;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLabelClassCollection"/> class.
        /// </summary>
        /// <param name="map">The map with which this collection is associated</param>
        internal MapLabelClassCollection(Map map)
            : base(new List<MapLabelClass>())
        {
            // Items is the List passed to the base constructor, so sorting m_innerList reorders
            // what the collection exposes.
            m_innerList = Items as List<MapLabelClass>;
            // Label classes are gathered in layer order, and layers with a null list are skipped,
            // before the single sort.
            foreach (MapLayer ml in map.MapLayers)
            {
                IList<MapLabelClass> list = ml.MapLabelClasses;
                if (list != null)
                {
                    m_innerList.AddRange(list);
                }
            }
            
            // only sort if the size is greater than 1
            if (m_innerList.Count > 1)
            {
                // The sort uses MapLabelClass's default comparison, so MapLabelClass must be
                // comparable or this throws.
                m_innerList.Sort();
            }
        }
    }
}
