/*
 * Reads, registers and removes one image server host, stored as the "AISServer" entry of the
 * server admin property set in "host:port" form. Registration first creates a server context and
 * an image server manager object to confirm a connection to the host, then writes the property set
 * back. Each method that obtains COM objects releases them in a finally block. Failures show up as
 * a null result, or as a false return with the exception message in status.
 */
using System;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.ServerManager
{
    class ImageServerManager : ServerManagerBase, IImageServerManager
    {
        private const string CLSID_ImageServer = "esriImageServer.ServerManager";
        private IServerObjectManager2 _svrManager = null;
        
        /// <summary>
        /// _svrAdmin is inherited from ServerManagerBase and assigned here. The object manager is
        /// used only to create server contexts during registration.
        /// </summary>
        public ImageServerManager(IServerObjectAdmin2 svradmin, IServerObjectManager2 svrManager)
        {
            _svrAdmin = svradmin;
            _svrManager = svrManager;
        }

        #region AIS specific methods

        public bool IsImageServerHostRegistered()
        {
            return (GetRegisteredImageServerHostDetails() != null);
        }

        /// <summary>
        /// Any exception or an empty property yields null. "srv:3982" gives srv and 3982, and "srv"
        /// gives srv with the default 3982. "srv:abc" gives port 0, because TryParse overwrites the
        /// preset 3982 on failure. A value with more than one colon is kept whole as the host, with
        /// port 3982.
        /// </summary>
        public IImageServerHost GetRegisteredImageServerHostDetails()
        {
            bool success = true;
            IPropertySet svrProps = null;
            string hostTemp = string.Empty;
            string portTemp = string.Empty;

            string aisFlat = string.Empty;
            try
            {
                svrProps = _svrAdmin.Properties;
                aisFlat = Convert.ToString(svrProps.GetProperty("AISServer"));

                success = (!string.IsNullOrEmpty(aisFlat));

            }
            catch
            {
                success = false;
            }
            finally
            {
                ServerManagerBase.ReleaseComObject(svrProps);
            }

            if (success)
            {
                string[] temp = aisFlat.Split(new char[] { ':' });
                if (temp != null && temp.Length == 2)
                {
                    hostTemp = temp[0];
                    portTemp = temp[1];
                }
                else
                {
                    hostTemp = aisFlat;
                    portTemp = "3982";  // Default AIS listener port
                }


                ImageServerHost host = new ImageServerHost();
                host.Host = hostTemp;
                int port = 3982;
                Int32.TryParse(portTemp, out port);
                host.Port = port;

                return host;
            }
            else
            {
                return null;
            }
        }

        public bool RegisterImageServerHost(string host, int port, out string status)
        {
            status = string.Empty;

            bool success = false;

            IPropertySet svrProps = null;
            IServerContext svrCtxt = null;
            ESRI.ImageServer.ServerManager.IImageServerManager ims = null;
            try
            {
                // Connect runs inside a server context, which the finally block releases whether
                // or not the call succeeds.
                svrCtxt = _svrManager.CreateServerContext(null, null);

                // If the created object is not of the expected type, the as cast yields null and
                // the Connect call throws. The catch block turns that exception into status.
                ims = svrCtxt.CreateObject(CLSID_ImageServer) as ESRI.ImageServer.ServerManager.IImageServerManager;

                // VERIFY this is a valid AIS Server...
                bool bConnected = ims.Connect(host, Convert.ToString(port));

                if (!bConnected)
                {
                    status = Resources.ManagerResources.InvalidAISServer;
                    success = false;
                }
                else // Register AIS as a serve property...
                {

                    // GET THE CURRENT SERVEROBJECTCONFIGURATION
                    svrProps = _svrAdmin.Properties;

                    // modify it...
                    string strFlat = string.Format("{0}:{1}", host, port);
                    // The property set is changed in place and takes effect only once it is
                    // assigned back to the admin's Properties.
                    svrProps.SetProperty("AISServer", strFlat);

                    // WRITE IT BACK
                    _svrAdmin.Properties = svrProps;
                    success = true;
                }

            }
            catch (Exception ex)
            {
                status = ex.Message;
                success = false;
            }
            finally
            {
                ServerManagerBase.ReleaseComObject(ims);
                ServerManagerBase.ReleaseComObject(svrProps);
                // ReleaseContext is called before the context's COM reference is released, because
                // it needs the live reference.
                if (svrCtxt != null)
                    svrCtxt.ReleaseContext();
                ServerManagerBase.ReleaseComObject(svrCtxt);
            }

            return success;
        }

        /// <summary>
        /// Removes the AISServer entry whatever host is passed, then writes the property set back.
        /// </summary>
        public bool UnRegisterImageServerHost(string host, out string status)
        {
            status = string.Empty;
            bool success = false;

            IPropertySet svrProps = null;

            try
            {
                // GET THE CURRENT SERVEROBJECTCONFIGURATION
                svrProps = _svrAdmin.Properties;

                // modify it...
                svrProps.RemoveProperty("AISServer");

                // WRITE IT BACK
                _svrAdmin.Properties = svrProps;
                success = true;

            }
            catch (Exception ex)
            {
                status = ex.Message;
                success = false;
            }
            finally
            {
                ServerManagerBase.ReleaseComObject(svrProps);
            }

            return success;
        }

        #endregion

    }
}
