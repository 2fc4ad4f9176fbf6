/*
 * Renders the HTML page for a geocode service. The header carries the service name. The body shows
 * the description, the address and candidate fields, and the intersection candidate fields when
 * allowed. It then shows the spatial reference, the locator properties as a list, links to the
 * REST and SOAP interfaces, and the supported operations. WriteBody writes these sections in that
 * order, reading them from the handler's GeocodeServiceInfo, and turns any exception into a 404
 * "service not available" error.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
    class GeocodeServerHtmlFormatter : HtmlFormatter
    {
        GeocodeServerRequestHandler handler;

        public GeocodeServerHtmlFormatter(GeocodeServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override String Header
        {
            get
            {
                // Fills the localized pattern with the service name and the literal type
                // "GeocodeServer".
                return String.Format(GetString("Rest_ParenDescription"), handler.GeocodeServiceName, "GeocodeServer");
            }
        }

        protected override void WriteBody()
        {
            try
            {
                WritePropertyLoc("Rest_ServiceDescription", handler.ServiceDescription);

                GeocodeServiceInfo geoInfo = handler.Info;

                // Only the address fields are written with the extra true argument; the candidate
                // field lists below use the default.
                WriteFieldsPropertyLoc("Rest_AddressFields", geoInfo.AddressFields, true);
                WriteFieldsPropertyLoc("Rest_CandidateFields", geoInfo.CandidateFields);

                // Intersection candidate fields appear only when the service info says they are
                // allowed.
                if (geoInfo.AllowIntersectionCandidateFields)
                {
                    WriteFieldsPropertyLoc("Rest_IntersectionCandidateFields", geoInfo.IntersectionCandidateFields);
                }

                WriteBreakingLine(String.Format("<b>{0} </b>{1}<br/>",
                    GetString("Rest_SpatialReferenceLabel"),
                    SpatialReferenceToString(handler.Info.SpatialReference)));

                WriteLine(String.Format("<b>{0}</b>", GetString("Rest_LocatorPropertiesLabel")));

                WriteLine("<ul id='locatorPropList'>");
                // When PropertyArray is null, the list is still emitted, as just its opening and
                // closing ul tags.
                PropertySetProperty[] properties = geoInfo.LocatorProperties.PropertyArray;
                if (properties != null)
                {
                    foreach (PropertySetProperty property in properties)
                    {
                        Write("<li>");
                        // Each locator property becomes one list item, with its key and value
                        // placed in the localized bold pattern.
                        Write(String.Format(GetString("Rest_GenericBoldDescription2"), property.Key, property.Value));
                        WriteLine("</li>");
                    }
                }
                WriteLine("</ul>");

                WriteSupportedInterfaces();

                WriteSupportedOperations();
            }
            catch
            {
                // Any exception from the sections above becomes a NotFound RestException naming
                // the service, for example a null info or a null property set.
                string message = String.Format(GetString("Rest_ServiceNotAvailable"), handler.GeocodeServiceName, "GeocodeServer");
                throw new RestException(message, null, System.Net.HttpStatusCode.NotFound);
            }
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGeocodeServerBreadcrumbs(handler);
        }

        private void WriteSupportedInterfaces()
        {
            WriteLine(String.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
            // The REST link opens the service's own URL with f=json&pretty=true in a new window.
            // The SOAP link appends ?wsdl to the SOAP base URL plus the same encoded resource
            // path.
            WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?f=json&pretty=true\">{2}</a>",
                handler.ServicesPath,
                handler.RawRestUriEncoded,
                GetString("Rest_REST")));
            WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?wsdl\">{2}</a>",
                handler.SoapUrl,
                handler.RawRestUriEncoded,
                GetString("Rest_SOAP")));
            WriteBreakingLine("<br/>");
        }

        private void WriteSupportedOperations()
        {
            // Operations are added in a fixed order, find address candidates before reverse
            // geocode, each only when its capability flag is set. An empty list is still handed to
            // the base writer.
            List<Pair> supportedOps = new List<Pair>();

            if (handler.Info.SupportsGeocodeCapability)
            {
                supportedOps.Add(new Pair("findAddressCandidates", GetString("Rest_FindAddressCandidates")));
            }

            if (handler.Info.SupportsReverseGeocodeCapability)
            {
                supportedOps.Add(new Pair("reverseGeocode", GetString("Rest_ReverseGeocode")));
            }

            WriteSupportedOperations(supportedOps);
        }
    }
}
