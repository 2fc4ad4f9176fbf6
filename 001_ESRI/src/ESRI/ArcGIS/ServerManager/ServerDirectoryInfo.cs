using System;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A server directory (output, cache or jobs): besides type and path, the URL it is reached at,
    /// how its files are cleaned up, after how many minutes, and a description.
    /// </summary>
    [Serializable]
    public class ServerDirectoryInfo : DirectoryInfoBase, IServerDirectoryInfo
    {
        public string Url { get; set; }
        public ServerDirectoryCleaningModeEnum CleaningMode { get; set; }
        public string Description { get; set; }
        public int MaxFileAge { get; set; }
    }
}
