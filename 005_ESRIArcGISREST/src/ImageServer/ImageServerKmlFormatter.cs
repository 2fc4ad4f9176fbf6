/*
 * Builds the KML body of a KMZ response for an image service. It writes a single NetworkLink that
 * centers the view on the service's geographic extent, shows it only within that extent at a
 * suitable level of detail, and points the client at the service's exportImage endpoint so a fresh
 * image is fetched whenever the view stops moving. All values come from the request handler given
 * to the constructor, and breadcrumbs are passed to the image-server breadcrumb writer.
 */
using System.Xml;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    internal class ImageServerKmlFormatter : KmzFormatter
    {
        ImageServerKmlRequestHandler handler;

        public ImageServerKmlFormatter(ImageServerKmlRequestHandler handler, string filename)
            : base(handler, filename)
        {
            this.handler = handler;
        }

        protected override void WriteKmlContent(XmlTextWriter writer)
        {
            string netLink = string.Format("{0}/{1}/{2}/exportImage", handler.ServicesApplicationPath, handler.ServiceName, "ImageServer");
            // The bracketed tokens are KML viewFormat placeholders that the client fills with its
            // current view bounds and pixel size. Output is fixed to kmz and both spatial
            // references to 4326, and the incoming query string is appended so the caller's other
            // options reach exportImage.
            string imageParams = string.Format("f=kmz&bboxSR=4326&imageSR=4326&bbox=[bboxWest],[bboxSouth],[bboxEast],[bboxNorth]&size=[horizPixels],[vertPixels]&{0}", Context.Request.QueryString.ToString());

            // determine the range value by using the x extent of the image service
            EnvelopeN env = handler.ImageServiceRestInfo.GeogExtent;

            writer.WriteStartElement("NetworkLink");
            writer.WriteElementString("open", "1");
            writer.WriteElementString("name", handler.ServiceName);

            writer.WriteStartElement("LookAt");
            writer.WriteElementString("longitude", XmlConvert.ToString((env.XMin + env.XMax) / 2));
            writer.WriteElementString("latitude", XmlConvert.ToString((env.YMin + env.YMax) / 2));
            // Camera distance grows with the extent's longitude width, e.g. a service 2 degrees
            // wide gives a range of 130000.
            writer.WriteElementString("range", XmlConvert.ToString((env.XMax - env.XMin) * 65000));
            writer.WriteEndElement();

            writer.WriteStartElement("Region");
            writer.WriteStartElement("LatLonAltBox");
            writer.WriteElementString("north", XmlConvert.ToString(env.YMax));
            writer.WriteElementString("south", XmlConvert.ToString(env.YMin));
            writer.WriteElementString("east", XmlConvert.ToString(env.XMax));
            writer.WriteElementString("west", XmlConvert.ToString(env.XMin));
            writer.WriteEndElement();
            writer.WriteStartElement("Lod");
            // Unset handler values fall back to 128 pixels and -1, which KML treats as no upper
            // limit.
            writer.WriteElementString("minLodPixels", (handler.MinLodPixels ?? 128).ToString());
            writer.WriteElementString("maxLodPixels", (handler.MaxLodPixels ?? -1).ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Url");
            writer.WriteElementString("viewRefreshMode", "onStop");
            writer.WriteElementString("viewRefreshTime", "2");
            writer.WriteElementString("href", netLink);
            writer.WriteStartElement("viewFormat");
            writer.WriteCData(imageParams);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteImageServerBreadcrumbs(handler);
        }
    }
}
