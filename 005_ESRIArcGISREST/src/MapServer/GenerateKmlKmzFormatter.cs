/*
 * Writes the KML that the base KmzFormatter packages for the generate-KML operation. The KML is a
 * single NetworkLink pointing at the map service's KmlServer endpoint under the SOAP URL. Its view
 * format makes the KML client append its current bounding box, camera and view settings to every
 * refresh request, so the server can answer for what the user is looking at.
 */
namespace ESRI.ArcGIS.REST.MapServer
{
	using System;
	using System.Web;
	using System.Xml;
	
	using ESRI.ArcGIS.ADF.ArcGISServer;
	using ESRI.ArcGIS.GISClient;
	
	/// <summary>
	/// Formatter for the kmz output of the generate kml operation.
	/// </summary>
	internal class GenerateKmlKmzFormatter : KmzFormatter
    {
		private GenerateKmlRequestHandler handler;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="filename"></param>
        public GenerateKmlKmzFormatter(GenerateKmlRequestHandler handler, string filename) : base(handler, filename)
        {
			this.handler = handler;
		}
		
       /// <summary>
        /// Writes the content of a kml file that is packaged in a kmz.
        /// </summary>
        /// <param name="writer"></param>
        protected override void WriteKmlContent(XmlTextWriter writer)
		{			
			// With SoapUrl "S" and service "World", the target becomes
			// "S/World/MapServer/KmlServer".
			string targetUrl = String.Format("{0}/{1}/{2}/{3}", this.handler.SoapUrl, 
							this.handler.MapServiceName, "MapServer", "KmlServer");
								
			// The bracketed tokens are placeholders that the KML client fills in. The request's
			// own query string comes first, joined by "&", so the view parameters extend the
			// original query.
			string viewFormat = String.Format("{0}&BBOX=[bboxWest],[bboxSouth],[bboxEast],[bboxNorth];CAMERA=[lookatLon],[lookatLat],[lookatRange],[lookatTilt],[lookatHeading];VIEW=[horizFov],[vertFov],[horizPixels],[vertPixels],[terrainEnabled]", 
							this.handler.QueryString);
			
			writer.WriteStartElement("NetworkLink");
			writer.WriteElementString("open", "1");
			writer.WriteElementString("name", XmlEscape(handler.DocName));
            writer.WriteElementString("Snippet", XmlEscape(handler.MapServiceInfo.ServiceDescription));
			writer.WriteStartElement("Url");
			
			writer.WriteElementString("viewRefreshMode", handler.ViewRefreshMode);
			// A refresh time of 2 is written only for the onStop mode, where KML uses it as the
			// delay in seconds after the camera stops.
			if (handler.ViewRefreshMode == "onStop")
				writer.WriteElementString("viewRefreshTime", "2");
			writer.WriteElementString("href", targetUrl);
			writer.WriteStartElement("viewFormat");
			
            // CDATA keeps the "&" and the brackets literal instead of entity-escaping them.
            writer.WriteCData(viewFormat);
            // Closes viewFormat, Url and NetworkLink, in that order.
            writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			
		}

		protected override void WriteBreadcrumbs()
		{
			BreadcrumbWriter.WriteMapServerBreadcrumbs(this.handler);
		}

	}
}
