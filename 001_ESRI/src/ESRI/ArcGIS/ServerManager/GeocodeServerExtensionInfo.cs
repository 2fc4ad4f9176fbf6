using System;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.ServerManager
{
    // Used for ServerObjectExtension objects that DO NOT require ESRI.ArcGIS.Server.Exention 
    // in its constructor. To find out if your exension needs ESRI.ArcGIS.Server.Extension
    // you need simply to find the constructor that is being used in the class
    [Serializable]
    public class GeocodeServerExtensionInfo : ExtensionInfo
    {
        /// <summary>
        /// This takes only the type name. It does not take an ESRI.ArcGIS.Server.Extension.
        /// </summary>
        public GeocodeServerExtensionInfo(string typename)
            : base(typename)
        {
        }
       
    }


}
