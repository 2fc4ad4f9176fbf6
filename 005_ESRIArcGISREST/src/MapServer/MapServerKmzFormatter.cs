/*
 * Produces the KML content of a map service's KMZ: a Document holding a link back to the service
 * page and one Placemark. The Placemark's LookAt and point are set to the midpoint of the
 * geographic initial extent. Its description is HTML assembled in one StringBuilder by
 * GetDescription and its helpers, which append in a fixed order. That HTML holds a footprint image
 * from the export operation, the document properties, view-in links when map capability is
 * supported, the descriptions, the layer names, the full extent, and links to the REST, SOAP and
 * OGC endpoints the service exposes.
 */
namespace ESRI.ArcGIS.REST.MapServer
{
	using System;
	using System.Globalization;
	using System.Web;
	using System.Text;
	using System.Xml;
	
	using ESRI.ArcGIS.ADF.ArcGISServer;
	using ESRI.ArcGIS.GISClient;
	
	/// <summary>
	/// Formatter for map service kmz responses
	/// </summary>
    internal class MapServerKmzFormatter : KmzFormatter
    {
        private MapServerRequestHandler handler;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="filename"></param>
        public MapServerKmzFormatter(MapServerRequestHandler handler, string filename) : base(handler, filename) 
        {
            this.handler = handler;
        }
		
		/// <summary>
		/// Writes map service kml
		/// </summary>
		/// <param name="writer"></param>
        protected override void WriteKmlContent(XmlTextWriter writer)
		{
			MapServiceInfo mapServiceInfo = handler.MapServiceInfo;
			
			string shortName = String.Format(GetString("Rest_KmlServiceNameAndType"), handler.MapServiceName, "MapServer");
			string mapServiceUrl = String.Format("{0}/{1}/{2}", handler.ServicesApplicationPath, handler.MapServiceName, "MapServer");

			string linkElement = String.Format(@"atom:link type=""text/html"" href=""{0}"" rel=""alternate""", mapServiceUrl);
			writer.WriteStartElement("Document");
				writer.WriteElementString("name", shortName); 
				writer.WriteElementString(linkElement, null);
				
				writer.WriteStartElement("Placemark");
					writer.WriteElementString("name", shortName);
					
					writer.WriteStartElement("Snippet");
					writer.WriteCData(XmlEscape(mapServiceInfo.ServiceDescription));
					writer.WriteEndElement();
				
					writer.WriteStartElement("description");
					writer.WriteCData(GetDescription());
					writer.WriteEndElement();
					
					EnvelopeN env = handler.MapServiceInfo.MapInfo.GeogInitialExtent;
					// The centre is the plain average of the extent bounds, e.g. XMin -10 and XMax
					// 30 give longitude 10. Invariant culture keeps the decimal point a "." in the
					// KML.
					double longitude = (env.XMin + env.XMax) / 2;
					double latitude = (env.YMin + env.YMax) / 2;
					
					writer.WriteStartElement("LookAt");
						writer.WriteElementString("longitude", longitude.ToString(CultureInfo.InvariantCulture));
						writer.WriteElementString("latitude", latitude.ToString(CultureInfo.InvariantCulture));
						// The viewing distance is fixed at 2500000, which KML reads as metres.
						writer.WriteElementString("range", "2500000");
					writer.WriteEndElement();			
					
					// geog coord sys always uses degrees, so this values are ok
					PointN point = new PointN();
					point.X = longitude;
					point.Y = latitude;
					WritePoint(writer, point);
				
				writer.WriteEndElement();
			writer.WriteEndElement();
		}
		
		private string GetDescription()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.AppendLine();

			// The footprint and the full-extent line use MapInfo.Extent, not the geographic
			// initial extent used for the placemark. The bbox numbers are formatted with the
			// current culture, because String.Format is given none.
			EnvelopeN envelope = handler.MapInfo.Extent;
            string appBaseDir = String.Format("{0}/{1}/{2}", handler.ServicesApplicationPath, handler.MapServiceName, "MapServer");
			string bbox = String.Format("{0},{1},{2},{3}", envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax);
			// Produces a URL such as
			// ".../MapServer/export?bbox=0,0,10,10&imageSR=4326&size=150,150&f=image", a 150-pixel
			// footprint requested in spatial reference 4326.
			string footPrintImageUrl = String.Format("{0}/{1}?bbox={2}&imageSR=4326&size=150,150&f={3}", appBaseDir, "export", bbox, "image");

			sb.AppendLine("<table>");
			sb.AppendLine("<tr valign=\"top\">");
			sb.AppendLine("<td>");
			sb.AppendLine(String.Format(@"<img src=""{0}""/>", footPrintImageUrl));
			sb.AppendLine(String.Format(@"<br/><a href=""{0}"">{1}</a></td>", appBaseDir, GetString("Rest_FootprintMore")));
			sb.AppendLine("</td>");
			sb.AppendLine("<td>");

			// DocumentInfo may be null, in which case the property column stays empty. Otherwise
			// each key and value is written through a localized format string followed by a line
			// break.
			PropertySet doc = handler.MapServiceInfo.DocumentInfo;
            if (doc != null)
			{
			    foreach (PropertySetProperty property in doc.PropertyArray)
			    {
			        sb.Append(String.Format(GetString("Rest_GenericBoldDescription2"), property.Key, property.Value));
			        sb.AppendLine("<br />");
			    }
			}
			sb.AppendLine("</td>");
			sb.AppendLine("</tr>");
			sb.AppendLine("</table>");			

