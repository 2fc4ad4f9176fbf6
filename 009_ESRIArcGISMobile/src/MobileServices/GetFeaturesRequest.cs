using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The request for getting all or some features.
    /// It asks the server for the features of one layer inside an extent (optionally narrowed by a
    /// where clause or a list of feature ids) and adds the downloaded features to the cache.
    /// </summary>
    public sealed class GetFeaturesRequest : SingleLayerRequest
    {
        private readonly QueryFilter m_filter;

        internal GetFeaturesRequest(MobileServiceLayer layer, Envelope extent, string whereClause, ICollection<int> fidList, bool refreshData, object userState)
            : base(layer, userState)
        {
            m_filter = new QueryFilter(extent, GeometricRelationshipType.Intersect, whereClause, true);
            m_filter.FidList = fidList;
            RefreshData = refreshData;
            // Only a download of everything in the extent marks the extent as cached.
            MarkAsCached = string.IsNullOrEmpty(whereClause) && (fidList == null || fidList.Count == 0);
        }

        public QueryFilter QueryFilter
        {
            get { return m_filter; }
        }

        internal override byte RequestCode
        {
            get { return 1; }
        }

        /// <summary>Writes the version name, the layer id and the filter after the common header.</summary>
        protected override bool GetRequestData(BinaryWriter bw)
        {
            base.GetRequestData(bw);
            bw.Write(VersionName);
            bw.Write((short)Layer.Id);
            Envelopes.Add(m_filter.Write(bw));
            return true;
        }

        /// <summary>Adds the downloaded features to the layer and waits until they are stored.</summary>
        protected override void ProcessResponse(RequestResponse response)
        {
            base.ProcessResponse(response);
            AddServerFeaturesTransaction transaction = new AddServerFeaturesTransaction(
                m_filter.GetEnvelope(), response, RefreshData, MarkAsCached);
            TransactionManager.BeginExecuteTransaction(new TransactionHandler(Layer.AddServerData), transaction);
            TransactionManager.EndExecuteTransaction(transaction);
        }

        public override string ToString()
        {
            return string.Format("GetFeaturesRequest {0}", Layer.Name);
        }
    }
}
