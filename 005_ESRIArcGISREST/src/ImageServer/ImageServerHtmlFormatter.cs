/*
 * Renders the HTML description page of an image service. It writes view-in links, a footprint kmz
 * link, the service's properties and statistics, REST and SOAP links plus any WMS/WFS/WCS
 * capability links, and a sample exportImage operation. WriteBody fixes the order of these
 * sections, and every value comes from the handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
	internal class ImageServerHtmlFormatter : HtmlFormatter
    {
        private ImageServerRequestHandler handler;
		public ImageServerHtmlFormatter(ImageServerRequestHandler handler):base(handler)
		{
            this.handler = handler;
		}

		protected override string Header
		{
			get
			{
				// Fills the localized pattern with the service name and the ImageServer type name.
				return string.Format(
					this.GetString("Rest_ParenDescription"),
					this.handler.ServiceName, Constants.ImageServer);
			}
		}

		protected override void WriteBody()
		{
			// The order of these calls is the order of the sections on the page.
			WriteViewInOptions();
            WriteViewFootprintOption();
			WritePropertyLoc("Rest_ServiceDescription", this.handler.ServiceDescription);
            WritePropertyLoc("Rest_Name", this.handler.Name);
            WritePropertyLoc("Rest_Description", this.handler.Description);
            WriteExtentPropertyLoc("Rest_Extent", this.handler.Extent);
			WritePropertyLoc("Rest_PixelSizeX", this.handler.PixelSizeX.ToString());
			WritePropertyLoc("Rest_PixelSizeY", this.handler.PixelSizeY.ToString());
			WritePropertyLoc("Rest_BandCount", this.handler.BandCount.ToString());
			// Enum.GetName yields null for a value not defined in the enum.
			WritePropertyLoc("Rest_PixelType", Enum.GetName(typeof(rstPixelType), this.handler.PixelType));
			WritePropertyLoc("Rest_MinPixelSize", this.handler.MinPixelSize.ToString());
			WritePropertyLoc("Rest_MaxPixelSize", this.handler.MaxPixelSize.ToString());
            WritePropertyLoc("Rest_CopyrightText", this.handler.CopyrightText);
			WritePropertyLoc("Rest_ServiceDataType", Enum.GetName(typeof(esriImageServiceDataType), this.handler.ServiceDataType));

			WriteArrayPropertyLoc("Rest_MinValues", this.handler.MinValues);
			WriteArrayPropertyLoc("Rest_MaxValues", this.handler.MaxValues);
			WriteArrayPropertyLoc("Rest_StandardDeviationValues", this.handler.StandardVariationValues);

            WriteSupportedInterfaces();
			WriteOperations();
		}

		protected override void WriteBreadcrumbs()
		{
			BreadcrumbWriter.WriteImageServerBreadcrumbs(handler);
		}

		private void WriteSupportedInterfaces()
		{
            string wmsUrl = null, wfsUrl = null, wcsUrl = null;
			// Each recognized OGC extension switches on its own capability link; other names are
			// ignored, and a repeated name only rebuilds the same URL.
			foreach (string ext in this.handler.Extensions)
			{
				if (ext == "WMSServer")
				{
					// Example:
					// "{soapUrl}/{service}/WMSServer?request=GetCapabilities&service=WMS".
					wmsUrl = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WMS",
						this.handler.SoapUrl, this.handler.RawRestUriEncoded, Constants.WMSServer);
				}
                else if (ext == "WFSServer")
                {
                    wfsUrl = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WFS",
                        this.handler.SoapUrl, this.handler.RawRestUriEncoded, Constants.WFSServer);
                }
                else if (ext == "WCSServer")
                {
                    wcsUrl = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WCS",
                        this.handler.SoapUrl, this.handler.RawRestUriEncoded, Constants.WCSServer);
                }
			}

			// SupportedInterfaces
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
			// The REST and SOAP links are written on every page; the OGC links follow only when
			// set above.
			WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?f=json&pretty=true\">{2}</a>",
				this.handler.ServicesPath, this.handler.RawRestUriEncoded, GetString("Rest_REST")));
			WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?wsdl\">{2}</a>",
				this.handler.SoapUrl, this.handler.RawRestUriEncoded, GetString("Rest_SOAP")));
			if (wmsUrl != null)
			{
				WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>",
					wmsUrl, GetString("Rest_WMS")));
			}
            if (wfsUrl != null)
            {
                WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>",
                    wfsUrl, GetString("Rest_WFS")));
            }
            if (wcsUrl != null)
            {
                WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>",
                    wcsUrl, GetString("Rest_WCS")));
            }
            this.WriteBreakingLine("<br/>");
		}

        private void WriteViewInOptions()
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewInLabel")));
            string url = null;

            // The Google Earth link appears only when the service allows KML.
            if (this.handler.ImageServiceRestInfo.AllowKml)
            {
                url = string.Format("{0}/{1}/kml/{2}",
                    this.handler.ServicesPath, this.handler.RawRestUriEncoded, "image.kmz");
                WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", url, GetString("Rest_GoogleEarth")));
            }

            if (!string.IsNullOrEmpty(this.handler.RestConfig.JsApi.ArcGIS))
            {
                // The version is the text after the first '='; e.g. a configured URL ending
                // "?v=1.2" gives 1.2. If that part has anything after the number, or a second '='
                // splits it, TryParse fails and no link is written.
                string[] urlParts = this.handler.RestConfig.JsApi.ArcGIS.Split('=');
                double version;
                if (urlParts.Length > 1 && double.TryParse(urlParts[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out version))
                {
                    // Services whose pixel type is TIFF get no JavaScript API link, whatever the
                    // version.
                    if (version >= 1.2 && !this.handler.PixelTypeTiff)
                    {
                        url = string.Format("{0}/{1}?f={2}", this.handler.ServicesPath, this.handler.RawRestUriEncoded, "jsapi");
                        WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\" target=\"_blank\">{1}</a>", url, GetString("Rest_ArcGIS_JSAPI")));
                    }
                }
            }

            this.WriteBreakingLine("<br/>");
        }

        private void WriteViewFootprintOption()
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewFootprintInLabel")));
            // Unlike the view-in links, the footprint link is written on every page.
            string url = string.Format("{0}/{1}?f={2}", this.handler.ServicesPath, this.handler.RawRestUriEncoded, "kmz");
            WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", url, GetString("Rest_GoogleEarth")));

            this.WriteBreakingLine("<br/>");
        }

        private void WriteOperations()
        {
            List<System.Web.UI.Pair> ops = new List<System.Web.UI.Pair>();

            // The cast assumes the extent is an EnvelopeN; any other envelope type throws
            // InvalidCastException here.
            EnvelopeN extent = (EnvelopeN)this.handler.ImageServiceInfo.Extent;

            // Invariant culture keeps '.' as the decimal mark, e.g.
            // "exportImage?bbox=-180,-90,180,90" rather than a comma-decimal form that would add
            // more commas.
            string exportImageOp = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}?bbox={1},{2},{3},{4}", "exportImage",
                extent.XMin, extent.YMin, extent.XMax, extent.YMax);

            // With four or more bands the sample asks only for bands 0 to 2, e.g. a 4-band image
            // gets "&bandIds=0,1,2".
            if (this.handler.ImageServiceInfo.BandCount >= 4)
            {
                exportImageOp += "&bandIds=0,1,2";
            }

            // TIFF pixel types add "&format=tiff" to the sample request.
            if (this.handler.PixelTypeTiff)
            {
                exportImageOp += "&format=tiff";
            }

            ops.Add(new System.Web.UI.Pair(exportImageOp, GetString("Rest_ExportImage")));
			WriteSupportedOperations(ops);
        }        
	}

}