            // View-in links are offered only when the service supports map capability.
            if (handler.MapServiceInfo.SupportsMapCapability)
			{
				sb.AppendLine("<br/>");
	            sb.AppendLine(String.Format("<b>{0}</b>", GetString("Rest_ViewInLabel")));
				AppendViewInOptions(sb);
			}
			AppendPropertyLoc("Rest_ServiceDescription", sb, XmlEscape(handler.MapServiceInfo.ServiceDescription));
			AppendPropertyLoc("Rest_Description", sb, XmlEscape(handler.MapInfo.Description));
			AppendPropertyLoc("Rest_CopyrightText", sb, XmlEscape(handler.MapInfo.CopyrightText));
			AppendLayers(sb);
			
			sb.AppendLine(String.Format("<b>{0} </b>[{1}, {2}] - [{3}, {4}]", GetString("Rest_FullExtentLabel"), envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax));
			sb.Append("<br/>");
			
			sb.AppendLine("<br/>");
			AppendSupportedInterfaces(sb);
			
			return sb.ToString();
		}
		
		private void AppendLayers(StringBuilder sb)
		{
			// The first flag stops a leading comma, so layers A, B and C give "A, B, C". With no
			// layers, only the label is written.
			bool first = true;
			sb.Append(String.Format("<b>{0} </b>", GetString("Rest_LayersLabel")));
			foreach (LayerNode ln in handler.MapInfo.LayerNodes)
			{
				if (!first)
					sb.Append(", ");
				sb.Append(ln.MapLayerInfo.Name);
				first = false;
			}
			sb.Append("<br />");
			
			sb.AppendLine("<br />");
		}

		private void AppendSupportedInterfaces(StringBuilder sb)
		{
			sb.AppendLine(String.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
			sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}/{1}?f=json&pretty=true"">{2}</a>", 
				this.handler.ServicesApplicationPath, this.handler.RawRestUriEncoded, GetString("Rest_REST")));

            // SOAP and OGC links need a SOAP URL. A single pass over Extensions records a
            // GetCapabilities URL for each recognised name and ignores the others, and a repeated
            // name just rebuilds the same URL.
            if (!String.IsNullOrEmpty(handler.SoapUrl))
            {
				string wmsUrl = null;
				string wfsUrl = null;
				string wcsUrl = null;

				foreach (string extensionName in this.handler.MapServiceInfo.Extensions)
				{
					if (extensionName == "WMSServer")
					{
						wmsUrl = String.Format("{0}/{1}/{2}?request=GetCapabilities&service=WMS",
							handler.SoapUrl, handler.RawRestUriEncoded, "WMSServer");					
					}
					else if (extensionName == "WFSServer")
					{
						wfsUrl = String.Format("{0}/{1}/{2}?request=GetCapabilities&service=WFS",
							handler.SoapUrl, handler.RawRestUriEncoded, "WFSServer");
					}
					else if (extensionName == "WCSServer")
					{
						wcsUrl = String.Format("{0}/{1}/{2}?request=GetCapabilities&service=WCS",
							handler.SoapUrl, handler.RawRestUriEncoded, "WCSServer");
					}
				}

	            // The WSDL link always comes first, followed by WMS, WFS and WCS in that fixed
	            // order, whatever order the extensions were listed in.
	            sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}/{1}?wsdl"">{2}</a>", handler.SoapUrl, handler.RawRestUriEncoded, GetString("Rest_SOAP")));

				if (wmsUrl != null)
	            	sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", wmsUrl, GetString("Rest_WMS")));
				if (wfsUrl != null)
					sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", wfsUrl, GetString("Rest_WFS")));
				if (wcsUrl != null)
					sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", wcsUrl, GetString("Rest_WCS")));
            }
					
			sb.AppendLine("<br/>");
		}
		
		private void AppendViewInOptions(StringBuilder sb)
		{
			string viewUrl = null;
            // The ArcMap "lyr" link needs a SOAP URL and security turned off, and the Explorer
            // "nmf" link needs only a SOAP URL. The JS API link appears when one is configured,
            // and the Google Earth link is always written.
            if (!String.IsNullOrEmpty(handler.SoapUrl))
            {
                if (!handler.RestAppConfig.SecurityEnabled)
                {
                    viewUrl = String.Format("{0}/{1}?f={2}", handler.ServicesApplicationPath, handler.RawRestUriEncoded, "lyr");
                    sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", viewUrl, GetString("Rest_ArcMap")));
                }

                viewUrl = String.Format("{0}/{1}?f={2}", handler.ServicesApplicationPath, handler.RawRestUriEncoded, "nmf");
                sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", viewUrl, GetString("Rest_ArcGIS_Explorer")));
            }

			if (!String.IsNullOrEmpty(handler.RestConfig.JsApi.ArcGIS))
			{
				viewUrl = String.Format("{0}/{1}?f={2}", handler.ServicesApplicationPath, handler.RawRestUriEncoded, 
					"jsapi");
				sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"" target=""_blank"">{1}</a>", viewUrl, GetString("Rest_ArcGIS_JSAPI")));
			}
			viewUrl = String.Format("{0}/{1}/kml/{2}", handler.ServicesApplicationPath, handler.RawRestUriEncoded, "mapImage.kmz");
			sb.AppendLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", viewUrl, GetString("Rest_GoogleEarth")));

			sb.AppendLine("<br/><br/>");
		}
		
		
		protected override void WriteBreadcrumbs()
        {
			BreadcrumbWriter.WriteMapServerBreadcrumbs(this.handler);
        }

    }
}
