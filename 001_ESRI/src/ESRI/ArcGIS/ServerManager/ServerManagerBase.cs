using System;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// Base of the server managers: the server's administration object they work with, and the release
    /// of the server's COM objects they hold.
    /// </summary>
    public abstract class ServerManagerBase : IDisposable
    {
        /// <summary>The server's administration object.</summary>
        protected ESRI.ArcGIS.Server.IServerObjectAdmin2 _svrAdmin;

        /// <summary>Releases a COM object; null and objects that are not COM objects are left alone.</summary>
        public static void ReleaseComObject(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
                Marshal.ReleaseComObject(comObject);
        }

        public virtual void Dispose()
        {
        }
    }
}
