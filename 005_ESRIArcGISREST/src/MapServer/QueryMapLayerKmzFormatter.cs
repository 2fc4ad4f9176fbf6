/*
 * Sends the results of a map layer query as KMZ. Init sets the output spatial reference to 4326
 * and then checks which result set the chosen mode needs. WriteResponse sends ready-made MIME data
 * when geometry was asked for. Otherwise the base formatter generates KML through WriteKmlContent.
 * That KML is a Folder with one Placemark per record, each holding an HTML attribute table in
 * CDATA and, for the four handled geometry types, a geometry written by a writer chosen once
 * before the loop.
 */
using System.Xml;
using System.Web.UI;
using System.IO;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Net;
using System;

namespace ESRI.ArcGIS.REST.MapServer
{
  internal class QueryMapLayerKmzFormatter : KmzFormatter
  {
    private QueryMapLayerRequestHandler handler;

    public QueryMapLayerKmzFormatter(QueryMapLayerRequestHandler handler, string filename)
      : base(handler, filename)
    {
      this.handler = handler;
    }

    public override void Init()
    {
      // This runs before any result property is read below, so the query results come back in the
      // spatial reference that 4326 identifies.
      handler.SetOutSR("4326");
      if (handler.Errors.Count > 0)
      {
        this.RestException = new RestException(GetString("Rest_CanNotPerformQuery"), null, HttpStatusCode.InternalServerError);
      }
      // With ReturnGeometry the MIME-based QueryResults2 is required, and without it the plain
      // QueryResults is required. A missing set, like any handler error, becomes a 500
      // RestException.
      if (handler.ReturnGeometry && handler.QueryResults2 == null)
      {
        this.RestException = new RestException(GetString("Rest_CanNotPerformQuery"), null, HttpStatusCode.InternalServerError);
        return;
      }
      else if (!handler.ReturnGeometry && handler.QueryResults == null)
      {
        this.RestException = new RestException(GetString("Rest_CanNotPerformQuery"), null, HttpStatusCode.InternalServerError);
      }
    }


    protected override void WriteResponse()
    {
      // The KMZ bytes from the server are streamed as a download named after the formatter's
      // filename, and no KML is generated locally.
      if (handler.ReturnGeometry && handler.QueryResults2 != null)
      {
        Context.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}.kmz\"", filename));
        Context.Response.ContentType = "application/vnd.google-earth.kmz .kmz";
        Context.Response.OutputStream.Write(handler.QueryResults2.MimeData, 0, handler.QueryResults2.MimeData.Length);
        return;
      }

      base.WriteResponse();
    }

    protected override void WriteKmlContent(XmlTextWriter writer)
    {
      writer.WriteStartElement("Folder");
      // The folder name shows the layer name and the record count, e.g. "Cities (12)". The
      // handler's Text goes into the Snippet.
      writer.WriteElementString("name", string.Format("{0} ({1})", handler.LayerName, handler.QueryResults.Records.Length));
      writer.WriteElementString("Snippet", handler.Text);
      writer.WriteElementString("open", "1");
      WriteRecords(writer);
      writer.WriteEndElement();
    }

    private void WriteRecords(XmlTextWriter writer)
    {
      int displayIndex = handler.DisplayFieldIndex;
      int shapeIndex = handler.GeometryFieldIndex;
      // A negative display index means there is no display field. Placemark names are then empty
      // and the table has no leading display row.
      string displayFieldName = displayIndex < 0 ? null : handler.QueryResults.Fields.FieldArray[displayIndex].Name;

      WriteXmlGeometry writeGeomFunc = null;
      // A geometry writer is chosen only when a geometry field exists and the type is point,
      // polygon, polyline or multipoint. Any other type leaves it null, and the placemarks then
      // have no geometry.
      if (handler.GeometryFieldIndex >= 0)
      {
        if (handler.GeometryType == "esriGeometryPoint") writeGeomFunc = WritePoint;
        else if (handler.GeometryType == "esriGeometryPolygon") writeGeomFunc = WritePolygon;
        else if (handler.GeometryType == "esriGeometryPolyline") writeGeomFunc = WritePolyline;
        else if (handler.GeometryType == "esriGeometryMultipoint") writeGeomFunc = WriteMultipoint;
      }

      foreach (Record record in handler.QueryResults.Records)
      {
        writer.WriteStartElement("Placemark");
        // Record.Values is cast to object[] and indexed by field position. Convert.ToString turns
        // a null value into an empty string.
        writer.WriteElementString("name", displayIndex < 0 ? string.Empty : Convert.ToString(((object[])record.Values)[displayIndex]));
        writer.WriteElementString("Snippet", null);
        writer.WriteStartElement("description");
        writer.WriteCData(GetCData(record, displayIndex));
        writer.WriteEndElement();

        if (writeGeomFunc != null)
        {
          // The shape value is read from the same record array at the geometry field's index.
          writeGeomFunc.Invoke(writer, ((object[])record.Values)[shapeIndex]);
        }

        writer.WriteEndElement();
      }
    }

    private string GetCData(Record record, int displayFieldIndex)
    {
      using (StringWriter sw = new StringWriter())
      {
        HtmlTextWriter writer = new HtmlTextWriter(sw);
        ESRI.ArcGIS.ADF.ArcGISServer.Field[] fields = handler.QueryResults.Fields.FieldArray;

        writer.RenderBeginTag("table");
        // The display field comes first as its own row, so it can appear twice if its index is
        // below AttributeCount.
        if (displayFieldIndex >= 0)
        {
          writer.RenderBeginTag("tr");
          writer.RenderBeginTag("td"); writer.WriteEncodedText(fields[displayFieldIndex].Name); writer.RenderEndTag();
          writer.RenderBeginTag("td"); writer.WriteEncodedText(Convert.ToString(((object[])record.Values)[displayFieldIndex])); writer.RenderEndTag();
          writer.RenderEndTag();
        }
        // Only the first AttributeCount fields are listed, in field-array order.
        for (int i = 0; i < handler.AttributeCount; i++)
        {
          writer.RenderBeginTag("tr");
          writer.RenderBeginTag("td"); writer.Write(fields[i].Name); writer.RenderEndTag();
          writer.RenderBeginTag("td");
          object value = ((object[])record.Values)[i];
          // DateTime values go through DateTimeToString and are written without encoding. Other
          // values are HTML-encoded, and null becomes an empty cell.
          if (value is DateTime)
          {
            writer.Write(DateTimeToString((DateTime)value));
          }
          else
          {
            writer.WriteEncodedText(value == null ? string.Empty : value.ToString());
          }
          writer.RenderEndTag();
          writer.RenderEndTag();
        }
        writer.RenderEndTag();

        return sw.ToString();
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
    }

    /// <summary>
    /// Signature shared by the geometry writers, so WriteRecords picks one per layer and calls it
    /// for every record.
    /// </summary>
    private delegate void WriteXmlGeometry(XmlTextWriter writer, object geom);
  }
}
