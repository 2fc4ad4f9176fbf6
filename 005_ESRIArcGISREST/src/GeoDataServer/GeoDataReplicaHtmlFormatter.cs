/*
 * Renders the HTML page for one geodata replica, taking all data from the request handler passed
 * in. The header names the replica and is computed only once. The body writes nothing when the
 * handler already holds errors, lists the replica's properties when a replica exists, and
 * otherwise throws a not-found RestException. Breadcrumbs are delegated to BreadcrumbWriter with
 * the same handler.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Net;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
    internal class GeoDataReplicaHtmlFormatter : HtmlFormatter
    {
        private GeoDataReplicaRequestHandler handler;
        /// <summary>
        /// Cached header text. It stays null until the Header getter first runs, and after that
        /// every call returns the same string.
        /// </summary>
        private string header;

        public GeoDataReplicaHtmlFormatter(GeoDataReplicaRequestHandler handler) :
            base(handler)
        {
            this.handler = handler;
        }

        protected override string Header
        {
            get
            {
                if (this.header == null)
                {
                    // Any exception thrown in this block is caught, and the header falls back to
                    // the version-not-found message built from the same replica name.
                    try
                    {
                        this.header = String.Format(GetString("Rest_GenericValue"),
                            GetString("Rest_Replica"),
                            handler.ReplicaName);
                    }
                    catch
                    {
                        this.header = String.Format(GetString("Rest_ErrorVersionNotFound"),
                            handler.ReplicaName);
                    }
                }
                return this.header;
            }
        }

        protected override void WriteBody()
        {
            // When errors are already recorded, the body is left empty and no replica fields are
            // written.
            if (this.Errors.Count > 0)
                return;

            GPReplica replica = handler.Replica;

            if (replica != null)
            {
                WritePropertyLoc("Rest_ReplicaID", replica.ID.ToString());
                WritePropertyLoc("Rest_ReplicaVersion", replica.ReplicaVersion);
                WritePropertyLoc("Rest_CreationDate", replica.CreationDate);
                WritePropertyLoc("Rest_GUID", replica.GUID);
                WritePropertyLoc("Rest_Role", Enum.GetName(typeof(esriReplicaRole), replica.Role));
                WritePropertyLoc("Rest_AccessType", Enum.GetName(typeof(esriReplicaAccessType), replica.AccessType));
                WritePropertyLoc("Rest_MyGenerationNumber", replica.MyGenerationNumber.ToString());
                WritePropertyLoc("Rest_SibGenerationNumber", replica.SibGenerationNumber.ToString());
                WritePropertyLoc("Rest_SibMyGenerationNumber", replica.SibMyGenerationNumber.ToString());
                WritePropertyLoc("Rest_ReplicaState", Enum.GetName(typeof(esriReplicaState), replica.ReplicaState));
                WritePropertyLoc("Rest_SibConnectionString", replica.SibConnectionString);
                // Description fields, including the query geometry, are written only when the
                // replica carries a GPReplicaDescription. Booleans are lower-cased, so True
                // becomes "true".
                if (replica.GPReplicaDescription != null)
                {
                    WritePropertyLoc("Rest_ModelType", Enum.GetName(typeof(esriReplicaModelType), replica.GPReplicaDescription.ModelType));
                    WritePropertyLoc("Rest_SingleGeneration", replica.GPReplicaDescription.SingleGeneration.ToString().ToLower());
                    WritePropertyLoc("Rest_SpatialRelationship", Enum.GetName(typeof(esriSpatialRelEnum), replica.GPReplicaDescription.SpatialRelation));
                    WriteQueryGeometry(replica);
                    WritePropertyLoc("Rest_TransferRelatedObjects", replica.GPReplicaDescription.TransferRelatedObjects.ToString().ToLower());
                }
                WritePropertyLoc("Rest_ReconcilePolicy", Enum.GetName(typeof(esriReplicaReconcilePolicyType), replica.ReconcilePolicy));
                return;   //Found the replica, finish writing page.
            }

            // Reached only when the handler has no replica. The RestException carries
            // HttpStatusCode.NotFound and the localized message naming the replica.
            throw new RestException(String.Format(GetString("Rest_ReplicaNotFound"),
                handler.ReplicaName), null, System.Net.HttpStatusCode.NotFound);
        }

        private void WriteQueryGeometry(GPReplica replica)
        {
            // Writes the label with an empty value, then writes the geometry itself through
            // WriteGeometry.
            WritePropertyLoc("Rest_QueryGeometry", "");
            WriteGeometry(replica.GPReplicaDescription.QueryGeometry);
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGeoDataReplicaBreadcrumbs(handler);
        }
    }
}
