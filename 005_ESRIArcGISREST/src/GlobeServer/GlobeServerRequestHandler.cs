/*
 * Handles REST requests for a globe service. The constructor stores the service name and reads
 * GlobeServiceInfo, which loads through a per-service cache; if that load fails, it queues a
 * localized "not available" error. GetFormatter chooses the output from the request format. The
 * layer and description properties read straight through the loaded info. GetProxy connects to the
 * configured server with the request's identity.
 */
using System.Collections.Generic;
using System.Web;
using System.Text;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GlobeServer
{
	/// <summary>
	/// Globe Server REST service request handler.
	/// </summary>
	internal class GlobeServerRequestHandler: RequestHandler
    {
        private string serviceName;
        private GlobeServiceInfo globeServiceInfo;

		public GlobeServerRequestHandler(
			HttpContext context, string folder, string serviceName):
			base(context, folder)
		{
			this.serviceName = serviceName;

            // Reading the property here triggers the lazy load; a failed load returns null instead
            // of throwing, so the problem is reported through Errors.
            if (this.GlobeServiceInfo == null)
			{
				string error = string.Format(
					this.GetString("Rest_ServiceNotAvailable"),
					serviceName, Constants.GlobeServer);
				this.Errors.Add(error); 
			}
        }

        public string ServiceName
        { get { return this.serviceName; } }

		/// <summary>
		/// These read GlobeServiceInfo without a null check, so they are only usable when the
		/// constructor added no error.
		/// </summary>
		public GlobeLayerInfo[] GlobeLayerInfos
		{ get { return this.GlobeServiceInfo.GlobeLayerInfos; } }

		public List<LayerNode> LayerNodes
		{ get { return this.GlobeServiceInfo.LayerNodes; } }

		public string ServiceDescription
		{
			get { return this.GlobeServiceInfo.Description; }
		}

		protected override ResponseFormatter GetFormatter()
		{
			switch (this.Format)
			{
				case "html":
					return new GlobeServerHtmlFormatter(this);
				case "json":
					return new GlobeServerJsonFormatter(this);
				case "lyr":
					return new GlobeServerArcGlobeFormatter(this);
				case "nmf":
					return new GlobeServerArcGISExplorerFormatter(this);
				default:
					// Any unknown format falls back to the HTML formatter carrying an
					// invalid-format exception.
					return new
						GlobeServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
			}
		}
		
		public override string HelpPage
		{
			get { return this.RestConfig.Help.GlobeService.GlobeServer;}
		}

		public GlobeServerProxy GetProxy()
		{
			return GlobeServerProxy.Create(
				this.RestConfig.GISServer.ServerName, this.serviceName, this.Identity);
		}

        #region Internal Properties

        internal GlobeServiceInfo GlobeServiceInfo
        {
            get
            {
                // A failed load leaves the field null, so every later read tries the load again;
                // any exception is swallowed and reported as null.
                if (this.globeServiceInfo == null)
                {
                    try
                    {
                        this.GetGlobeServiceInfo();
                    }
                    catch
                    {
                        return null;
                    }
                }
                return this.globeServiceInfo;
            }
        }

        #endregion

        #region Private Methods
        private void GetGlobeServiceInfo()
        {
            // The key is built from the service name alone, e.g. "Roads.GlobeServiceInfokey".
            string cacheKey = string.Format("{0}.GlobeServiceInfokey", this.serviceName);
            // On a cache hit ReadFromCache fills the field through ref; on a miss the info is
            // built from the server and stored, and AddToCache's return value becomes the field.
            if (!this.ReadFromCache(cacheKey, ref this.globeServiceInfo))
            {
                GISServer server = this.RestConfig.GISServer;
                this.globeServiceInfo = this.AddToCache(cacheKey, new GlobeServiceInfo(
                    server.ServerName, this.ServiceName, this.Identity));
            }
        }

        #endregion
    }
}
