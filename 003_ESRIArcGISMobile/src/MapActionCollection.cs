using System;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Mobile.MapActions;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// The collection of all MapActions. In general, you do not create any instance of this class.
    /// Each instance of class SingleMap owns an instance of this class.
    /// </summary>
    [Editor("ESRI.ArcGIS.Mobile.Designer.MapActionCollectionEditor, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", typeof(System.Drawing.Design.UITypeEditor))]
    public class MapActionCollection : Collection<MapAction>
    {
        #region Constructor
        internal MapActionCollection(Map map)
        {
            m_map = map;
        }
        #endregion

        #region Properties
        internal Map Map
        {
            get
            {
                return m_map;
            }
        }
        #endregion

        #region Overrides of Collection<MapAction>

        /// <summary>
        /// Every list change is forwarded to the owning map after the list itself has changed.
        /// </summary>
        private void OnListChanged(ListChangedType type, int index)
        {
            m_map.OnMapActionsListChanged(type, index);
        }

        /// <summary>
        /// Clears the list.
        /// </summary>
        protected override void ClearItems()
        {
            // Each action is detached from the map before the list is emptied. A single Reset with
            // index -1 is raised afterwards.
            foreach (MapAction mapAction in this)
            {
                mapAction.SetMap(null);
            }
            base.ClearItems();
            OnListChanged(ListChangedType.Reset, -1);
        }
        /// <summary>
        /// Inserts item at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The instance of <see cref="MapAction"/>.</param>
        protected override void InsertItem(int index, MapAction item)
        {
            // The action is attached before it is inserted. The notification carries the insertion
            // index.
            item.SetMap(Map);
            base.InsertItem(index, item);
            OnListChanged(ListChangedType.ItemAdded, index);
        }

        /// <summary>
        /// Sets the item at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item"></param>
        protected override void SetItem(int index, MapAction item)
        {
            // Reassigning the same instance returns early. Otherwise the old.SetMap(null) below
            // would detach the action that was just attached.
            if (item == base[index])	//The same instance, no need to reset it.
                return;
            item.SetMap(Map);
            MapAction old = base[index];
            old.SetMap(null);
            base.SetItem(index, item);
            OnListChanged(ListChangedType.ItemChanged, index);
        }

        /// <summary>
        /// Removes the <see cref="T:System.Collections.ObjectModel.Collection`1"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            // The action is read and detached while it is still at this index, then removed.
            this[index].SetMap(null);
            base.RemoveItem(index);
            OnListChanged(ListChangedType.ItemDeleted, index);
        }
        #endregion

        /// <summary>
        /// Gets the first <c>MapAction</c> of the specified type.
        /// </summary>
        /// <param name="type">
        /// The type of the expected action.
        /// </param>
        /// <returns>
        /// Returns an instance of <c>MapAction</c> or null if the specified type doesn't exist.
        /// </returns>
        public MapAction GetFirstMapActionOfType(Type type)
        {
            foreach (MapAction mapAction in this)
            {
                // The type must match exactly, so subclasses of the requested type are not
                // returned.
                if (mapAction.GetType() == type)
                {
                    return mapAction;
                }
            }
            return null;
        }

        #region Member Variables
        private Map m_map;
        #endregion
    }
}
