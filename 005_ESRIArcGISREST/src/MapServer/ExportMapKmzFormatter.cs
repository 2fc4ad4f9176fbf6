/*
 * Writes an exported map as a KML GroundOverlay: the exported image URL as the icon and its extent
 * as a lat/long box. The spatial reference is set before the map image is read.
 */
using System.Globalization;
using System.Xml;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
  class ExportMapKmzFormatter : KmzFormatter
  {
    private ExportMapRequestHandler handler;

    public ExportMapKmzFormatter(ExportMapRequestHandler handler, string filename)
      : base(handler, filename)
    {
      this.handler = handler;
    }

    protected override void WriteKmlContent(XmlTextWriter writer)
    {
      WriteMap(writer);
    }

    #region Internal methods

    internal void WriteMap(XmlTextWriter writer)
    {
      // 4326 is the WGS 84 geographic system, whose degree coordinates match what KML expects.
      handler.SetImageSpatialReference("4326");

      // With no map image, nothing is written into the KML content.
      if (handler.MapImage != null)
      {
        EnvelopeN extent = (EnvelopeN)handler.MapImage.Extent;
        writer.WriteStartElement("GroundOverlay");
        writer.WriteStartElement("Icon");
        writer.WriteElementString("href", handler.MapImage.ImageURL);
        writer.WriteEndElement();
        writer.WriteStartElement("LatLonBox");
        // Invariant culture keeps a dot as the decimal separator, e.g. 34.5 rather than 34,5 under
        // a German culture.
        writer.WriteElementString("north", extent.YMax.ToString(CultureInfo.InvariantCulture));
        writer.WriteElementString("south", extent.YMin.ToString(CultureInfo.InvariantCulture));
        writer.WriteElementString("east", extent.XMax.ToString(CultureInfo.InvariantCulture));
        writer.WriteElementString("west", extent.XMin.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
        writer.WriteEndElement();
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
    }
    #endregion
  }
}
