/*
 * Gathers a map service's network-analysis details in its constructor, through a server connection
 * and a DCOM proxy. These are the route, service-area and closest-facility layer names, the server
 * object's extension names, and its configured description. The lists are created at construction,
 * so they are never null but may be empty; the description stays null if its lookup fails.
 * Failures in the extension and description lookups are swallowed so the layer names still come
 * through, while failures in the connection or the layer queries propagate to the caller.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.REST.NAServer
{
    using System.Collections.Specialized;

    using ESRI.ArcGIS.ADF.ArcGISServer;
    using ESRI.ArcGIS.ADF.Connection.AGS;
    using ESRI.ArcGIS.Server;
   
	internal class NAServiceInfo
	{
		
		#region Private Members
		private string description;
		private List<string> routeLayers = new List<string>();
		private List<string> serviceAreaLayers = new List<string>();
		private List<string> closestFacilityLayers = new List<string>();
		private List<string> extensions = new List<string>();
		#endregion
     
		public NAServiceInfo(string host, string serviceName, ADF.Identity identity)
        {
			AGSServerConnection connection = new AGSServerConnection(host, identity, true);
			
			IServerContext serverContext = connection.ServerObjectManager.CreateServerContext(serviceName, "MapServer");
			// The proxy is disposed when the using block ends, so every call on it happens inside
			// the block.
			using (NAServerDcomProxy agsMapServerProxy = new NAServerDcomProxy(serverContext, true))
            {
				string[] routeLayerNames = agsMapServerProxy.GetNALayerNames(esriNAServerLayerType.esriNAServerRouteLayer);
				// A null array from the proxy leaves the matching list empty.
				if (routeLayerNames != null)
					this.routeLayers.AddRange(routeLayerNames);

				string[] serviceAreaLayerNames = agsMapServerProxy.GetNALayerNames(esriNAServerLayerType.esriNAServerServiceAreaLayer);
				if (serviceAreaLayerNames != null)
					this.serviceAreaLayers.AddRange(serviceAreaLayerNames);

				string[] closestFacilityLayerNames = agsMapServerProxy.GetNALayerNames(esriNAServerLayerType.esriNAServerClosestFacilityLayer);
				if (closestFacilityLayerNames != null)
					this.closestFacilityLayers.AddRange(closestFacilityLayerNames);

				// Any exception here is ignored. If it occurs partway through the loop, the names
				// added before it remain.
				try
				{
					StringCollection extensionNames = connection.GetExtensionsForServerObject(serviceName, "MapServer");
					foreach (string extensionName in extensionNames)
					{
						this.extensions.Add(extensionName);
					}
				}
				catch
				{
				}
				
				try
				{
					this.description = connection.ServerObjectManager.GetConfigurationInfo(serviceName, "MapServer").Description;
				}
				catch
				{
				}
            }
		}

		/// <summary>
		/// These properties return the live lists, so a caller that changes a list changes this
		/// object's state.
		/// </summary>
		public List<string> RouteLayers
		{
			get { return routeLayers; }
		}

		public List<string> ServiceAreaLayers
		{
			get { return serviceAreaLayers; }
		}

		public List<string> ClosestFacilityLayers
		{
			get { return closestFacilityLayers; }
		}

		public string Description
		{
			get { return this.description; }
		}
		
		public List<string> Extensions
		{
			get { return this.extensions; }
		}

	}
}
