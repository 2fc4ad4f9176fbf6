/*
 * Builds the KML content for an image service: a Document with one Placemark named after the
 * service, the service description as snippet, an HTML description balloon, a LookAt camera and a
 * point at the centre of the service's geographic extent. GetDescription assembles the balloon: a
 * 150 by 150 preview from exportImage, the extent, an optional Google Earth link, service
 * properties, and links to the REST, SOAP, WMS and WCS interfaces that are available. File
 * packaging and the KML root come from the KmzFormatter base.
 */
using System.Text;
using System.Xml;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
  class ImageServerKmzFormatter : KmzFormatter
  {
    private ImageServerRequestHandler _handler;
    public ImageServerKmzFormatter(ImageServerRequestHandler handler, string filename)
      : base(handler, filename)
    {
      _handler = handler;
    }

    protected override void WriteKmlContent(System.Xml.XmlTextWriter writer)
    {
      string serviceTitle = string.Format(GetString("Rest_KmlServiceNameAndType"), _handler.ServiceName, "ImageServer");
      string href = string.Format("{0}/{1}/{2}", _handler.ServicesApplicationPath, _handler.ServiceName, "ImageServer");
      // The attributes are part of the string that the call at the Document level uses as its
      // element name, so the link is written as one empty element.
      string atomLink = string.Format("atom:link type=\"text/html\" href=\"{0}\" rel=\"alternate\"", href);
      writer.WriteStartElement("Document");
      writer.WriteElementString("name", serviceTitle);
      writer.WriteElementString(atomLink, null);
      writer.WriteStartElement("Placemark");
      writer.WriteElementString("name", serviceTitle);
      writer.WriteStartElement("Snippet");
      // The snippet text is XML-escaped before being wrapped in CDATA.
      writer.WriteCData(XmlEscape(_handler.ServiceDescription));
      writer.WriteEndElement();
      writer.WriteStartElement("description");
      writer.WriteCData(GetDescription());
      writer.WriteEndElement();
      //Determine placemark location from extent
      EnvelopeN extent = _handler.ImageServiceRestInfo.GeogExtent;
      // The centre is the plain mean of the bounds: an extent from -120 to -100 in X and from 30
      // to 50 in Y gives a longitude of -110 and a latitude of 40.
      double lon = (extent.XMin + extent.XMax) / 2.0;
      double lat = (extent.YMin + extent.YMax) / 2.0;
      writer.WriteStartElement("LookAt");
      // XmlConvert ignores the current culture, so a comma-decimal culture still writes "-110.5".
      writer.WriteElementString("longitude", XmlConvert.ToString(lon));
      writer.WriteElementString("latitude", XmlConvert.ToString(lat));
      // A fixed camera range of 2,500,000 metres is used whatever the size of the extent.
      writer.WriteElementString("range", "2500000");
      writer.WriteEndElement();//LookAt
      PointN point = new PointN();
      point.X = lon;
      point.Y = lat;
      WritePoint(writer, point);
      writer.WriteEndElement();//Placemark
      writer.WriteEndElement();//Document
    }

    private string GetDescription()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine();

      // This uses the handler's Extent, not the geographic extent used for the placemark; its
      // bounds go into bbox as they are, while imageSR=4326 asks for geographic output.
      EnvelopeN extent = _handler.Extent;
      string svcUrl = string.Format("{0}/{1}/{2}", _handler.ServicesApplicationPath, _handler.ServiceName, "ImageServer");
      string bbox = string.Format("{0},{1},{2},{3}", extent.XMin, extent.YMin, extent.XMax, extent.YMax);
      // Gives a URL of the form
      // <service>/exportImage?bbox=xmin,ymin,xmax,ymax&imageSR=4326&size=150,150&f=image.
      string imgUrl = string.Format("{0}/{1}?bbox={2}&imageSR=4326&size=150,150&f={3}", svcUrl, "exportImage", bbox, "image");

      sb.AppendLine("<table>");
      sb.AppendLine("<tr valign=\"top\">");
      sb.AppendLine("<td>");
      sb.AppendLine(string.Format("<img src=\"{0}\"/>", imgUrl));
      sb.AppendLine(string.Format("<br/><a href=\"{0}\">{1}</a></td>", svcUrl, GetString("Rest_FootprintMore")));
      sb.AppendLine("</td>");
      sb.AppendLine("<td>");
      AppendExtentLoc(extent, sb, "Rest_ExtentLabel");
      sb.AppendLine("</td>");
      sb.AppendLine("</tr>");
      sb.AppendLine("</table>");

      //View in...
      sb.AppendLine("<br/>");
      sb.AppendLine(string.Format("<b>{0}</b>", GetString("Rest_ViewInLabel")));
      AppendViewInOptions(sb);

      AppendPropertyLoc("Rest_ServiceDescription", sb, _handler.ServiceDescription);
      AppendPropertyLoc("Rest_Name", sb, _handler.ServiceName);
      AppendPropertyLoc("Rest_Description", sb, _handler.Description);
      AppendPropertyLoc("Rest_CopyrightText", sb, _handler.CopyrightText);

      AppendSupportedInterfaces(sb);

      return sb.ToString();
    }

    /// <summary>
    /// The REST link is always written. SOAP, WMS and WCS links appear only when a SOAP URL is set.
    /// </summary>
    private void AppendSupportedInterfaces(StringBuilder sb)
    {
      sb.AppendLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
      sb.AppendLine(string.Format("&nbsp;&nbsp;<a href=\"{0}/{1}?f=json&pretty=true\">{2}</a>",
        _handler.ServicesApplicationPath,
        _handler.RawRestUriEncoded,
        GetString("Rest_REST")));

      if (!string.IsNullOrEmpty(_handler.SoapUrl))//Soap is available
      {
        string wmsUrl = null;
        string wcsUrl = null;
        // Only WMSServer and WCSServer are recognised; any other extension is ignored, and if a
        // name repeats, the later URL replaces the earlier one.
        foreach (string extAbbr in _handler.ImageServiceRestInfo.Extensions)
        {
          if (extAbbr == "WMSServer")
          {
            wmsUrl = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WMS", _handler.SoapUrl, _handler.RawRestUriEncoded, extAbbr);
          }
          else if (extAbbr == "WCSServer")
          {
            wcsUrl = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WCS", _handler.SoapUrl, _handler.RawRestUriEncoded, extAbbr);
          }
        }

        sb.AppendLine(string.Format("&nbsp;&nbsp;<a href=\"{0}/{1}?wsdl\">{2}</a>",
                                    _handler.SoapUrl,
                                    _handler.RawRestUriEncoded,
                                    GetString("Rest_SOAP")));
        if (wmsUrl != null)
        {
          sb.AppendLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                                    wmsUrl,
                                    GetString("Rest_WMS")));
        }
        if (wcsUrl != null)
        {
          sb.AppendLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                                    wcsUrl,
                                    GetString("Rest_WCS")));
        }
      }
      sb.AppendLine("<br/>");
    }

    private void AppendViewInOptions(StringBuilder sb)
    {
      // When KML is not allowed, nothing is appended. Otherwise the link points at
      // kml/mapImage.kmz under the service's REST path.
      if (_handler.ImageServiceRestInfo.AllowKml)
      {
        string kmlUrl = null;
        kmlUrl = string.Format("{0}/{1}/kml/{2}", _handler.ServicesApplicationPath, _handler.RawRestUriEncoded, "mapImage.kmz");
        sb.AppendLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", kmlUrl, GetString("Rest_GoogleEarth")));
        sb.AppendLine("<br/><br/>");
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteImageServerBreadcrumbs(_handler);
    }
  }
}
