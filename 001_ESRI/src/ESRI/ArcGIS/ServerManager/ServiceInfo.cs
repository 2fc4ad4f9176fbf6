/*
 * ServiceInfo holds the settings and live counts of one service: pooling, instance limits,
 * timeouts, isolation level, startup type and status, plus three name/value collections for
 * free-form properties, recycle settings and info flags. Several typed properties are not fields
 * but views over those collections, so writing them stores a string under a fixed key in
 * Properties, RecycleProperties or Info. GetFromJSONStringDictionary fills the object from an
 * already-deserialized JSON dictionary and builds each extension through an IExtensionManager.
 * GetAsJSONString and SerializeAsJSON write the object back out under the same keys.
 * RecycleInterval is kept in seconds but is exchanged in JSON as whole hours: the reader
 * multiplies by 3600 and the writer divides by 3600.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ServerManager;
using System.Globalization;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    [Serializable]
    public class ServiceInfo : IServiceInfo
    {
        private string _name;
        private string _typeName;
        private string _description;
        /// <summary>
        /// Instance counts start at zero until a JSON load or a caller sets them.
        /// </summary>
        private int _instanceCount = 0;
        private int _instanceInUseCount = 0;
        private bool _isPooled;
        private int _maxInstances;
        private int _minInstances;
        private int _usageTimeout;
        private int _waitTimeout;
        private int _idleTimeout;
        private ServerIsolationLevelEnum _isolationLevel;
        private ServiceStatusEnum _status;

        /// <summary>
        /// A new instance starts Manual; only SetPublishDefault, a JSON load or a caller change it.
        /// </summary>
        private StartupTypeEnum _startupType = StartupTypeEnum.Manual;
        /// <summary>
        /// Default of 8 stays in effect unless a JSON load or a caller replaces it.
        /// </summary>
        private int _instancesPerContainer = 8;

        /// <summary>
        /// These collections are protected so subclasses can read and write them directly. Their
        /// setters replace the whole reference, and any typed property built on a collection then
        /// reads from the new one.
        /// </summary>
        protected NameValueCollection _recycleProperties = new NameValueCollection();
        private List<IExtensionInfo> _extensions = new List<IExtensionInfo>();
        protected NameValueCollection _properties = new NameValueCollection();
        protected NameValueCollection _info = new NameValueCollection();

        /// <summary>
        /// The type name is fixed here and has no setter. Name stays null until assigned.
        /// </summary>
        public ServiceInfo(string typeName)
        {
            _typeName = typeName;
        }

        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
        }  

        /// <summary>
        /// Joins name and type with a dot, e.g. Name "Roads" and type "MapServer" give
        /// "Roads.MapServer". A null Name gives ".MapServer", because concatenation treats null as
        /// empty.
        /// </summary>
        public string NameAndType
        {
            get
            {
                return _name + "." + _typeName;
            }
        }

        public string Description 
        {
            get
            {
                // Never returns null, so callers and the JSON writer always get a string.
                return (_description != null ? _description : string.Empty);
            }
            set
            {
                _description = value;
            }
        }
        
        public bool IsPooled 
        {
            get
            {
                return _isPooled;
            }
            set
            {
                _isPooled = value;
            }
        }
        
        public ServerIsolationLevelEnum IsolationLevel 
        {
            get
            {
                return _isolationLevel;
            }
            set
            {
                _isolationLevel = value;
            }
        }
        
        public int MaxInstances 
        {
            get
            {
                return _maxInstances;
            }
            set
            {
                _maxInstances = value;
            }
        }
        
        public int MinInstances 
        {
            get
            {
                return _minInstances;
            }
            set
            {
                _minInstances = value;
            }
        }
   
        public StartupTypeEnum StartupType 
        {
            get
            {
                return _startupType;
            }
            set
            {
                _startupType = value;
            }
        }
        
        public int UsageTimeout 
        {
            get
            {
                return _usageTimeout;
            }
            set
            {
                _usageTimeout = value;
            }
        }
        
        public int WaitTimeout 
        {
            get
            {
                return _waitTimeout;
            }
            set
            {
                _waitTimeout = value;
            }
        }
        
        public int IdleTimeout 
        {
            get
            {
                return _idleTimeout;
            }
            set
            {
                _idleTimeout = value;
            }
        }
  
        public ServiceStatusEnum Status 
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        
        public int InstanceCount 
        {
            get
            {
                return _instanceCount;
            }
            set
            {
                _instanceCount = value;
            }
        }
        
        public int InstanceInUseCount 
        {
            get
            {
                return _instanceInUseCount;
            }
            set
            {
                _instanceInUseCount = value;
            }
        }
        /// <summary>
        /// Stored in Properties under "CacheDir". Reading returns an empty string when the key is
        /// absent.
        /// </summary>
        public string CacheDir
        {
            get
            {
                return getProperty("CacheDir");
            }
            set
            {
                setProperty("CacheDir", value);
            }
        }
        public string SOMCacheDir
        {
            get
            {
                return getProperty("SOMCacheDir");
            }
            set
            {
                setProperty("SOMCacheDir", value);
            }
        }

        public NameValueCollection Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                _properties = value;
            }
        }

        public NameValueCollection RecycleProperties
        {
            get
            {
                return _recycleProperties;
            }
            set
            {
                _recycleProperties = value;
            }
        }

        public NameValueCollection Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }

        // Recycle Properties
        // Interval (int)
        // Start (DateTime)

        public int RecycleInterval
        {
            get
            {
                // Value is in seconds, as SetPublishDefault's 24 * 3600 shows. A missing key reads
                // as 0, and stored text that is not an integer makes int.Parse throw.
                if (_recycleProperties["Interval"] == null) return 0;
                return int.Parse(_recycleProperties["Interval"]);
            }
            set
            {
                _recycleProperties["Interval"] = value.ToString();
            }
        }

        public DateTime RecycleStartTime
        {
            get
            {
                // Only a missing key yields DateTime.MinValue. The setter keeps just the time of
                // day, so after storing MinValue the text is "00:00", and DateTime.Parse reads
                // that back as midnight on the current date, not as MinValue.
                if (_recycleProperties["Start"] == null) return DateTime.MinValue;
                return DateTime.Parse(_recycleProperties["Start"]);
            }
            set
            {
                // The invariant short time pattern is "HH:mm", so the date part and seconds are
                // dropped.
                _recycleProperties["Start"] = value.ToString("t", DateTimeFormatInfo.InvariantInfo);
            }
        }

        public int InstancesPerContainer
        {
            get
            {
                return _instancesPerContainer;
            }
            set
            {
                _instancesPerContainer = value;
            }
        }

        /// <summary>
        /// Reads "FilePath" straight from Properties and, unlike getProperty, returns null when it
        /// is absent. Subclasses may override it.
        /// </summary>
        public virtual string Source
        {
            get
            {
                return _properties["FilePath"];
            }
        }

        public bool WebEnabled
        {
            get
            {
                // A missing or unparseable value reads as false. bool.TryParse ignores case, so
                // "True" and "true" both count.
                bool value = false;
                bool.TryParse(Info["WebEnabled"], out value);
                return value;
            }
            set
            {
                // Stored as lowercase "true" or "false".
                Info["WebEnabled"] = value.ToString().ToLower();
            }
        }

        public string WebCapabilities
        {
            get
            {
                // Returns an empty string rather than null when the key is absent.
                return Info["WebCapabilities"] == null ? String.Empty : Info["WebCapabilities"].ToString();
            }
            set
            {
                Info["WebCapabilities"] = value;
            }
        }


        /// <summary>
        /// Pool and timeout fields are written directly. StartupType, RecycleInterval and
        /// RecycleStartTime go through their setters, so the recycle values land in
        /// RecycleProperties as strings. The interval of 86400 seconds is written to JSON as 24.
        /// </summary>
        public virtual void SetPublishDefault()
        {
            _isPooled = true;
            _minInstances = 1;
            _maxInstances = 2;
            _usageTimeout = 600;
            _waitTimeout = 60;
            _idleTimeout = 1800;
            _isolationLevel = ServerIsolationLevelEnum.High;
            this.StartupType = StartupTypeEnum.Automatic;
            this.RecycleInterval = 24 * 3600;
            this.RecycleStartTime = DateTime.MinValue;
            // Stores the same lowercase text that the WebEnabled setter would write.
            Info["WebEnabled"] = "true";
        }

        #region ICanHasExtensions members
        /// <summary>
        /// Reports false here whatever Extensions contains; subclasses override it to say they
        /// carry extensions.
        /// </summary>
        public virtual bool HasExtensions
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the live list, so callers add to and remove from the service's own extensions.
        /// There is no setter.
        /// </summary>
        public List<IExtensionInfo> Extensions
        {
            get { return _extensions; }
        } 
        #endregion

        public void setProperty(string propName, string value)
        {
            _properties[propName] = value;
        }

        /// <summary>
        /// Missing keys come back as an empty string, never null.
        /// </summary>
        public string getProperty(string propName)
        {
            return (_properties[propName] == null ? string.Empty : _properties[propName]);
        }

        /// <summary>
        /// Matches on TypeName without regard to case and returns the first match, or null when
        /// none matches or the list is empty.
        /// </summary>
        public IExtensionInfo FindExtensionByName(string name)
        {
            IExtensionInfo ret = null;
            foreach (IExtensionInfo extInfo in Extensions)
            {
                if (String.Compare(extInfo.TypeName, name, true) == 0) return extInfo;
            }
            return ret;
        }

        
        /// <summary>
        /// The three collections are replaced first, and only then do the typed setters write into
        /// them. As a result, top-level values such as CacheDir, RecycleInterval and WebEnabled
        /// override the same keys inside the nested objects; reversing this order would drop them.
        /// Keys read with dict[...] must exist, or the indexer throws KeyNotFoundException.
        /// Enum.Parse throws on a name that is not defined.
        /// </summary>
        public virtual void GetFromJSONStringDictionary(Dictionary<string, object> dict, IExtensionManager exensionManager)
        {
            this.Properties = JSONHelper.GetNameCollectionFromDictionaryObject(dict, "Properties");
            this.Info = JSONHelper.GetNameCollectionFromDictionaryObject(dict, "Info");
            this.RecycleProperties = JSONHelper.GetNameCollectionFromDictionaryObject(dict, "RecycleProperties");

            this.Name = Convert.ToString(dict["Name"]);
            this.Description = Convert.ToString(dict["Description"]);
            this.IsPooled = Convert.ToBoolean(dict["IsPooled"]);
            this.IsolationLevel = (ServerIsolationLevelEnum)Enum.Parse(typeof(ServerIsolationLevelEnum), Convert.ToString(dict["IsolationLevel"]));
            this.MaxInstances = 2; //Defaults
            this.MaxInstances = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxInstances");
            this.MinInstances = 1;
            this.MinInstances = JSONHelper.GetIntegerValueFromDictionary(dict, "MinInstances");
            this.StartupType = (StartupTypeEnum)Enum.Parse(typeof(StartupTypeEnum), Convert.ToString(dict["StartupType"]));
            this.UsageTimeout = 600;
            this.UsageTimeout = JSONHelper.GetIntegerValueFromDictionary(dict, "UsageTimeout");
            this.WaitTimeout = 60;
            this.WaitTimeout = JSONHelper.GetIntegerValueFromDictionary(dict, "WaitTimeout");
            this.IdleTimeout = 1800;
            this.IdleTimeout = JSONHelper.GetIntegerValueFromDictionary(dict, "IdleTimeout");
            this.Status = (ServiceStatusEnum)Enum.Parse(typeof(ServiceStatusEnum), Convert.ToString(dict["Status"]));
            this.InstanceCount = 0;
            this.InstanceCount = JSONHelper.GetIntegerValueFromDictionary(dict, "InstanceCount");
            this.InstanceInUseCount = 0;
            this.InstanceInUseCount = JSONHelper.GetIntegerValueFromDictionary(dict, "InstanceInUseCount");
            this.CacheDir = Convert.ToString(dict["CacheDir"]);
            this.SOMCacheDir = Convert.ToString(dict["SOMCacheDir"]);
            this.RecycleInterval = 0;
            this.RecycleInterval = JSONHelper.GetIntegerValueFromDictionary(dict, "RecycleInterval");
            // JSON carries hours, and this converts them to the seconds kept internally, e.g. 24
            // becomes 86400.
            this.RecycleInterval = this.RecycleInterval * 3600;
            string recycleStartTimeValue = Convert.ToString(dict["RecycleStartTime"]);
            // DateTime.Parse throws if the text cannot be read as a date or time. This write goes
            // through the setter, so only the time of day is kept.
            this.RecycleStartTime = DateTime.Parse(recycleStartTimeValue);
            this.InstancesPerContainer = 8;
            this.InstancesPerContainer = JSONHelper.GetIntegerValueFromDictionary(dict, "InstancesPerContainer");
            this.WebEnabled = Convert.ToBoolean(dict["WebEnabled"]);
            this.WebCapabilities = Convert.ToString(dict["WebCapabilities"]);
            
            // JavaScriptSerializer turns JSON arrays into object[], which is what this expects.
            // Any other shape leaves the list empty, because it is cleared first either way.
            object[] extensions = dict["Extensions"] as object[];
            this._extensions.Clear();
            if (extensions != null)
            {
                foreach (object ext in extensions)
                {
                    // Each element must be a JSON object with a TypeName. The manager creates the
                    // matching extension type, and that extension then reads its own fields from
                    // the same dictionary.
                    Dictionary<string, object> extDict = ext as Dictionary<string, object>;
                    string extTypeName = Convert.ToString(extDict["TypeName"]);
                    IExtensionInfo extInfo = exensionManager.CreateNewExtensionInfo(extTypeName);
                    extInfo.GetFromJSONStringDictionary(extDict);
                    this._extensions.Add(extInfo);
                }
            }
        }

        /// <summary>
        /// Adds the outer braces (doubled in the format string to escape them) around the body. The
        /// body is kept separate so subclasses can reuse SerializeAsJSON.
        /// </summary>
        public virtual string GetAsJSONString()
        {
            return string.Format("{{{0}}}", this.SerializeAsJSON());
        }

        /// <summary>
        /// Each value goes through JavaScriptSerializer, so strings are quoted and escaped. Enums
        /// come out as their numeric values, and Enum.Parse on the reading side accepts numeric
        /// text too, so the round trip holds. Every field ends with a comma, which relies on
        /// Extensions being written last.
        /// </summary>
        protected string SerializeAsJSON()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder sb = new StringBuilder();
            string sbValue = serializer.Serialize(this.Name);
            sb.AppendFormat("\"Name\":{0},", sbValue);
            sbValue = serializer.Serialize(this.TypeName);
            sb.AppendFormat("\"TypeName\":{0},", sbValue);
            sbValue = serializer.Serialize(this.NameAndType);
            sb.AppendFormat("\"NameAndType\":{0},", sbValue);
            sbValue = serializer.Serialize(this.Description);
            sb.AppendFormat("\"Description\":{0},", sbValue);
            sbValue = serializer.Serialize(this.IsPooled);
            sb.AppendFormat("\"IsPooled\":{0},", sbValue);
            sbValue = serializer.Serialize(this.IsolationLevel);
            sb.AppendFormat("\"IsolationLevel\":{0},", sbValue);
            sbValue = serializer.Serialize(this.MaxInstances);
            sb.AppendFormat("\"MaxInstances\":{0},", sbValue);
            sbValue = serializer.Serialize(this.MinInstances);
            sb.AppendFormat("\"MinInstances\":{0},", sbValue);
            sbValue = serializer.Serialize(this.StartupType);
            sb.AppendFormat("\"StartupType\":{0},", sbValue);
            sbValue = serializer.Serialize(this.UsageTimeout);
            sb.AppendFormat("\"UsageTimeout\":{0},", sbValue);
            sbValue = serializer.Serialize(this.WaitTimeout);
            sb.AppendFormat("\"WaitTimeout\":{0},", sbValue);
            sbValue = serializer.Serialize(this.IdleTimeout);
            sb.AppendFormat("\"IdleTimeout\":{0},", sbValue);
            sbValue = serializer.Serialize(this.Status);
            sb.AppendFormat("\"Status\":{0},", sbValue);
            sbValue = serializer.Serialize(this.InstanceCount);
            sb.AppendFormat("\"InstanceCount\":{0},", sbValue);
            sbValue = serializer.Serialize(this.InstanceInUseCount);
            sb.AppendFormat("\"InstanceInUseCount\":{0},", sbValue);
            sbValue = serializer.Serialize(this.CacheDir);
            sb.AppendFormat("\"CacheDir\":{0},", sbValue);
            sbValue = serializer.Serialize(this.SOMCacheDir);
            sb.AppendFormat("\"SOMCacheDir\":{0},", sbValue);
            // Collections use JSONHelper, matching the keys that GetFromJSONStringDictionary reads
            // back.
            sbValue = JSONHelper.NameValueCollectionToJSONString(this.Properties);
            sb.AppendFormat("\"Properties\":{0},", sbValue);
            sbValue = JSONHelper.NameValueCollectionToJSONString(this.RecycleProperties);
            sb.AppendFormat("\"RecycleProperties\":{0},", sbValue);
            sbValue = JSONHelper.NameValueCollectionToJSONString(this.Info);
            sb.AppendFormat("\"Info\":{0},", sbValue);
            // Integer division turns seconds back into whole hours; e.g. 5400 seconds is written
            // as 1, and the remainder is lost.
            sbValue = (this.RecycleInterval / 3600).ToString();
            sb.AppendFormat("\"RecycleInterval\":{0},", sbValue);
            // Formatted with the current culture's short time pattern, not the invariant one the
            // setter uses. The text is placed inside quotes by hand rather than through the
            // serializer.
            sbValue = this.RecycleStartTime.ToString("t");
            sb.AppendFormat("\"RecycleStartTime\":\"{0}\",", sbValue);
            sbValue = serializer.Serialize(this.InstancesPerContainer);
            sb.AppendFormat("\"InstancesPerContainer\":{0},", sbValue);

            // Written as a JSON boolean, which Convert.ToBoolean accepts when it is read back.
            sbValue = serializer.Serialize(this.WebEnabled);
            sb.AppendFormat("\"WebEnabled\":{0},", sbValue);

            // WebCapabilities is recomputed from the first extension on every serialization,
            // replacing any value set earlier. With no extensions the value already set is kept.
            if (Extensions.Count > 0)
                this.WebCapabilities = Extensions[0].WebCapabilitesToString();
            // The value here is the one recomputed just above whenever extensions exist.
            sbValue = serializer.Serialize(this.WebCapabilities);
            sb.AppendFormat("\"WebCapabilities\":{0},", sbValue);
            
            // Extensions are written by their own GetAsJSONString, with a comma between items and
            // none after the last. An empty list gives "[]".
            sb.Append("\"Extensions\":[");
            int i = 0;
            int j = this.Extensions.Count;
            foreach (IExtensionInfo extInfo in this.Extensions)
            {
                sb.Append(extInfo.GetAsJSONString());
                // j - 1 is the index of the last extension, which gets no trailing comma.
                if (i != j - 1)
                {
                    sb.Append(",");
                }
                i++;
            }
            sb.Append("]");
            return sb.ToString();
        }
    }
}
