using System.Globalization;
using System.Web;
using System.Xml;

namespace ESRI.ArcGIS.REST.MapServer
{
    /// <summary>
    /// Writes a KML NetworkLink that makes the viewer fetch vector KML from the map service's
    /// KmlServer for the current view box.
    /// </summary>
    class MapServerKmlVectorsFormatter : KmzFormatter
    {
        private MapServerKmlVectorsRequestHandler handler;

        public MapServerKmlVectorsFormatter(MapServerKmlVectorsRequestHandler handler, string filename)
            : base(handler, filename)
        {
            this.handler = handler;
        }

        protected override void WriteKmlContent(XmlTextWriter writer)
        {
            string url = string.Format("{0}/{1}/{2}/{3}", handler.SoapUrl, handler.MapServiceName, "MapServer", "KmlServer");
            // The bbox placeholders are filled in by the KML client on each refresh. The request's
            // own query string is passed through, escaped by the XML writer, so its options reach
            // the KML server.
            string viewFormat = "Composite=False&bbox=[bboxWest],[bboxSouth],[bboxEast],[bboxNorth]&" + Context.Request.QueryString.ToString();

            ESRI.ArcGIS.ADF.ArcGISServer.EnvelopeN env = handler.MapInfo.GeogInitialExtent;
            ESRI.ArcGIS.ADF.ArcGISServer.EnvelopeN full = handler.MapInfo.GeogFullExtent;

            writer.WriteStartElement("NetworkLink");
            writer.WriteElementString("open", "1");
            writer.WriteElementString("name", handler.MapServiceName);

            writer.WriteStartElement("LookAt");
            // The camera centers on the initial extent in geographic coordinates. The values are
            // written with the invariant culture, so a period is always the decimal separator.
            writer.WriteElementString("longitude", ((env.XMin + env.XMax) / 2).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("latitude", ((env.YMin + env.YMax) / 2).ToString(CultureInfo.InvariantCulture));
            // Range is the extent width in degrees times 65000; a 2-degree-wide extent gives
            // 130000.
            writer.WriteElementString("range", ((env.XMax - env.XMin) * 65000).ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement(); // </LookAt>

            writer.WriteStartElement("Region");
            writer.WriteStartElement("LatLonAltBox");
            // The Region uses the full extent rather than the initial extent, so content stays
            // active anywhere in the service's data.
            writer.WriteElementString("north", full.YMax.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("south", full.YMin.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("east", full.XMax.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("west", full.XMin.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement(); // </LatLonAltBox>

            writer.WriteStartElement("Lod");
            writer.WriteElementString("minLodPixels", handler.MinLodPixels.ToString());
            writer.WriteElementString("maxLodPixels", handler.MaxLodPixels.ToString());
            writer.WriteEndElement(); // </Lod>

            writer.WriteEndElement(); // </Region>

            writer.WriteStartElement("Url");
            writer.WriteElementString("viewRefreshMode", "onRequest");
            writer.WriteElementString("href", url);
            writer.WriteElementString("viewFormat", viewFormat);
            writer.WriteEndElement(); // </Url>

            writer.WriteEndElement();
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
        }

	} // MapServerKmlVectorsFormatter
}
