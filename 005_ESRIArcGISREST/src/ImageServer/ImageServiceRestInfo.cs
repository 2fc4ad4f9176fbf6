/*
 * Collects what the REST layer shows about one image service. The constructor opens a server
 * context and a DCOM proxy, then reads the service info, the server object extensions, the
 * configuration description, the KML permission and the version. The first three reads swallow any
 * exception, leaving info and description null and extensions empty. The KML check and the version
 * read are unguarded, so their failures escape the constructor. Every value is fixed after
 * construction except the geographic extent, which is computed on first read.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Connection.AGS;
using System.Collections.Specialized;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.REST.ImageServer
{
    internal class ImageServiceRestInfo
    {
        private ImageServiceInfo info;
        private string description;
        private EnvelopeN geogExtent;
        private List<string> extensions = new List<string>();
        private double version;
        private bool allowKml = true;

        public ImageServiceRestInfo(string host, string serviceName, Identity identity)
        {
            AGSServerConnection connection = new AGSServerConnection(host, identity, true);
            IServerContext context = connection.ServerObjectManager.CreateServerContext(serviceName, "ImageServer");
            using (ImageServerDcomProxy proxy = new ImageServerDcomProxy(context, true))
            {
                try
                {
                    info = proxy.GetServiceInfo();
                }
                catch { }
                
                try
                {
                    StringCollection extensionNames = connection.GetExtensionsForServerObject(serviceName, "ImageServer");
                    foreach (string name in extensionNames)
                        extensions.Add(name);

                }
                catch { }

                try
                {
                    description = connection.ServerObjectManager.GetConfigurationInfo(serviceName, "ImageServer").Description;
                }
                catch { }

                allowKml = RestUtils.IsAnonymousTokenAccessAllowed(connection);
                // The version string is parsed with the invariant culture, so a value like "10.0"
                // reads as 10 whatever the server's locale is.
                version = Convert.ToDouble(proxy.GetVersion(), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public ImageServiceInfo ImageServiceInfo
        {
            get { return info; }
        }

        public string Description
        {
            get { return description; }
        }

        public List<string> Extensions
        {
            get { return extensions; }
        }

        public double Version
        {
            get { return this.version; }
        }

        public EnvelopeN GeogExtent
        {
            get
            {
                if (geogExtent == null)
                {
                    // Computed from the service extent on first read and then kept. It depends on
                    // info having loaded in the constructor.
                    geogExtent = RestUtils.ToGeographicExtent(info.Extent as EnvelopeN);
                }

                return geogExtent;
            }
        }

        public bool AllowKml
        {
            get
            {
                return allowKml;
            }
        }
    }

}
