using System;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// What the synchronize task remembers between runs (the project's .sync file): when data was
    /// last got and updates last posted, and the errors of each, or null when there were none.
    /// </summary>
    public class SynchronizationModuleState
    {
        public DateTime LastGetDataTime { get; set; }

        public DateTime LastPostUpdatesTime { get; set; }

        public string LastGetDataErrors { get; set; }

        public string LastPostUpdatesErrors { get; set; }
    }
}
