/*
 * Pairs an item with an envelope supplied by the caller so it can be stored as a bounded entry;
 * GetExtent returns that stored envelope as given and never recomputes it from the item.
 */
namespace ESRI.ArcGIS.Mobile.Geometries
{
    class NodeChild<T> : IBoundable
    {
        #region Member Variables
        private Envelope m_envelope;
        private T m_item;
        #endregion

        #region Constructor
        public NodeChild(Envelope envelope, T item)
        {
            m_envelope = envelope;
            m_item = item;
        }
        #endregion

        #region Member Functions

        /// <summary>
        /// <see cref="IBoundable.GetExtent()"/>
        /// </summary>
        public Envelope GetExtent()
        {
            return m_envelope;
        }

        public T Item
        {
            get
            {
                return m_item;
            }
        }
        #endregion
    }
}
