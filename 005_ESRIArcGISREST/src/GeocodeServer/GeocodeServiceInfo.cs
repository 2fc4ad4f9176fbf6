/*
 * Gathers a geocode service's metadata in one pass at construction: address, candidate and
 * intersection candidate fields, locator properties, spatial reference, description, web
 * capabilities and whether KML is allowed. It opens a server connection and context and queries
 * the service through a DCOM proxy that is disposed at the end of the using block. It also reads
 * the service configuration through the server object manager. Most lookups swallow failures and
 * leave a default, so the getters return stored values and may return null for intersection
 * fields, spatial reference or description.
 */
using System;
using System.Collections.Generic;
using System.Web;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
    internal class GeocodeServiceInfo
    {
        Fields addressFields;
        Fields candidateFields;
        Fields intersectionCandiateFields;
        PropertySet properties;
        SpatialReference spatialReference;
        string description;
        List<string> capabilities = new List<string>();
        bool allowKml = true;
        bool allowIntersectionFields = true;

        public GeocodeServiceInfo(string host, string serviceName, Identity identity)
        {
            AGSServerConnection connection = new AGSServerConnection(host, identity, true);

            IServerContext serverContext = connection.ServerObjectManager.CreateServerContext(serviceName, "GeocodeServer");
            using (GeocodeServerDcomProxy geocodeServer = new GeocodeServerDcomProxy(serverContext, true))
            {
                // A null result is replaced by an empty Fields, so callers can read address fields
                // without checking for null.
                this.addressFields = geocodeServer.GetAddressFields();
                if (this.addressFields == null)
                    this.addressFields = new Fields();

                this.candidateFields = geocodeServer.GetCandidateFields(null);

                // A failure here leaves properties null, and the next check replaces that with an
                // empty PropertySet.
                try { this.properties = geocodeServer.GetLocatorProperties(); }
                catch { }

                if (this.properties == null)
                    this.properties = new PropertySet();

                // This call needs properties to be set first, because it scans the locator
                // properties. Intersection candidate fields are fetched only when a connector
                // value was found and stay null otherwise.
                this.SetAllowIntersectionCandidateFields();
                if (this.AllowIntersectionCandidateFields)
                    this.intersectionCandiateFields = geocodeServer.GetIntersectionCandidateFields(null);

                try
                {
                    // Taken from the first candidate field's geometry definition. A missing array,
                    // field or geometry definition throws and leaves spatialReference null.
                    this.spatialReference = this.candidateFields.FieldArray[0].GeometryDef.SpatialReference;
                }
                catch { }

                try
                {
                    IServerObjectConfigurationInfo2 configInfo = connection.ServerObjectManager.GetConfigurationInfo(serviceName, "GeocodeServer") as IServerObjectConfigurationInfo2;
                    this.description = configInfo.Description;
                    // A value such as "Geocode,ReverseGeocode" becomes two entries, and the
                    // Supports properties look them up by exact, case-sensitive string match.
                    string caps = configInfo.Info.GetProperty("WebCapabilities") as string;
                    if (!string.IsNullOrEmpty(caps))
                        capabilities.AddRange(caps.Split(','));
                }
                catch { }

                allowKml = RestUtils.IsAnonymousTokenAccessAllowed(connection);
            }

        }

        public Fields AddressFields { get { return this.addressFields; } }
        public Fields CandidateFields { get { return this.candidateFields; } }
        public Fields IntersectionCandidateFields { get { return this.intersectionCandiateFields; } }

        public SpatialReference SpatialReference { get { return this.spatialReference; } }
        public PropertySet LocatorProperties { get { return this.properties; } }
        public string Description { get { return this.description; } }

        public List<string> Capabilities { get { return this.capabilities; } }

        public bool SupportsGeocodeCapability
        {
            get
            {
                return this.capabilities.Contains("Geocode");
            }
        }
        public bool SupportsReverseGeocodeCapability
        {
            get
            {
                return this.capabilities.Contains("ReverseGeocode");
            }
        }

        public bool AllowKml { get { return this.allowKml; } }
        public bool AllowIntersectionCandidateFields
        {
            get { return this.allowIntersectionFields; }
        }

        /// <summary>
        /// Resets the flag to false, then sets it to true if any property whose key equals
        /// IntersectionConnectors, ignoring case, holds a non-empty string value.
        /// </summary>
        private void SetAllowIntersectionCandidateFields()
        {
            this.allowIntersectionFields = false;
            foreach (PropertySetProperty prop in this.properties.PropertyArray)
            {
                if (string.Compare(prop.Key, "IntersectionConnectors", true) == 0)
                {
                    string connectorStr = prop.Value as string; // Don't care about int array we just need to know if there are connectors
                    if (!string.IsNullOrEmpty(connectorStr))
                        this.allowIntersectionFields = true;
                }
            }
        }
    }
}
