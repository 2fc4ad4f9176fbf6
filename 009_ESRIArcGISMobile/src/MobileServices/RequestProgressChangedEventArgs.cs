using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Provides event data for the RequestProgressChanged event.
    /// </summary>
    public class RequestProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Request.
        /// </summary>
        /// <value>One of the Request objects.</value>
        public Request Request
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the RequestProgressStep.
        /// </summary>
        /// <value>One of the RequestProgressStep objects.</value>
        public RequestProgressStep Step
        {
            // The value is one of the RequestProgressStep values; read it together with
            // ProgressState to see how far the request has got.
            get
            {
                return RequestProgressStep.CacheLayerChecking;
            }
        }

        /// <summary>
        /// Gets the RequestProgressState object.
        /// </summary>
        /// <value>One of the RequestProgressState objects.</value>
        public RequestProgressState ProgressState
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a user supplied object that was passed into the request.
        /// </summary>
        public object UserState
        {
            // This is the object the caller supplied when the request was started, so handlers can
            // use it to tell concurrent requests apart.
            get
            {
                return null;
            }
        }
    }
}
