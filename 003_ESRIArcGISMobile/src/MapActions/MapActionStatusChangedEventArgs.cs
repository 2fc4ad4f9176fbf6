using System;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>The status a map action reports (MapAction.Activated, Completed, ... or an action's own code).</summary>
    public class MapActionStatusChangedEventArgs : EventArgs
    {
        private readonly int m_statusId;

        public MapActionStatusChangedEventArgs(int statusId)
        {
            m_statusId = statusId;
        }

        public int StatusId
        {
            get { return m_statusId; }
        }
    }
}
