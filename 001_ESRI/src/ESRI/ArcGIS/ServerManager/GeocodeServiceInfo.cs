using System;
using System.Text;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// Represents a geocode service info and provides methods for manipulating the geocode service info.
    /// </summary>
    [Serializable]
    public class GeocodeServiceInfo : ESRI.ArcGIS.ServerManager.ServiceInfo, IGeocodeServiceInfo
    {
        /// <summary>
        /// Creates a geocode service info.
        /// </summary>
        public GeocodeServiceInfo()
            : base("GeocodeServer")
        {
        }

        /// <summary>
        /// Gets the data source path of this GeocodeServiceInfo.
        /// </summary>
        public override string Source
        {
            get
            {
                // Joins the two stored values with a backslash. For example, "C:\data" and
                // "Streets" give "C:\data\Streets". A null value adds nothing, so a missing
                // workspace gives "\Streets".
                return _properties["LocatorWorkspacePath"] + @"\" + _properties["Locator"];
            }
        }

        /// <summary>
        /// Gets or sets the name of the locator of this GeocodeServiceInfo.
        /// </summary>
        public string Locator
        {
            get
            {
                return _properties["Locator"];
            }
            set
            {
                _properties["Locator"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Locator workspace path in this GeocodeServiceInfo.
        /// </summary>
        public string LocatorWorkspacePath
        {
            get
            {
                return _properties["LocatorWorkspacePath"];
            }
            set
            {
                _properties["LocatorWorkspacePath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Locator workspace connection string in this GeocodeServiceInfo.
        /// </summary>
        public string LocatorWorkspaceConnectionString
        {
            get
            {
                return _properties["LocatorWorkspaceConnectionString"];
            }
            set
            {
                _properties["LocatorWorkspaceConnectionString"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the SuggestedBatchSize of this GeocodeServiceInfo.
        /// </summary>
        public int SuggestedBatchSize
        {
            get
            {
                // Numbers are stored as strings. A null entry reads as 0, and a non-numeric string
                // makes int.Parse throw FormatException.
                if (_properties["SuggestedBatchSize"] == null)
                    return 0;
                else
                    return int.Parse(_properties["SuggestedBatchSize"]);
            }
            set
            {
                // Written with ToString so the getter's int.Parse can read it back.
                _properties["SuggestedBatchSize"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the MaxBatchSize of this GeocodeServiceInfo.
        /// </summary>
        public int MaxBatchSize
        {
            get
            {
                if (_properties["MaxBatchSize"] == null)
                    return 0;
                else
                    return int.Parse(_properties["MaxBatchSize"]);
            }
            set
            {
                _properties["MaxBatchSize"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the MaxResultSize of this GeocodeServiceInfo.
        /// </summary>
        public int MaxResultSize
        {
            get
            {
                if (_properties["MaxResultSize"] == null)
                    return 0;
                else
                    return int.Parse(_properties["MaxResultSize"]);
            }
            set
            {
                _properties["MaxResultSize"] = value.ToString();
            }
        }

        /// <summary>
        /// Sets the publishing default properties for this geocode serivce info.
        /// </summary>
        public override void SetPublishDefault()
        {
            // Base defaults are applied first, so the assignments below win over any of the same
            // keys the base sets.
            base.SetPublishDefault();

            SuggestedBatchSize = 1000;
            MaxBatchSize = 1000;
            MaxResultSize = 500;
            // Advertises both forward and reverse geocoding.
            this.Info["WebCapabilities"] = "Geocode,ReverseGeocode";
        }

        /// <summary>
        /// Gets the configuration properities from object.
        /// </summary>
        /// <param name="dict">The object.</param>
        public override void GetFromJSONStringDictionary(System.Collections.Generic.Dictionary<string, object> dict, IExtensionManager extManager)
        {
            base.GetFromJSONStringDictionary(dict, extManager);

            // The Dictionary indexer throws KeyNotFoundException when a key is absent.
            // Convert.ToString turns a null value into an empty string.
            this.Locator = System.Convert.ToString(dict["Locator"]);
            this.LocatorWorkspacePath = System.Convert.ToString(dict["LocatorWorkspacePath"]);
            this.LocatorWorkspaceConnectionString = System.Convert.ToString(dict["LocatorWorkspaceConnectionString"]);
            this.SuggestedBatchSize = JSONHelper.GetIntegerValueFromDictionary(dict, "SuggestedBatchSize");
            this.MaxBatchSize = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxBatchSize");
            this.MaxResultSize = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxResultSize");
        }

        /// <summary>
        /// Serializes the configuration properties in the geocode service info object to JSON string.
        /// </summary>
        /// <returns>The JSON string representing the geocode service info object.</returns>
        public override string GetAsJSONString()
        {
            System.Web.Script.Serialization.JavaScriptSerializer javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            System.Text.StringBuilder json = new System.Text.StringBuilder();
            json.Append("{");
            // JavaScriptSerializer quotes and escapes strings and writes ints bare. For example,
            // MaxBatchSize 1000 becomes "MaxBatchSize":1000, in the output.
            string strJSON = javaScriptSerializer.Serialize(this.Locator);
            json.AppendFormat("\"Locator\":{0},", strJSON);
            strJSON = javaScriptSerializer.Serialize(this.LocatorWorkspacePath);
            json.AppendFormat("\"LocatorWorkspacePath\":{0},", strJSON);
            strJSON = javaScriptSerializer.Serialize(this.LocatorWorkspaceConnectionString);
            json.AppendFormat("\"LocatorWorkspaceConnectionString\":{0},", strJSON);
            strJSON = javaScriptSerializer.Serialize(this.SuggestedBatchSize);
            json.AppendFormat("\"SuggestedBatchSize\":{0},", strJSON);
            strJSON = javaScriptSerializer.Serialize(this.MaxBatchSize);
            json.AppendFormat("\"MaxBatchSize\":{0},", strJSON);
            strJSON = javaScriptSerializer.Serialize(this.MaxResultSize);
            json.AppendFormat("\"MaxResultSize\":{0},", strJSON);

            // Every member above ends with a comma, so the result is valid JSON only if
            // SerializeAsJSON appends at least one further member.
            json.Append(SerializeAsJSON());
            json.Append("}");
            return json.ToString();
        }
    }
}
