/*
 * Exception type carrying a RequestErrorCode in ErrorCode.
 */
using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class RequestException : Exception
    {
        public RequestErrorCode ErrorCode { get; }
    }
}
