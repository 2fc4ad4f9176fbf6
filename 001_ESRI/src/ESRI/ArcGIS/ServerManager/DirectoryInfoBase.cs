using System;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A directory of the GIS server: its type and path. The pages read it from JSON.
    /// </summary>
    [Serializable]
    public class DirectoryInfoBase : IDirectoryInfo
    {
        public DirectoryTypeEnum Type { get; set; }
        public string Path { get; set; }
    }
}
