using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>
    /// An interaction of the user with a Map (pan, zoom, select, sketch). The map forwards its mouse
    /// and key events to its current map action while that action is active; the action reports its
    /// progress through StatusChanged.
    /// </summary>
    [DesignerCategory("code")]
    [Designer("ESRI.ArcGIS.Mobile.Designer.MapActionDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86")]
    public abstract class MapAction : Component
    {
        /// <summary>Status raised when the action becomes active.</summary>
        public const int Activated = 1000;
        /// <summary>Status raised when the action stops being active.</summary>
        public const int Deactivated = 1001;
        /// <summary>Status raised when the action has finished its work (the application library opens the
        /// identify results on 1005).</summary>
        public const int Completed = 1005;
        /// <summary>Status raised when the action is cancelled.</summary>
        public const int Cancelled = 1004;

        private Map m_map;
        private bool m_active;
        private bool m_actionInProgress;
        private readonly bool m_paintsOnMap;

        public event EventHandler<MapActionStatusChangedEventArgs> StatusChanged;

        protected MapAction()
            : this(false)
        {
        }

        /// <summary>
        /// Creates the action; when paintsOnMap is set, the map's Paint event is passed to OnMapPaint
        /// while the action is active, so the action can draw its feedback over the map.
        /// </summary>
        protected MapAction(bool paintsOnMap)
        {
            m_paintsOnMap = paintsOnMap;
        }

        [Browsable(false)]
        public Map Map
        {
            get { return m_map; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active
        {
            get { return m_active; }
            set
            {
                if (m_active == value)
                    return;
                OnActiveChanging(value);
                m_active = value;
                OnActiveChanged(value);
            }
        }

        [Browsable(false)]
        public bool ActionInProgress
        {
            get { return m_actionInProgress; }
            protected set { m_actionInProgress = value; }
        }

        /// <summary>Stops the action; an action in progress is abandoned.</summary>
        public virtual void Cancel()
        {
            m_actionInProgress = false;
            OnStatusChanged(Cancelled);
        }

        internal void SetMap(Map map)
        {
            if (m_map == map)
                return;
            OnSetMap(map);
            if (m_map != null && m_paintsOnMap)
                m_map.Paint -= MapPaint;
            m_map = map;
            if (m_map != null && m_paintsOnMap)
                m_map.Paint += MapPaint;
        }

        private void MapPaint(object sender, MapPaintEventArgs e)
        {
            if (m_active)
                OnMapPaint(e);
        }

        #region Dispatchers called by the Map

        internal void OnMouseDown(MapMouseEventArgs e)
        {
            if (m_active)
                OnMapMouseDown(e);
        }

        internal void OnMouseMove(MapMouseEventArgs e)
        {
            if (m_active)
                OnMapMouseMove(e);
        }

        internal void OnMouseUp(MapMouseEventArgs e)
        {
            if (m_active)
                OnMapMouseUp(e);
        }

        internal void OnDoubleClick(EventArgs e)
        {
            if (m_active)
                OnMapDoubleClick(e);
        }

        internal void OnKeyDown(KeyEventArgs e)
        {
            if (m_active)
                OnMapKeyDown(e);
        }

        internal void OnKeyPress(KeyPressEventArgs e)
        {
            if (m_active)
                OnMapKeyPress(e);
        }

        internal void OnKeyUp(KeyEventArgs e)
        {
            if (m_active)
                OnMapKeyUp(e);
        }

        #endregion

        #region Hooks for derived actions

        protected virtual void OnMapMouseDown(MapMouseEventArgs e)
        {
        }

        protected virtual void OnMapMouseMove(MapMouseEventArgs e)
        {
        }

        protected virtual void OnMapMouseUp(MapMouseEventArgs e)
        {
        }

        protected virtual void OnMapDoubleClick(EventArgs e)
        {
        }

        protected virtual void OnMapKeyDown(KeyEventArgs e)
        {
        }

        protected virtual void OnMapKeyPress(KeyPressEventArgs e)
        {
        }

        protected virtual void OnMapKeyUp(KeyEventArgs e)
        {
        }

        protected virtual void OnMapPaint(MapPaintEventArgs e)
        {
        }

        /// <summary>Called before the action is attached to another map (or detached with null).</summary>
        protected virtual void OnSetMap(Map map)
        {
        }

        protected virtual void OnActiveChanging(bool active)
        {
        }

        protected virtual void OnActiveChanged(bool active)
        {
            OnStatusChanged(active ? Activated : Deactivated);
        }

        protected virtual void OnStatusChanged(int statusId)
        {
            if (StatusChanged != null)
                StatusChanged(this, new MapActionStatusChangedEventArgs(statusId));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    SetMap(null);
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
