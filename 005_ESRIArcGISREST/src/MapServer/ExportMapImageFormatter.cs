/*
 * Streams an exported map image back to the client. The raw bytes held in the export request
 * handler's MapImage are written to the response body. The response content type is chosen from
 * the image format in the handler's ImageDescription, not from the bytes themselves.
 */
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    class ExportMapImageFormatter : ResponseFormatter
    {
        ExportMapRequestHandler handler;
        public ExportMapImageFormatter(ExportMapRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteResponse()
        {
            Context.Response.OutputStream.Write(handler.MapImage.ImageData, 0, handler.MapImage.ImageData.Length);
            Context.Response.ContentType = GetContentType(handler.ImageDescription.ImageType.ImageFormat);
        }

        /// <summary>
        /// Maps the requested export format to a MIME type. PNG and PNG24 share image/png, and PS
        /// and AI share application/postscript.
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
                // Any format not listed above yields an empty content type string.
                default:
                    return "";
            }
        }

    }
}
