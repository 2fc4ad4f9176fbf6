// Part of the stand-in for the GIS server's SOAP end points: draws a map document's visible layers into an image of
// the asked size and format (areas filled, lines stroked, points as dots), the way an export or a tile is drawn.
// This is a plain renderer, not the server's symbology engine.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    internal static class MapRenderer
    {
        public static byte[] Render(StoreMap map, MapDescription description, double[] extent, int outWkid, int width, int height,
            esriImageFormat format, bool transparent)
        {
            ImageFormat imageFormat = ToImageFormat(format);
            if (width <= 0 || height <= 0)
                throw new ArgumentException("The image size must be positive.");
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Clear(transparent && imageFormat.Equals(ImageFormat.Png) ? System.Drawing.Color.Transparent : System.Drawing.Color.White);
                    double sx = width / (extent[2] - extent[0]), sy = height / (extent[3] - extent[1]);
                    Func<double[], PointF> toPixel = p => new PointF((float)((p[0] - extent[0]) * sx), (float)((extent[3] - p[1]) * sy));
                    List<Layer> layers = map.SelectLayers(description, true, null);
                    for (int i = layers.Count - 1; i >= 0; i--)
                        foreach (Feature feature in map.Features(layers[i], StoreMap.DefinitionOf(description, layers[i].Id)))
                            Draw(g, SpatialReferences.Project(map.GetShape(layers[i], feature), map.Document.Wkid, outWkid), toPixel, i);
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, imageFormat);
                    return stream.ToArray();
                }
            }
        }

        private static void Draw(Graphics g, Shape shape, Func<double[], PointF> toPixel, int layerIndex)
        {
            System.Drawing.Color color = layerIndex % 2 == 0 ? System.Drawing.Color.DarkRed : System.Drawing.Color.DarkGreen;
            using (Pen pen = new Pen(color, 1.5f))
            using (Brush fill = new SolidBrush(System.Drawing.Color.FromArgb(96, color)))
            {
                foreach (List<double[]> part in shape.Parts)
                {
                    PointF[] points = part.ConvertAll(p => toPixel(p)).ToArray();
                    if (shape.IsArea && points.Length > 2)
                    {
                        g.FillPolygon(fill, points);
                        g.DrawPolygon(pen, points);
                    }
                    else if (shape.IsLine && points.Length > 1)
                        g.DrawLines(pen, points);
                    else
                        foreach (PointF p in points)
                            g.FillEllipse(pen.Brush, p.X - 4, p.Y - 4, 8, 8);
                }
            }
        }

        public static ImageFormat ToImageFormat(esriImageFormat format)
        {
            switch (format)
            {
                case esriImageFormat.esriImagePNG:
                case esriImageFormat.esriImagePNG24:
                case esriImageFormat.esriImagePNG32:
                    return ImageFormat.Png;
                case esriImageFormat.esriImageJPG:
                    return ImageFormat.Jpeg;
                case esriImageFormat.esriImageGIF:
                    return ImageFormat.Gif;
                case esriImageFormat.esriImageBMP:
                    return ImageFormat.Bmp;
                case esriImageFormat.esriImageTIFF:
                    return ImageFormat.Tiff;
                // Any other esriImageFormat value, such as PDF or SVG, throws
                // NotSupportedException here, whereas the GIS server's map export can also produce
                // such formats.
                default:
                    throw new NotSupportedException("The GIS server stand-in does not draw " + format + " images.");
            }
        }

        public static string Extension(esriImageFormat format)
        {
            ImageFormat f = ToImageFormat(format);
            return f.Equals(ImageFormat.Jpeg) ? "jpg" : f.Equals(ImageFormat.Png) ? "png" : f.Equals(ImageFormat.Gif) ? "gif" :
                f.Equals(ImageFormat.Bmp) ? "bmp" : "tif";
        }
    }
}
