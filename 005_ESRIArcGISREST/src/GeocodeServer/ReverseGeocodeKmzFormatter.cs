/*
 * Renders a reverse-geocode result as one KML Placemark. Init flags a server error when the
 * handler has errors or no results. Otherwise WriteKmlContent calls ReadProperties, which joins
 * the non-point property values into the placemark name and returns the index of the point
 * property. GetDescription then lists every other property as an HTML table inside CDATA, and the
 * point, if any, is written as the placemark geometry.
 */
using System.Text;
using System.Xml;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;
using PointN = ESRI.ArcGIS.ADF.ArcGISServer.PointN;
using System.Net;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
  /// <summary>
  /// Geocode in KMZ format.
  /// </summary>
  internal class ReverseGeocodeKmzFormatter : KmzFormatter
  {
    ReverseGeocodeRequestHandler handler;

    public ReverseGeocodeKmzFormatter(ReverseGeocodeRequestHandler handler, string filename)
      : base(handler, filename)
    {
      this.handler = handler;
      this.emptyBodyIfErrors = false;
    }

    /// <summary>
    /// Initializer
    /// </summary>
    public override void Init()
    {
      base.Init();

      // A null Results set counts as a failure even when no error was recorded.
      if (handler.Errors.Count > 0 || handler.Results == null)
      {
        RestException = new RestException(GetString("Rest_CanNotPerformOperation"), null, HttpStatusCode.InternalServerError);
      }
    }

    protected override void WriteKmlContent(XmlTextWriter writer)
    {
      StringBuilder sbName = new StringBuilder();
      // The returned index is -1 when no property holds a PointN, and sbName is filled as a side
      // effect.
      int pointIndex = ReadProperties(sbName);

      writer.WriteStartElement("Placemark");
      writer.WriteElementString("name", XmlEscape(sbName.ToString()));
      writer.WriteElementString("Snippet", "");

      writer.WriteStartElement("description");
      writer.WriteCData(GetDescription(pointIndex));
      writer.WriteEndElement();

      // Geometry is written only when a point was found, so a result without a point still yields
      // a named placemark.
      if (pointIndex != -1)
      {
        WritePoint(writer, handler.Results.PropertyArray[pointIndex].Value as PointN);
      }

      writer.WriteEndElement();
    }

    private string GetDescription(int geomIndex)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("<table>");

      PropertySet props = handler.Results;
      if (props != null && props.PropertyArray != null)
      {
        PropertySetProperty[] propArray = props.PropertyArray;
        for (int i = 0; i < propArray.Length; i++)
        {
          // Only the one index ReadProperties returned is left out; for example, with geomIndex 2
          // among four properties, rows come from 0, 1 and 3.
          if (i != geomIndex)
            sb.AppendLine(string.Format("  <tr><td>{0}</td><td>{1}</td></tr>", propArray[i].Key, propArray[i].Value));
        }
      }

      sb.Append("</table>");
      return sb.ToString();

    }

    private int ReadProperties(StringBuilder sbName)
    {
      int geomIndex = -1;

      PropertySet props = handler.Results;

      if (props != null && props.PropertyArray != null)
      {
        bool first = true;
        PropertySetProperty[] propArray = props.PropertyArray;
        for (int i = 0; i < propArray.Length; i++)
        {
          PropertySetProperty prop = propArray[i];
          // With several PointN values, the last one wins, and earlier points are still listed in
          // the description table.
          if (prop.Value is PointN)
          {
            geomIndex = i;
            continue;
          }

          // Values "A", "B" and a point give the name "A, B".
          if (!first)
            sbName.Append(", ");
          sbName.Append(prop.Value);
          first = false;
        }
      }

      return geomIndex;
    }

    private string GetCData(Record record, List<string> names, List<int> indices)
    {
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < names.Count; i++)
      {
        sb.AppendLine("<table>");
        sb.AppendLine(string.Format("<tr><td>{0}</td><td>{1}", names[i], ((object[])record.Values)[indices[i]]));
        sb.AppendLine("</table>");
      }
      return sb.ToString();
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteGeocodeServerBreadcrumbs(handler);
    }
  }
}
