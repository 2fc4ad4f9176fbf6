/*
 * Holds one service's configuration and status: its identity as name and type, instance limits and
 * timeouts, recycling, isolation and startup settings, three property collections, and extensions.
 * It can be filled from a dictionary of parsed JSON values and written back as one JSON string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;

using ESRI.ArcGIS.ADF;

/// <summary>
/// Summary description for IServiceInfo.
/// </summary>
public interface IServiceInfo
{	
	/// <summary>
	/// Name and TypeName together identify a service, and IServicesManager methods take both.
	/// </summary>
	string Name {get;set;}
    string TypeName { get; }
    string NameAndType { get; }
	string Description { get;set;}
	int InstanceCount { get; set; }
	int InstanceInUseCount { get; set; }
	int IdleTimeout {get; set;}
	int InstancesPerContainer { get; set; }
    bool IsPooled {get; set;}
    bool WebEnabled { get; set; }
    string WebCapabilities { get; set; }
    int MaxInstances {get; set; }
    int MinInstances {get; set;}
    int UsageTimeout {get; set;}
    int WaitTimeout {get; set;}
	int RecycleInterval {get; set;}
	DateTime RecycleStartTime {get; set;}
    ServerIsolationLevelEnum IsolationLevel{get; set;}
    StartupTypeEnum StartupType{ get; set; }
	ServiceStatusEnum Status {get;set;}
    string CacheDir { get; set; }
    string SOMCacheDir { get; set; }
    NameValueCollection Properties { get; set; }        // Service (instance) properties
    NameValueCollection RecycleProperties { get; set; } // Recycle properties
    NameValueCollection Info { get; set; }              // Service description info
    string Source { get;}
    bool HasExtensions { get;}
    List<IExtensionInfo> Extensions { get;}	
    IExtensionInfo FindExtensionByName(string name);
    void setProperty(string propName, string value);
    string getProperty(string propName);
    void SetPublishDefault();
    /// <summary>
    /// Reads the settings from a dictionary of parsed JSON values and takes an IExtensionManager
    /// along with it.
    /// </summary>
    void GetFromJSONStringDictionary(Dictionary<string, object> dict, IExtensionManager exensionManager);
    /// <summary>
    /// Works in the opposite direction, producing the settings as a single JSON string.
    /// </summary>
    string GetAsJSONString();
}
