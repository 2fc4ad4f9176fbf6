/*
 * Describes a globe service whose document path and two record limits are kept as text in the
 * inherited configuration properties. SetPublishDefault seeds defaults for a new service,
 * GetFromJSONStringDictionary copies the keys present in a parsed JSON object onto it, and
 * GetAsJSONString writes those three values ahead of the inherited members.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A globe service: its document and record limits, kept in its configuration properties.
    /// </summary>
    [Serializable]
    public class GlobeServiceInfo : ServiceInfo, IGlobeServiceInfo
    {
        public GlobeServiceInfo()
            : base("GlobeServer")
        {
        }

        public string FilePath
        {
            get { return getProperty("FilePath"); }
            set { setProperty("FilePath", value); }
        }

        public int MaxRecordCount
        {
            // The value is stored as text, so the getter parses it: "500" gives 500, while a
            // missing or non-numeric value such as "abc" gives 0.
            get { int value; return int.TryParse(getProperty("MaxRecordCount"), out value) ? value : 0; }
            set { setProperty("MaxRecordCount", value.ToString()); }
        }

        public int MaxBufferCount
        {
            get { int value; return int.TryParse(getProperty("MaxBufferCount"), out value) ? value : 0; }
            set { setProperty("MaxBufferCount", value.ToString()); }
        }

        public override void SetPublishDefault()
        {
            base.SetPublishDefault();
            MaxRecordCount = 500;
            MaxBufferCount = 100;
            this.Info["WebCapabilities"] = "Map,Query,Data";
        }

        public override void GetFromJSONStringDictionary(System.Collections.Generic.Dictionary<string, object> dict, IExtensionManager extManager)
        {
            // Keys absent from dict leave the current value untouched, and a JSON null reaches
            // Convert.ToString and becomes an empty string.
            base.GetFromJSONStringDictionary(dict, extManager);
            if (dict.ContainsKey("FilePath")) FilePath = Convert.ToString(dict["FilePath"]);
            if (dict.ContainsKey("MaxRecordCount")) MaxRecordCount = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxRecordCount");
            if (dict.ContainsKey("MaxBufferCount")) MaxBufferCount = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxBufferCount");
        }

        public override string GetAsJSONString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder json = new StringBuilder("{");
            // The path is serialized so it comes out quoted and escaped, while the integers are
            // written bare. Every member ends with a comma because SerializeAsJSON adds the
            // members that follow.
            json.AppendFormat("\"FilePath\":{0},", serializer.Serialize(FilePath));
            json.AppendFormat("\"MaxRecordCount\":{0},", MaxRecordCount);
            json.AppendFormat("\"MaxBufferCount\":{0},", MaxBufferCount);
            json.Append(SerializeAsJSON());
            json.Append("}");
            return json.ToString();
        }
    }
}
