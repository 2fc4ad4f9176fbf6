using System.IO;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Request used to perform Feature count queries.
    /// </summary>
    public sealed class GetFeatureCountRequest : SingleLayerRequest
    {
        #region private memebers
        private QueryFilter m_filter;
        /// <summary>
        /// -1 means no count has been received yet. Resubmit sets it back to -1.
        /// </summary>
        private int m_result= -1;
        #endregion
        #region Constructors
        internal GetFeatureCountRequest(FeatureLayer featureLayer, QueryFilter filter, object userState)
            : base(featureLayer, userState)
        {
            m_filter = filter;
        }
        #endregion

        /// <summary>
        /// Gets the filter that is used to do the query on the service.
        /// </summary>
        /// <remarks>
        /// All query filters work in conjunction with the version name specified by the <see cref="SingleLayerRequest"/> and <see cref="MobileServiceLayer.AutoRenameColumnMappings">layer specific settings</see> 
        /// that were applied to the service.
        /// </remarks>
        public QueryFilter QueryFilter
        {
            get { return m_filter; }
        }

        #region Request Members

        internal override byte RequestCode
        {
            get { return 7; }
        }

        /// <summary>
        /// Resubmits this Request with the modified parameters. It does not create a new RequestID.
        /// </summary>
        public override void Resubmit()
        {
            m_result = -1;
            base.Resubmit();
        }
        #endregion

        #region GetFeatures specific members
        /// <summary>
        /// Gets a reference to a <see cref="FeatureLayer"/> instance, on which to perform the operation.
        /// </summary>
        public FeatureLayer Layer
        {
            get { return base.Layer as FeatureLayer; }
        }
        /// <summary>
        /// Gets the returned Feature Count from the Geodatabase.
        /// </summary>
        public int FeatureCount
        {
            get { return m_result; }
        }
        #endregion
        #region StreamWritableRequest Members

        /// <summary>
        /// Writes the requestData to a BinaryWriter.
        /// </summary>
        /// <param name="bw">The BinaryWriter instance that writes the requestData to.</param>
        /// <returns>true</returns>
        protected override bool GetRequestData(BinaryWriter bw)
        {
            // Payload after the base data: version name, int16 layer id, then the filter. The
            // envelope the filter write returns is added to Envelopes.
            base.GetRequestData(bw);
            bw.Write(VersionName);
            bw.Write((short)Layer.Id);
            Envelopes.Add(m_filter.Write(bw));
            return true;
        }

        #endregion
        #region Request Processing
        /// <summary>
        /// Processes the response from the service.
        /// </summary>
        /// <param name="responseData">The <see cref="RequestResponse"/> instance that holds the data of the response.</param>
        protected override void ProcessResponse(RequestResponse responseData)
        {
            base.ProcessResponse(responseData);
            using (BinaryReader br = responseData.CreateCurrentReader())
            {
                // The response body is a single int32 count.
                m_result = br.ReadInt32();
            }
        }
        #endregion
        /// <summary>
        /// Returns the request description followed by Layer.Name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("GetFeatureCountRequest {0}", Layer.Name);
        }
    }
}
