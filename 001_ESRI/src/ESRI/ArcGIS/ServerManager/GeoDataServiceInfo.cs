/*
 * Service description for the GeoDataServer service type. Its five string settings, from FilePath
 * to VirtualOutputDir, are stored through the base getProperty and setProperty under keys equal to
 * their property names. GetFromJSONStringDictionary reads these settings from a dictionary parsed
 * from JSON, and GetAsJSONString writes them back out. In both directions the base class handles
 * every other member. SetPublishDefault adds this type's publishing defaults on top of the base
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    [Serializable]
    public class GeoDataServiceInfo : ServiceInfo, IGeoDataServiceInfo
    {
        /// <summary>
        /// The type name passed here matches the "GeoDataServer" case in ServiceInfoFactory, which
        /// creates this class.
        /// </summary>
        public GeoDataServiceInfo()
            : base("GeoDataServer")
        {
        }

        #region IGeoDataServiceInfo Members

        public String FilePath
        {
            get
            {
                return getProperty("FilePath");
            }
            set
            {
                setProperty("FilePath", value);
            }
        }

        public String MapFile
        {
            get
            {
                return getProperty("MapFile");
            }
            set
            {
                setProperty("MapFile", value);
            }
        }

        public String DataFrame
        {
            get
            {
                return getProperty("DataFrame");
            }
            set
            {
                setProperty("DataFrame", value);
            }
        }

        public String OutputDir
        {
            get
            {
                return getProperty("OutputDir");
            }
            set
            {
                setProperty("OutputDir", value);
            }
        }

        public String VirtualOutputDir
        {
            get
            {
                return getProperty("VirtualOutputDir");
            }
            set
            {
                setProperty("VirtualOutputDir", value);
            }
        }

        #endregion
        #region IServiceInfo members
        public override bool HasExtensions
        {
            get { return true; }
        }

        public override void SetPublishDefault()
        {
            base.SetPublishDefault();
            // Stored as one comma-joined string, "Query,Extraction", under the WebCapabilities
            // key.
            Info["WebCapabilities"] = string.Join(",", new string[] { "Query","Extraction" });
            // Runs after the base defaults, so this value replaces any OutputDir the base may have
            // set.
            OutputDir = "::use_first";
        }
        #endregion
        #region IServiceInfo Members

        /// <summary>
        /// The base reads its own keys first. Each indexer below throws KeyNotFoundException if its
        /// key is absent, and a key present with a null value becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        public override void GetFromJSONStringDictionary(Dictionary<string, object> dict, IExtensionManager extManager)
        {
            base.GetFromJSONStringDictionary(dict, extManager);

            // Load properties from the JSON strings.
            FilePath = Convert.ToString(dict["FilePath"]);
            MapFile = Convert.ToString(dict["MapFile"]);
            DataFrame = Convert.ToString(dict["DataFrame"]);
            OutputDir = Convert.ToString(dict["OutputDir"]);
            VirtualOutputDir = Convert.ToString(dict["VirtualOutputDir"]);
        }

        /// <summary>
        /// The object is assembled by hand. Each value passes through JavaScriptSerializer so it is
        /// quoted and escaped; for example, a"b becomes "a\"b" and null becomes null. Every pair
        /// ends with a comma, and the text from SerializeAsJSON is appended directly before the
        /// closing brace.
        /// </summary>
        public override string GetAsJSONString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder sbJsonString = new StringBuilder();
            sbJsonString.Append("{");
            String serializedString;
            serializedString = serializer.Serialize(FilePath);
            sbJsonString.AppendFormat("\"FilePath\":{0},", serializedString);
            serializedString = serializer.Serialize(MapFile);
            sbJsonString.AppendFormat("\"MapFile\":{0},", serializedString);
            serializedString = serializer.Serialize(DataFrame);
            sbJsonString.AppendFormat("\"DataFrame\":{0},", serializedString);
            serializedString = serializer.Serialize(OutputDir);
            sbJsonString.AppendFormat("\"OutputDir\":{0},", serializedString);
            serializedString = serializer.Serialize(VirtualOutputDir);
            sbJsonString.AppendFormat("\"VirtualOutputDir\":{0},", serializedString);
            sbJsonString.Append(SerializeAsJSON());
            sbJsonString.Append("}");
            return sbJsonString.ToString();
        }

        #endregion
    }
}
