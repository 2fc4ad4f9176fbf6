using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>The layers of a data source, as a read-only view of the data source's own list.</summary>
    public class ReadOnlyLayerCollection : ReadOnlyCollection<Layer>
    {
        internal ReadOnlyLayerCollection(List<Layer> layers)
            : base(layers)
        {
        }

        /// <summary>The layer of the given name, or null if there is none.</summary>
        public Layer this[string name]
        {
            get
            {
                foreach (Layer layer in this)
                    if (layer.Name == name)
                        return layer;
                return null;
            }
        }
    }
}
