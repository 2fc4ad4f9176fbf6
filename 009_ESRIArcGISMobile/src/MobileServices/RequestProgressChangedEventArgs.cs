/*
 * Immutable event data for a request's progress. The constructor stores the request, the step, the
 * progress state and a caller-supplied user state, and each is read back unchanged through its
 * getter. Null arguments are stored as given.
 */
using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class RequestProgressChangedEventArgs : EventArgs
    {
        private readonly Request m_request;
        private readonly RequestProgressStep m_step;
        private readonly RequestProgressState m_progressState;
        private readonly object m_userState;

        public RequestProgressChangedEventArgs(Request request, RequestProgressStep step, RequestProgressState progressState, object userState)
        {
            m_request = request;
            m_step = step;
            m_progressState = progressState;
            m_userState = userState;
        }

        public Request Request
        {
            get { return m_request; }
        }

        public RequestProgressStep Step
        {
            get { return m_step; }
        }

        public RequestProgressState ProgressState
        {
            get { return m_progressState; }
        }

        /// <summary>
        /// UserState returns whatever object the caller passed in, including null.
        /// </summary>
        public object UserState
        {
            get { return m_userState; }
        }
    }
}
