/*
 * Maps the server's stored service configurations to service infos and back, and sets their status
 * through the store. Reads convert each ServiceConfiguration with ToServiceInfo. It puts the
 * service's own type first among the extensions, then one extension for each extension type the
 * store lists for that type. Writes go through ToConfiguration. It folds that first entry's web
 * settings back into the service's own info entries and stores the other extensions as
 * ServiceExtension records. The filtered GetServices overloads chain: by folder, then by type
 * name, then by an enabled extension.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.ArcGISServer;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The server's services: their configurations as service infos (the service's own type first in
    /// its extensions, holding its web access), their status, and a preview image.
    /// </summary>
    public partial class ArcGISServerManager : IServicesManager
    {
        public IServiceInfo CreateServiceInfoFromJSON(string typeName, string jsonString)
        {
            // The factory picks the ServiceInfo class for the type name; JSON that is an array or
            // a scalar rather than an object makes dict null.
            ServiceInfo info = (ServiceInfo)ServiceInfoFactory.CreateInstance(typeName);
            Dictionary<string, object> dict = new JavaScriptSerializer().DeserializeObject(jsonString) as Dictionary<string, object>;
            info.GetFromJSONStringDictionary(dict, this);
            return info;
        }

        /// <summary>A new service of the type with the server's defaults, its type's web access and extensions.</summary>
        public IServiceInfo CreateNewServiceInstance(string typeName)
        {
            ServiceInfo info = (ServiceInfo)ServiceInfoFactory.CreateInstance(typeName);
            info.SetPublishDefault();
            // The service's own entry takes its capabilities from the type's record in the store,
            // all switched on by SetPublishDefault, then narrowed to the service's default
            // WebCapabilities list when it has one.
            IExtensionInfo own = CreateNewExtensionInfo(typeName);
            own.SetPublishDefault();
            if (info.Info["WebCapabilities"] != null)
                own.EnableWebCapabilitiesFromString(info.Info["WebCapabilities"]);
            // SetPublishDefault leaves an extension disabled; the service's own entry is switched
            // on here, while the other extensions stay disabled.
            own.Enabled = true;
            info.Extensions.Add(own);
            // One further, disabled extension for each extension type the store lists under this
            // service type.
            foreach (ServerObjectTypeInfo extension in TypeOf(Store, typeName).Extensions)
            {
                IExtensionInfo extensionInfo = CreateNewExtensionInfo(extension.Name);
                extensionInfo.SetPublishDefault();
                info.Extensions.Add(extensionInfo);
            }
            return info;
        }

        public IServiceInfo[] GetServices(string folder, string typeName, string extension)
        {
            List<IServiceInfo> services = new List<IServiceInfo>();
            foreach (IServiceInfo service in GetServices(folder, typeName))
            {
                // A null or empty extension name keeps every service; otherwise a service is kept
                // only when it has that extension and it is enabled.
                if (string.IsNullOrEmpty(extension))
                    services.Add(service);
                else
                {
                    IExtensionInfo ext = ((ServiceInfo)service).FindExtensionByName(extension);
                    if (ext != null && ext.Enabled)
                        services.Add(service);
                }
            }
            return services.ToArray();
        }

        public IServiceInfo[] GetServices(string folder, string typeName)
        {
            List<IServiceInfo> services = new List<IServiceInfo>();
            // A null or empty type name keeps every service in the folder; type names compare
            // without regard to case.
            foreach (IServiceInfo service in GetServices(folder))
                if (string.IsNullOrEmpty(typeName) || string.Equals(service.TypeName, typeName, StringComparison.OrdinalIgnoreCase))
                    services.Add(service);
            return services.ToArray();
        }

        public IServiceInfo[] GetServices(string folder)
        {
            ServerStore store = Store;
            // One store serves the whole listing, so every conversion reads types from the same
            // store; a null folder is passed on as the empty string.
            return store.GetServices(folder ?? string.Empty).ConvertAll(s => (IServiceInfo)ToServiceInfo(store, s)).ToArray();
        }

        public IServiceInfo GetService(string serviceName, string typeName)
        {
            ServerStore store = Store;
            ServiceConfiguration service = store.GetService(serviceName, typeName);
            return service == null ? null : ToServiceInfo(store, service);
        }

        public bool DoesServiceAlreadyExist(string serviceName, string typeName)
        {
            return Store.ServiceExists(serviceName, typeName);
        }

        public ServiceStatusEnum GetServiceStatus(string serviceName, string typeName)
        {
            ServiceConfiguration service = Store.GetService(serviceName, typeName);
            if (service == null)
                throw new ArgumentException("No such service: " + serviceName + "." + typeName);
            // The stored status text is parsed without regard to case; text that names no member
            // makes Enum.Parse throw ArgumentException.
            return (ServiceStatusEnum)Enum.Parse(typeof(ServiceStatusEnum), service.Status, true);
        }

        public void StartService(string serviceName, string typeName)
        {
            // Written as literal text, the same text ToConfiguration stores for Started, while
            // stop and pause use the enum member names.
            Store.SetServiceStatus(serviceName, typeName, "Started");
        }

        public void StopService(string serviceName, string typeName)
        {
            Store.SetServiceStatus(serviceName, typeName, ServiceStatusEnum.Stopped.ToString());
        }

        public void PauseService(string serviceName, string typeName)
        {
            Store.SetServiceStatus(serviceName, typeName, ServiceStatusEnum.Paused.ToString());
        }

        public void DeleteService(string serviceName, string typeName)
        {
            Store.DeleteService(serviceName, typeName);
        }

        /// <summary>Adds the service; one that starts automatically is started.</summary>
        public void AddService(IServiceInfo service)
        {
            ServiceConfiguration configuration = ToConfiguration(service);
            // The status the caller set is replaced: automatic startup gives "Started", manual
            // gives "Stopped".
            configuration.Status = service.StartupType == StartupTypeEnum.Automatic ? "Started" : "Stopped";
            Store.AddService(configuration);
        }

        public void UpdateService(IServiceInfo service)
        {
            ServerStore store = Store;
            ServiceConfiguration current = store.GetService(service.Name, service.TypeName);
            ServiceConfiguration configuration = ToConfiguration(service);
            // An update keeps the status the store already holds, so editing a running service
            // neither stops nor starts it; for a service not yet stored, the status from the info
            // is written.
            if (current != null)
                configuration.Status = current.Status;
            store.UpdateService(configuration);
        }

        /// <summary>A map service's map at its full extent, drawn as a PNG of the asked size by the service's
        /// export; null for a service that has no map.</summary>
        public byte[] GetPreviewImage(string serviceType, string serviceName, int height, int width)
        {
            // An unknown service throws before the type check, so a wrong name fails even for
            // types that would return null.
            if (Store.GetService(serviceName, serviceType) == null)
                throw new ArgumentException("No such service: " + serviceName + "." + serviceType);
            // The comparison is case-sensitive: "mapserver" gets null.
            if (serviceType != "MapServer")
                return null;
            // The proxy is disposed whether the export returns or throws.
            using (MapServerProxy proxy = MapServerProxy.Create(_host, serviceName, null))
            {
                // The default map's default description decides what is drawn, its extent
                // included.
                MapDescription map = proxy.GetServerInfo(proxy.GetDefaultMapName()).DefaultMapDescription;
                // MIME data puts the PNG bytes themselves in ImageData; note that the arguments
                // arrive as height, then width.
                ImageDescription image = new ImageDescription
                {
                    ImageType = new ImageType { ImageFormat = esriImageFormat.esriImagePNG, ImageReturnType = esriImageReturnType.esriImageReturnMimeData },
                    ImageDisplay = new ImageDisplay { ImageWidth = width, ImageHeight = height, ImageDPI = 96 }
                };
                return proxy.ExportMapImage(map, image).ImageData;
            }
        }

        /// <summary>
        /// For callers without a store at hand; a new store is opened through Store.
        /// </summary>
        private ServiceInfo ToServiceInfo(ServiceConfiguration service)
        {
            return ToServiceInfo(Store, service);
        }

        private ServiceInfo ToServiceInfo(ServerStore store, ServiceConfiguration service)
        {
            ServiceInfo info = (ServiceInfo)ServiceInfoFactory.CreateInstance(service.Type);
            info.Name = service.Name;
            info.Description = service.Description;
            // Status, startup type and isolation are kept as text and parsed without regard to
            // case; unknown text throws ArgumentException.
            info.Status = (ServiceStatusEnum)Enum.Parse(typeof(ServiceStatusEnum), service.Status, true);
            info.StartupType = (StartupTypeEnum)Enum.Parse(typeof(StartupTypeEnum), service.StartupType, true);
            info.IsPooled = service.IsPooled;
            info.MinInstances = service.MinInstances;
            info.MaxInstances = service.MaxInstances;
            info.WaitTimeout = service.WaitTimeout;
            info.UsageTimeout = service.UsageTimeout;
            info.IdleTimeout = service.IdleTimeout;
            info.IsolationLevel = (ServerIsolationLevelEnum)Enum.Parse(typeof(ServerIsolationLevelEnum), service.Isolation, true);
            info.InstancesPerContainer = service.InstancesPerContainer;
            // The store keeps the recycling interval in hours.
            info.RecycleInterval = service.RecycleInterval * 3600;
            // The start time is kept as 24-hour "HH:mm" text, so "02:30" gives today's date at
            // 02:30; any other shape makes ParseExact throw FormatException.
            info.RecycleStartTime = DateTime.ParseExact(service.RecycleStartTime, "HH:mm", CultureInfo.InvariantCulture);
            info.Properties = ToCollection(service.Properties);
            info.Info = ToCollection(service.Info);

            ServerObjectTypeInfo type = TypeOf(store, service.Type);
            ExtensionInfo own = CreateExtensionInfo(type, service.Type);
            own.Enabled = true;
            // ToCollection builds a new collection, so the service and its own entry each hold a
            // separate copy of the info.
            own.Info = ToCollection(service.Info);
            // An empty info list passes null, which turns every capability of the type off.
            own.EnableWebCapabilitiesFromString(service.Info.Count == 0 ? null : NameValue.Get(service.Info, "WebCapabilities"));
            info.Extensions.Add(own);
            foreach (ServerObjectTypeInfo extensionType in type.Extensions)
            {
                ExtensionInfo extension = CreateExtensionInfo(extensionType, extensionType.Name);
                // An extension type without a stored record keeps what CreateExtensionInfo gives:
                // disabled, with every capability off.
                ServiceExtension stored = service.FindExtension(extensionType.Name);
                if (stored != null)
                {
                    extension.Enabled = stored.Enabled;
                    extension.Properties = ToCollection(stored.Properties);
                    extension.Info = ToCollection(stored.Info);
                    extension.EnableWebCapabilitiesFromString(NameValue.Get(stored.Info, "WebCapabilities"));
                }
                info.Extensions.Add(extension);
            }
            return info;
        }

        private static ServiceConfiguration ToConfiguration(IServiceInfo service)
        {
            // An IServiceInfo that is not a ServiceInfo makes this cast throw
            // InvalidCastException.
            ServiceInfo info = (ServiceInfo)service;
            ServiceConfiguration configuration = new ServiceConfiguration();
            configuration.Name = info.Name;
            configuration.Type = info.TypeName;
            configuration.Description = info.Description;
            // Started has other names too (Running), which the store does not know.
            configuration.Status = info.Status == ServiceStatusEnum.Started ? "Started" : info.Status.ToString();
            configuration.StartupType = info.StartupType == StartupTypeEnum.Automatic ? "Automatic" : "Manual";
            configuration.IsPooled = info.IsPooled;
            configuration.MinInstances = info.MinInstances;
            configuration.MaxInstances = info.MaxInstances;
            configuration.WaitTimeout = info.WaitTimeout;
            configuration.UsageTimeout = info.UsageTimeout;
            configuration.IdleTimeout = info.IdleTimeout;
            configuration.Isolation = info.IsolationLevel.ToString();
            configuration.InstancesPerContainer = info.InstancesPerContainer;
            // Seconds go back to hours by integer division, so 5400 seconds (1.5 hours) is stored
            // as 1 and reads back as 3600.
            configuration.RecycleInterval = info.RecycleInterval / 3600;
            // Only the time of day is stored; the date part is dropped.
            configuration.RecycleStartTime = info.RecycleStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            configuration.Properties = ToList(info.Properties);
            configuration.Info = ToList(info.Info);
            for (int i = 0; i < info.Extensions.Count; i++)
            {
                IExtensionInfo extension = info.Extensions[i];
                // The entry named like the service's type is the service's own; it is not stored
                // as an extension, and its web settings overwrite any such entries copied from the
                // service's Info just above.
                if (string.Equals(extension.TypeName, info.TypeName, StringComparison.OrdinalIgnoreCase))
                {
                    // The service's own web settings.
                    NameValue.Set(configuration.Info, "WebEnabled", extension.WebEnabled.ToString().ToLower());
                    NameValue.Set(configuration.Info, "WebCapabilities", extension.WebCapabilitesToString());
                    continue;
                }
                // Other extensions are stored with their enabled capabilities written into their
                // info; their WebEnabled setting travels in their info as it already stands.
                ServiceExtension stored = new ServiceExtension();
                stored.TypeName = extension.TypeName;
                stored.Enabled = extension.Enabled;
                stored.Properties = ToList(extension.Properties);
                stored.Info = ToList(extension.Info);
                NameValue.Set(stored.Info, "WebCapabilities", extension.WebCapabilitesToString());
                configuration.Extensions.Add(stored);
            }
            return configuration;
        }
    }
}
