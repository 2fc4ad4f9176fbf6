using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A way of sending a request to the mobile server: the request bytes go out, the response bytes
    /// come back. Abort stops a call in flight.
    /// </summary>
    internal interface ISynchronizationProtocol : IDisposable
    {
        byte[] ExecuteRequest(byte[] requestData);
        void Abort();
    }
}
