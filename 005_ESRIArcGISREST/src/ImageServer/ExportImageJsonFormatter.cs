/*
 * Writes the result of an image export as JSON with the image URL, its width and height, and the
 * extent of the requested image.
 */
using System.Web;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
  class ExportImageJsonFormatter : JsonFormatter
  {
    private ExportImageRequestHandler handler;

    public ExportImageJsonFormatter(ExportImageRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      ImageResult imgResult = handler.ImageResult;

      // With no image result, or when the handler holds errors, no JSON body is written here.
      if(imgResult != null && handler.Errors.Count == 0)
      {
        using (JsonWriter jsonWriter = GetJsonWriter())
        {
       
          jsonWriter.StartObject();
          jsonWriter.WritePropertyIndented("href", imgResult.ImageURL);
          jsonWriter.AppendPropertyIndented("width", imgResult.ImageWidth);
          jsonWriter.AppendPropertyIndented("height", imgResult.ImageHeight);
          // The extent comes from the request's geo image description, not from the image result.
          jsonWriter.AppendExtentProperty("extent", (EnvelopeN)handler.GeoImageDescription.Extent);
          jsonWriter.EndObjectIndented();
        }
      }
    }
  }
}
