/*
 * Writes the JSON description of a geodata service as one object holding the service description,
 * the workspace type name, the default working version, and the names of its versions and
 * replicas. When the handler has no service info, the object is written empty.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
    class GeoDataServerJsonFormatter : JsonFormatter
    {
        private GeoDataServerRequestHandler handler;

        public GeoDataServerJsonFormatter(GeoDataServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();

                GeoDataServiceInfo si = handler.GeoDataServiceInfo;

                if (si != null)
                {
                    json.WritePropertyIndented("serviceDescription", handler.ServiceDescription);
                    // Writes the enum member's name rather than its number; Enum.GetName returns
                    // null for an undefined value.
                    json.AppendPropertyIndented("workspaceType", Enum.GetName(typeof(esriWorkspaceType), si.WorkspaceType));
                    json.AppendPropertyIndented("defaultWorkingVersion", si.DefaultWorkingVersion);
                    json.AppendArrayProperty("versions", GetVersions(si));
                    json.AppendArrayProperty("replicas", GetReplicas(si));
                }

                json.EndObjectIndented();
            }
        }

        /// <summary>
        /// A null or empty Versions array yields an empty list rather than null; GetReplicas does
        /// the same for replicas.
        /// </summary>
        private List<string> GetVersions(GeoDataServiceInfo si)
        {
            List<string> versions = new List<string>();
            if (si.Versions != null && si.Versions.Length > 0)
            {
                foreach (GPVersionInfo version in si.Versions)
                {
                    versions.Add(version.VersionName);
                }
            }
            return versions;
        }

        private List<string> GetReplicas(GeoDataServiceInfo si)
        {
            List<string> replicas = new List<string>();
            if (si.Replicas != null && si.Replicas.Length > 0)
            {
                foreach (GPReplica replica in si.Replicas)
                {
                    replicas.Add(replica.Name);
                }
            }
            return replicas;
        }
    }
}
