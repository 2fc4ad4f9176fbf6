using System;

namespace ESRI.ArcGIS.ADF.Manager
{
    /// <summary>
    /// Represents an OGC service.
    /// </summary>
    [Serializable]
    public class OGCServiceInfo
    {
        /// <summary>
        /// All three fields start as null when the parameterless constructor is used. That
        /// constructor exists for serialization and binding.
        /// </summary>
        private string _serviceName;
        private string _serviceType;
        private string _ogcCapabilityType;

        /// <summary>
        /// Creates an instance of the OGCServiceInfo.
        /// </summary>
        public OGCServiceInfo()
        {

        }

        /// <summary>
        /// Creates an instance of the OGCServiceInfo.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="serviceType"></param>
        /// <param name="ogcCapabilityType"></param>
        public OGCServiceInfo(string serviceName, string serviceType, string ogcCapabilityType)
        {
            // Assignment goes through the properties, which only store the values. No validation
            // is done.
            ServiceName = serviceName;
            ServiceType = serviceType;
            OGCCapabilityType = ogcCapabilityType;
        }

        /// <summary>
        /// The service name.
        /// </summary>
        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        /// <summary>
        /// The service type. 
        /// </summary>
        public string ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }

        /// <summary>
        /// The OGC service capability type e.g. ESRI (for WMS) and OGC (for WMTS) .
        /// </summary>
        public string OGCCapabilityType
        {
            get { return _ogcCapabilityType; }
            set { _ogcCapabilityType = value; }
        }
    }
}
