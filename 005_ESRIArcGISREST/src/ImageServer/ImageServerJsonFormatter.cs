using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
  class ImageServerJsonFormatter : JsonFormatter
  {
    private ImageServerRequestHandler handler;

    public ImageServerJsonFormatter(ImageServerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      using (JsonWriter jsonWriter = GetJsonWriter())
      {
        jsonWriter.StartObject();
        jsonWriter.WritePropertyIndented("serviceDescription", handler.ServiceDescription);
        jsonWriter.AppendPropertyIndented("name", handler.Name);
        jsonWriter.AppendPropertyIndented("description", handler.Description);
        // The extent goes through the writer's extent helper rather than as a plain value.
        jsonWriter.AppendExtentProperty("extent", handler.Extent);
        jsonWriter.AppendPropertyIndented("pixelSizeX", handler.PixelSizeX);
        jsonWriter.AppendPropertyIndented("pixelSizeY", handler.PixelSizeY);
        jsonWriter.AppendPropertyIndented("bandCount", handler.BandCount);
        // Pixel type and service data type are written as enum member names; Enum.GetName gives
        // null for a value outside the enum.
        jsonWriter.AppendPropertyIndented("pixelType", Enum.GetName(typeof(rstPixelType), handler.PixelType));
        jsonWriter.AppendPropertyIndented("minPixelSize", handler.MinPixelSize);
        jsonWriter.AppendPropertyIndented("maxPixelSize", handler.MaxPixelSize);
        jsonWriter.AppendPropertyIndented("copyrightText", handler.CopyrightText);
        jsonWriter.AppendPropertyIndented("serviceDataType", Enum.GetName(typeof(esriImageServiceDataType), handler.ServiceDataType));
        // Each statistics array is copied into a List<double> for the generic array writer; a null
        // MinValues gives a null entry here.
        jsonWriter.AppendArrayProperty<double>("minValues", handler.MinValues == null ? null : new List<double>(handler.MinValues));
        jsonWriter.AppendArrayProperty<double>("maxValues", handler.MinValues == null ? null : new List<double>(handler.MaxValues));
        jsonWriter.AppendArrayProperty<double>("meanValues", handler.MinValues == null ? null : new List<double>(handler.MeanValues));
        jsonWriter.AppendArrayProperty<double>("stdvValues", handler.MinValues == null ? null : new List<double>(handler.StandardVariationValues));
        jsonWriter.EndObjectIndented();
      }
    }
  }
}
