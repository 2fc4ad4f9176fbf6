/*
 * Describes a service with the type string "GeometryServer". It reads JSON through the base class
 * alone and writes JSON by wrapping the base's SerializeAsJSON text in braces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{

    [Serializable]
    public class GeometryServiceInfo : ServiceInfo
    {
        public GeometryServiceInfo() : base("GeometryServer") {}

        public override void GetFromJSONStringDictionary(Dictionary<string, object> dict, IExtensionManager extManager)
        {
            base.GetFromJSONStringDictionary(dict, extManager);
        }

        public override string GetAsJSONString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(SerializeAsJSON());
            sb.Append("}");

            return sb.ToString();
        }
    }
}
