using System;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The image server host registered with the GIS server: its host name and port.
    /// </summary>
    [Serializable]
    public class ImageServerHost : IImageServerHost
    {
        public string Host { get; set; }
        public int Port { get; set; }
    }
}
