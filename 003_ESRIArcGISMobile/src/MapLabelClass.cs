using System;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile
{
    #region public sealed class MapLabelClass : IComparable<MapLabelClass>, INotifyPropertyChanged

    /// <summary>
    /// Represents a label class for a map layer.
    /// </summary>
    public sealed class MapLabelClass : IComparable<MapLabelClass>, INotifyPropertyChanged
    {
        #region Fields

        private LabelClass m_labelClass;
        private MapLayer m_mapLayer;
        /// <summary>
        /// Label classes start visible until Visible is set to false.
        /// </summary>
        private bool m_visible = true;

        #endregion Fields

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLabelClass"/> class.
        /// </summary>
        /// <param name="mapLayer">The <see cref="MapLayer">map layer</see> associated with the label class.</param>
        /// <param name="labelClass">Specifies the underlying <see cref="LabelClass">label class</see>.</param>
        internal MapLabelClass(MapLayer mapLayer, LabelClass labelClass)
        {
            m_mapLayer = mapLayer;
            m_labelClass = labelClass;
        }

        #endregion Constructors/Destructors

        #region Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler ph = PropertyChanged;
            if (ph == null)
            {
                return;
            }

            ph(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns the underlying <see cref="LabelClass">label class</see>.
        /// </summary>
        internal LabelClass LabelClass
        {
            get
            {
                return m_labelClass;
            }
        }

        /// <summary>
        /// Returns the <see cref="MapLabelClass">label class</see> display name.
        /// </summary>
        public string Name
        {
            get
            {
                return m_labelClass.Name;
            }
        }

        /// <summary>
        /// Determines whether the <see cref="MapLabelClass">label  class</see> is visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_visible;
            }

            set
            {
                // Setting the current value again raises no PropertyChanged, so listeners see only
                // real changes.
                if (m_visible == value)
                {
                    return;
                }

                m_visible = value;
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Returns the associated MapLayer.
        /// </summary>
        public MapLayer MapLayer
        {
            get
            {
                return m_mapLayer;
            }
        }

        /// <summary>
        /// Returns the associated Map.
        /// </summary>
        public Map Map
        {
            get
            {
                return m_mapLayer.Map;
            }
        }

        #endregion Properties

        #region IComparable<MapLabelClass> Members

        /// <summary>
        /// Compares the MapLabelClass with the specified other MapLabelClass object. When sorting MapLabelClass objects of the same type,
        /// use the LabelClass.Priority, the index of the MapLayer in the map and LabelClassGroupIndex to determine sort order.
        /// </summary>
        /// <param name="other">The other <see cref="MapLabelClass">MapLabelClass object</see> to compare to.</param>
        /// <returns>When less than 0, the MapLabelClass precedes the specified <paramref name="other"/> object in sort order, equal 0, the same sort order and greater than 0 the specified <paramref name="other"/> object precedes the MapLabelClass object in the sort order.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="other" /> is <see langword="null"/>.</exception>
        public int CompareTo(MapLabelClass other)
        {
            // A null other throws instead of being ordered.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // A higher Priority sorts first. For example, this priority 5 and other priority 2
            // give Sign(2 - 5) = -1, so this precedes other. Math.Sign reduces every step to -1, 0
            // or 1.
            int val = Math.Sign(other.LabelClass.Priority - LabelClass.Priority);

            if (val != 0)
            {
                return val;
            }

            // Both layers are looked up in this label class's Map. A layer at a lower index in
            // MapLayers sorts first. For example, index 1 against index 3 gives Sign(-2) = -1.
            int deltaDrawOrder =
                Map.MapLayers.IndexOf(this.MapLayer) - Map.MapLayers.IndexOf(other.MapLayer);

            val = Math.Sign(deltaDrawOrder);

            if (val != 0)
            {
                return val;
            }

            // This is the last tie-breaker, and unlike Priority it is ascending. A lower
            // LabelClassGroupIndex sorts first, and 0 is returned only when all three keys match.
            return Math.Sign(LabelClass.LabelClassGroupIndex - other.LabelClass.LabelClassGroupIndex);
        }

        #endregion
    }

    #endregion public sealed class MapLabelClass : IComparable<MapLabelClass>, INotifyPropertyChanged
}
