using System;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.ServerManager
{
    // Used for ServerObjectExtension objects that DO NOT require ESRI.ArcGIS.Server.Exention 
    // in its constructor. To find out if your exension needs ESRI.ArcGIS.Server.Extension
    // you need simply to find the constructor that is being used in the class
    [Serializable]
    public class NAExtensionInfo : ExtensionInfo
    {
        /// <summary>
        /// The type name is passed straight to the base class. Nothing else is set here.
        /// </summary>
        public NAExtensionInfo(string typename)
            : base(typename)
        {
        }
       
    }
}
