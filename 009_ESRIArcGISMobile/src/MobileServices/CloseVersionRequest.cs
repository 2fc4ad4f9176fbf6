namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The request for closing the version.
    /// </summary>
    public class CloseVersionRequest : Request
    {
        #region Public Properties

        /// <summary>
        /// The workspace that holds the version to close.
        /// </summary>
        public Workspace Workspace
        {
            get
            {
                return null;
            }
        }

        public string VersionName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the close action for this request.
        /// </summary>
        /// <value>One of the CloseVersionActions objects.</value>
        public CloseVersionActions CloseAction
        {
            // KeepVersion is the CloseVersionActions value this getter yields.
            get
            {
                return CloseVersionActions.KeepVersion;
            }
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Overridden to read the result of the close action.
        /// </summary>
        protected override void ProcessResponse(RequestResponse response)
        { }

        #endregion
    }
}
