/*
 * Writes KML for an image service export as a GroundOverlay, with the exported image's URL as the
 * icon and its extent as the LatLonBox.
 */
using System.Xml;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    internal class ExportImageKmzFormatter : KmzFormatter
    {
        private ExportImageRequestHandler handler;
        public ExportImageKmzFormatter(ExportImageRequestHandler handler, string filename) : base(handler, filename)
        {
            this.handler = handler;
        }
        protected override void WriteKmlContent(XmlTextWriter writer)
        {
            // Sets the image spatial reference to WKID 4326 before ImageResult and
            // GeoImageDescription are read. When ImageResult is null, nothing is written and the
            // KML content stays empty.
            handler.SetImageSpatialReference("4326");

            if (handler.ImageResult != null)
            {
                // The extent is cast to EnvelopeN for its bounds. YMax and YMin become north and
                // south, and XMax and XMin become east and west.
                EnvelopeN env = (EnvelopeN)handler.GeoImageDescription.Extent;

                writer.WriteStartElement("GroundOverlay");
                    writer.WriteStartElement("Icon");
                    writer.WriteElementString("href", handler.ImageResult.ImageURL);
                    writer.WriteEndElement();
                    writer.WriteStartElement("LatLonBox");
                    // XmlConvert ignores the current culture, so a point decimal separator always
                    // appears in the KML.
                    writer.WriteElementString("north", XmlConvert.ToString(env.YMax));
                    writer.WriteElementString("south", XmlConvert.ToString(env.YMin));
                    writer.WriteElementString("east", XmlConvert.ToString(env.XMax));
                    writer.WriteElementString("west", XmlConvert.ToString(env.XMin));
                    writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        protected override void WriteBreadcrumbs()
        {
			BreadcrumbWriter.WriteImageServerBreadcrumbs(handler);
		}
	}
}
