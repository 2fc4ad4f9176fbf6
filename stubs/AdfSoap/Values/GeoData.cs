// Stand-in for the maker's SOAP value objects of geodata services: versions and replicas.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class GPVersionInfo
    {
        public string VersionName { get; set; }
        public string Description { get; set; }
        public string Created { get; set; }
        public string Modified { get; set; }
        public esriVersionAccess Access { get; set; }
        public string ParentName { get; set; }
        public string[] ChildrenNames { get; set; }
        public string[] AncestorNames { get; set; }
    }

    [Serializable]
    public class GPReplica
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string GUID { get; set; }
        public string ReplicaVersion { get; set; }
        public string CreationDate { get; set; }
        public esriReplicaRole Role { get; set; }
        public esriReplicaAccessType AccessType { get; set; }
        public int MyGenerationNumber { get; set; }
        public int SibGenerationNumber { get; set; }
        public int SibMyGenerationNumber { get; set; }
        public esriReplicaState ReplicaState { get; set; }
        public string SibConnectionString { get; set; }
        public esriReplicaReconcilePolicyType ReconcilePolicy { get; set; }
        public GPReplicaDescription GPReplicaDescription { get; set; }
    }

    [Serializable]
    public class GPReplicaDescription
    {
        public esriReplicaModelType ModelType { get; set; }
        public bool SingleGeneration { get; set; }
        public esriSpatialRelEnum SpatialRelation { get; set; }
        public Geometry QueryGeometry { get; set; }
        public bool TransferRelatedObjects { get; set; }
    }
}
