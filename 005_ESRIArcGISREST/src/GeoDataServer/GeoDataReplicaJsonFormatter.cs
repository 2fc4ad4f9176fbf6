/*
 * Writes the handler's geodata replica as one indented JSON object. Scalar fields are written as
 * they are, and enum fields are written by member name through Enum.GetName. Model type, single
 * generation, spatial relation, query geometry and the related-objects flag come from the replica
 * description, so they appear only when a description exists. When the handler has no replica,
 * only the object's start and end are written.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.GeoDataServer;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
	internal class GeoDataReplicaJsonFormatter : JsonFormatter
	{
		/// <summary>
		/// The handler is kept with its concrete type so that Replica can be read. The same
		/// instance is also passed to the base formatter.
		/// </summary>
		private GeoDataReplicaRequestHandler handler;

        public GeoDataReplicaJsonFormatter(GeoDataReplicaRequestHandler handler)
            : base(handler)
		{
			this.handler = handler;
		}

		#region Base Class Overrides
		protected override void WriteJsonResponse()
		{
			using (JsonWriter json = GetJsonWriter())
			{
                json.StartObject();

				GPReplica replica = handler.Replica;

				if(replica != null)
				{
                    // Name is the only property written with WritePropertyIndented, and every
                    // later one uses an Append method. This matches its place as the first member
                    // of the object.
                    json.WritePropertyIndented("name", replica.Name);
                    json.AppendPropertyIndented("id", replica.ID);
                    json.AppendPropertyIndented("replicaVersion", replica.ReplicaVersion);
                    json.AppendPropertyIndented("guid", replica.GUID);

                    // Enum.GetName returns null for a value that is not a defined member of the
                    // enum, so an unexpected role or access type gives a null value here.
                    json.AppendPropertyIndented("role", Enum.GetName(typeof(esriReplicaRole), replica.Role));
                    json.AppendPropertyIndented("accessType", Enum.GetName(typeof(esriReplicaAccessType), replica.AccessType));

                    json.AppendPropertyIndented("myGenerationNumber", replica.MyGenerationNumber);
                    json.AppendPropertyIndented("sibGenerationNumber", replica.SibGenerationNumber);
                    json.AppendPropertyIndented("sibMyGenerationNumber", replica.SibMyGenerationNumber);

                    json.AppendPropertyIndented("replicaState", Enum.GetName(typeof(esriReplicaState), replica.ReplicaState));

                    json.AppendPropertyIndented("sibConnectionString", replica.SibConnectionString);

					GPReplicaDescription description = replica.GPReplicaDescription;

					if (description != null)
					{
                        // ModelType is read through the description, so it is written only here.
                        json.AppendPropertyIndented("modelType", Enum.GetName(typeof(esriReplicaModelType), description.ModelType));
						json.AppendPropertyIndented("singleGeneration", description.SingleGeneration);
                        json.AppendPropertyIndented("spatialRelation", Enum.GetName(typeof(esriSpatialRelEnum), description.SpatialRelation));

                        // The query geometry is written under two property names, one for its
                        // geometry type and one for the geometry itself.
                        json.AppendGeometryProperty(description.QueryGeometry, "queryGeometryType", "queryGeometry");

						json.AppendPropertyIndented("transferRelatedObjects", description.TransferRelatedObjects);
					}

                    // The reconcile policy sits outside the description block, so it is written
                    // for every replica, whether or not it has a description.
                    json.AppendPropertyIndented("reconcilePolicy", Enum.GetName(typeof(esriReplicaReconcilePolicyType), replica.ReconcilePolicy));
				}

                json.EndObjectIndented();
			}
		}
		#endregion
	}
}
