namespace ESRI.ArcGIS.REST.ImageServer
{
    using ESRI.ArcGIS.ADF.ArcGISServer;

    internal class ExportImageImageFormatter : ResponseFormatter
    {
        private ExportImageRequestHandler handler;

        public ExportImageImageFormatter(ExportImageRequestHandler handler) : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Writes the binary data for the exported image out in the desired format.
        /// </summary>
        protected override void WriteResponse()
        {
            // Write the image  and set the content type.
            Context.Response.OutputStream.Write(handler.ImageResult.ImageData, 0, handler.ImageResult.ImageData.Length);
            // The content type comes from the requested format, not from the bytes.
            Context.Response.ContentType = GetContentType(handler.ImageFormat);
        }

        /// <summary>
        /// Gets the image content type for the given image format.
        /// </summary>
        /// <returns>Image content type.</returns>
        private string GetContentType(esriImageFormat imageFormat)
        {
            // Several formats share a MIME type: PNG and PNG24 map to image/png, and PS and AI map
            // to application/postscript.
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
#pragma warning disable 0612
                case esriImageFormat.esriImagePS:
                case esriImageFormat.esriImageAI:
                    return "application/postscript";
#pragma warning restore 0612
                case esriImageFormat.esriImageSVG:
                    return "image/svg+xml";
                case esriImageFormat.esriImageTIFF:
                    return "image/tiff";
                default:
                    // Any format not listed here yields an empty content type.
                    return "";
            }
        }

    }
}
