/*
 * A serializable ExtensionInfo that only passes its type name to the base constructor.
 */
using System;

namespace ESRI.ArcGIS.ServerManager
{
    [Serializable()]
    public class MobileExtensionInfo : ExtensionInfo
    {
        public MobileExtensionInfo(string typename)
            : base(typename)
        {
        }
    }
}
