// Part of the stand-in for the maker's SOAP proxies: what every service proxy shares. The stand-in's proxies are
// the GIS server's SOAP end points themselves: a proxy opens the store (stubs/GisServer) and answers from the
// service it names, which must exist and be started, as the server's end point would.
using System;
using System.Web.Services.Protocols;
using System.Xml;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public abstract class ServiceProxy : IDisposable
    {
        private ServerStore store;
        private readonly string serviceName, serviceType;

        protected ServiceProxy(string serviceName, string serviceType)
        {
            this.serviceName = serviceName;
            this.serviceType = serviceType;
        }

        /// <summary>A proxy on the service that a server context was made for (the server's DCOM interface).</summary>
        protected ServiceProxy(IServerContext context, string serviceType)
            : this(context.ServerObject.ConfigurationName, serviceType)
        {
        }

        public string ServiceName
        {
            get { return serviceName; }
        }

        protected ServerStore Store
        {
            get
            {
                if (store == null)
                {
                    ServerStore opened = ServerStore.Open();
                    opened.EnsureOnline();
                    store = opened;
                }
                return store;
            }
        }

        /// <summary>The service's configuration; a missing or stopped service is a SOAP fault.</summary>
        protected ServiceConfiguration Service
        {
            get
            {
                ServiceConfiguration service = Store.GetService(serviceName, serviceType);
                if (service == null)
                    throw Fault("Service '" + serviceName + "' of type " + serviceType + " does not exist.");
                if (service.Status != "Started")
                    throw Fault("Service '" + serviceName + "' of type " + serviceType + " is not started.");
                return service;
            }
        }

        protected static SoapException Fault(string message)
        {
            return new SoapException(message, SoapException.ServerFaultCode);
        }

        /// <summary>The fault of an operation that the stand-in server does not run.</summary>
        protected SoapException NotRun()
        {
            ServiceConfiguration service = Service;
            return Fault("The GIS server stand-in does not run this operation of " + service.Type + " services.");
        }

        public virtual void Dispose()
        {
            store = null;
        }
    }
}
