/*
 * Gathers map-service details once, in the constructor. It connects to the host, creates a
 * MapServer context and reads the default map name and document info through a DCOM proxy. It then
 * reads extensions, the description and web capabilities from the connection, and builds MapInfo
 * and the anonymous-access flag. Each of the first four lookups sits in its own try block, so a
 * failure leaves that field empty or default instead of stopping construction. The properties only
 * expose these stored values.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Connection.AGS;
using System.Collections.Specialized;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class MapServiceInfo
    {
        #region fields
        string defaultMapName;
        PropertySet documentInfo;
        List<string> extensions = new List<string>();
        List<string> capabilities = new List<string>();

        string description;

        MapInfo mapInfo;

        /// <summary>
        /// The constructor always replaces this value with the result of the anonymous token access
        /// check.
        /// </summary>
        bool allowKml = true;
        #endregion

        #region constructor(s)
        public MapServiceInfo(string host, string serviceName, Identity identity)
        {
            AGSServerConnection con = new AGSServerConnection(host, identity, true);
            IServerContext context = con.ServerObjectManager.CreateServerContext(serviceName, "MapServer");
            using (MapServerDcomProxy proxy = new MapServerDcomProxy(context, true))
            {
                try
                {
                    defaultMapName = proxy.GetDefaultMapName();
                }
                catch { }

                try
                {
                    this.documentInfo = proxy.GetDocumentInfo();
                }
                catch { }
                // These checks make sure DocumentInfo and its PropertyArray are never null, even
                // when GetDocumentInfo failed, so callers can iterate the properties without null
                // checks.
                if (documentInfo == null)
                    documentInfo = new PropertySet();
                if(documentInfo.PropertyArray == null)
                    documentInfo.PropertyArray = new PropertySetProperty[0];

                try
                {
                    StringCollection extColl = con.GetExtensionsForServerObject(serviceName, "MapServer");
                    foreach (string ext in extColl)
                        this.extensions.Add(ext);
                }
                catch { }   // Ignore errors; don't show any extensions

                try
                {
                    IServerObjectConfigurationInfo2 soci = (IServerObjectConfigurationInfo2)con.ServerObjectManager.GetConfigurationInfo(serviceName, "MapServer");
                    this.description = soci.Description;
                    // WebCapabilities is a comma-separated list: "Map,Query,Data" gives three
                    // entries. The entries are not trimmed, so "Map, Query" stores " Query", and
                    // SupportsQueryCapability would then be false.
                    string wc = soci.Info.GetProperty("WebCapabilities") as string;
                    if (!string.IsNullOrEmpty(wc))
                        this.capabilities.AddRange(wc.Split(','));
                }
                catch { }   // Ignore errors; don't show any capabilities
                // defaultMapName is still null here if GetDefaultMapName failed.
                this.mapInfo = new MapInfo(proxy, con, serviceName, this.defaultMapName);
                this.allowKml = RestUtils.IsAnonymousTokenAccessAllowed(con);
            }
        }
        #endregion constructor(s)


        #region properties
        public string ServiceDescription
        {
            get { return description; }
        }

        public string DefaultMapName
        {
            get { return defaultMapName; }
        }

        public PropertySet DocumentInfo
        {
            get { return documentInfo; }
        }

        public List<string> Extensions
        {
            get { return extensions; }
        }

        public List<string> Capabilities
        {
            get { return capabilities; }
        }

        public MapInfo MapInfo
        {
            get { return mapInfo; }
        }

        /// <summary>
        /// List.Contains compares whole strings and is case-sensitive, so only an exact "Map" entry
        /// counts.
        /// </summary>
        public bool SupportsMapCapability
        {
            get { return capabilities.Contains("Map"); }
        }

        public bool SupportsQueryCapability
        {
            get { return capabilities.Contains("Query"); }
        }

        public bool SupportsDataCapability
        {
            get { return capabilities.Contains("Data"); }
        }

        public bool AllowKml
        {
            get { return allowKml; }
        }
        #endregion
    }
}
