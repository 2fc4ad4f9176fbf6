// Stand-in for the maker's DCOM proxy of geodata services (GeoDataServerDcomProxy): the versions and replicas of
// the service's geodatabase (stubs/GisServer/Geodatabase.cs). A version's children and ancestors follow from the
// parents the versions name.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// Answers come from the geodatabase data that the local store keeps for the service, instead
    /// of from the service's server object in a server context. Each replica is reported with a
    /// fixed state, reconcile policy and description settings. A real geodatabase reports the
    /// replica's own values.
    /// </summary>
    public class GeoDataServerDcomProxy : GeoDataServerProxy
    {
        public GeoDataServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }

        private GisServer.Geodatabase Geodatabase
        {
            get
            {
                GisServer.Geodatabase geodatabase = Store.GetServiceData<GisServer.Geodatabase>(Service);
                if (geodatabase == null)
                    throw Fault("The geodata service '" + ServiceName + "' has no geodatabase.");
                return geodatabase;
            }
        }

        public esriWorkspaceType GetWrappedWorkspaceType()
        {
            return (esriWorkspaceType)Enum.Parse(typeof(esriWorkspaceType), "esri" + Geodatabase.WorkspaceType + "Workspace");
        }

        public string GetDefaultWorkingVersion()
        {
            return Geodatabase.DefaultVersion;
        }

        public GPVersionInfo[] GetVersions()
        {
            List<GeodatabaseVersion> versions = Geodatabase.Versions;
            return versions.ConvertAll(v =>
            {
                List<string> ancestors = new List<string>();
                for (GeodatabaseVersion p = versions.Find(a => a.Name == v.Parent); p != null && !ancestors.Contains(p.Name); p = versions.Find(a => a.Name == p.Parent))
                    ancestors.Add(p.Name);
                return new GPVersionInfo
                {
                    VersionName = v.Name, Description = v.Description ?? "", Created = v.Created, Modified = v.Modified,
                    Access = (esriVersionAccess)Enum.Parse(typeof(esriVersionAccess), "esriVersionAccess" + v.Access),
                    ParentName = v.Parent ?? "",
                    ChildrenNames = versions.FindAll(c => c.Parent == v.Name).ConvertAll(c => c.Name).ToArray(),
                    AncestorNames = ancestors.ToArray()
                };
            }).ToArray();
        }

        public GPReplica[] GetReplicas()
        {
            return Geodatabase.Replicas.ConvertAll(r => new GPReplica
            {
                ID = r.Id, Name = r.Name, GUID = r.Guid, ReplicaVersion = r.Version, CreationDate = r.Created,
                Role = (esriReplicaRole)Enum.Parse(typeof(esriReplicaRole), "esriReplicaRole" + r.Role),
                AccessType = (esriReplicaAccessType)Enum.Parse(typeof(esriReplicaAccessType), "esriReplicaAccess" + r.Access),
                MyGenerationNumber = r.MyGeneration, SibGenerationNumber = r.SibGeneration, SibMyGenerationNumber = r.SibMyGeneration,
                ReplicaState = esriReplicaState.esriReplicaStateNone, SibConnectionString = r.SibConnection,
                ReconcilePolicy = esriReplicaReconcilePolicyType.esriReplicaResolveConflictsNone,
                GPReplicaDescription = new GPReplicaDescription
                {
                    ModelType = esriReplicaModelType.esriModelTypeFullGeodatabase, SingleGeneration = false,
                    SpatialRelation = esriSpatialRelEnum.esriSpatialRelIntersects, TransferRelatedObjects = true,
                    QueryGeometry = string.IsNullOrEmpty(r.Wkt) ? null : Shape.FromStore("Polygon", new Feature { Wkt = r.Wkt }.GetParts()).ToGeometry(null)
                }
            }).ToArray();
        }
    }
}
