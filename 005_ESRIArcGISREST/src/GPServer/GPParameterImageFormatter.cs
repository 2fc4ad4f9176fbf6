/*
 * Renders one geoprocessing parameter's result as an image. It builds a map-export handler from
 * the parameter handler and finds the map layer that matches the parameter. It then points that
 * layer at the job's output, makes it visible, and writes the exported image bytes to the response
 * with a content type taken from the image format.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.GPServer;
using ESRI.ArcGIS.REST.MapServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    internal class GPParameterImageFormatter : ResponseFormatter
    {
        private GPParameterRequestHandler handler;

        public GPParameterImageFormatter(GPParameterRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteResponse()
        {
            ExportMapRequestHandler exportHandler = new ExportMapRequestHandler(handler);
            // Looks the layer up by the parameter's name first, and falls back to its display name
            // when no layer has that name.
            MapLayerInfo mapLayerInfo = RestUtils.GetLayerInfoByName(exportHandler.MapLayerInfos, handler.ParameterInfo.Name);
            if (mapLayerInfo == null)
                mapLayerInfo = RestUtils.GetLayerInfoByName(exportHandler.MapLayerInfos, handler.ParameterInfo.DisplayName);
            LayerDescription layerDesc = RestUtils.GetLayerDescriptionById(exportHandler.MapDescription.LayerDescriptions, mapLayerInfo.LayerID);
            // The layer description is tied to the job ID and made visible before MapImage is read
            // from the export handler.
            layerDesc.SourceID = handler.JobID;
            layerDesc.Visible = true;
            // output image
            Context.Response.OutputStream.Write(exportHandler.MapImage.ImageData, 0, exportHandler.MapImage.ImageData.Length);
            Context.Response.ContentType = GetContentType(exportHandler.ImageDescription.ImageType.ImageFormat);
        }

        /// <summary>
        /// Maps the export format to a MIME type; PNG and PNG24 share image/png, PS and AI share
        /// application/postscript, and any other format yields an empty string.
        /// </summary>
        private string GetContentType(esriImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case esriImageFormat.esriImageBMP:
                    return "image/bmp";
                case esriImageFormat.esriImageGIF:
                    return "image/gif";
                case esriImageFormat.esriImageJPG:
                    return "image/jpeg";
                case esriImageFormat.esriImagePDF:
                    return "application/pdf";
                case esriImageFormat.esriImagePNG:
                case esriImageFormat.esriImagePNG24:
                    return "image/png";
                case esriImageFormat.esriImagePS:
                case esriImageFormat.esriImageAI:
                    return "application/postscript";
                case esriImageFormat.esriImageSVG:
                    return "image/svg+xml";
                case esriImageFormat.esriImageTIFF:
                    return "image/tiff";
                default:
                    return "";
            }
        }
    }
}
