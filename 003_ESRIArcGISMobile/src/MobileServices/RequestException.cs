using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents the errors that occur when submitting requests using Request helper class.
    /// </summary>
    public class RequestException : Exception
    {
        /// <summary>
        /// Set once by a constructor and never changed afterwards; there is no setter.
        /// </summary>
        private RequestErrorCode m_errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestException"/> class.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        public RequestException(RequestErrorCode errorCode) 
        { 
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestException"/> class.
        /// </summary>
        /// <param name="errorMessage">The error message that explains the reason for the exception.</param>
        /// <param name="errorCode">Error code.</param>
        public RequestException(string errorMessage, RequestErrorCode errorCode)
            : base(errorMessage) 
        {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestException"/> class.
        /// </summary>
        /// <param name="errorMessage">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference (Nothing in Visual Basic), the current exception is raised in a catch block that handles the inner exception.</param>
        /// <param name="errorCode">Error code.</param>
        public RequestException(
            string errorMessage, 
            Exception innerException, 
            RequestErrorCode errorCode) 
            : base(errorMessage, innerException) 
        {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Gets the error code value associated with this exception.
        /// </summary>
        public RequestErrorCode ErrorCode
        {
            get
            {
                return m_errorCode;
            }
        }
    }
}
