// Stand-in for the maker's SOAP proxy of image services (ImageServerProxy): the image service's end point itself,
// over the service's raster (stubs/GisServer/Raster.cs). An export samples the raster at each pixel of the asked
// extent and size (nearest cell, or bilinear when asked) and draws the values as grey levels stretched between the
// raster's minimum and maximum; cells without data and pixels off the raster stay transparent.
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class ImageServerProxy : ServiceProxy
    {
        protected ImageServerProxy(string serviceName) : base(serviceName, "ImageServer") { }

        protected ImageServerProxy(IServerContext context) : base(context, "ImageServer") { }

        public static ImageServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new ImageServerProxy(serviceName);
        }

        internal Raster Raster
        {
            get
            {
                Raster raster = Store.GetServiceData<Raster>(Service);
                if (raster == null)
                    throw Fault("The image service '" + ServiceName + "' has no raster.");
                return raster;
            }
        }

        /// <summary>The values of the cells that have data.</summary>
        internal static List<double> Values(Raster raster, double[][] cells)
        {
            List<double> values = new List<double>();
            foreach (double[] row in cells)
                foreach (double v in row)
                    if (v != raster.NoData)
                        values.Add(v);
            return values;
        }

        public ImageResult ExportImage(GeoImageDescription geoImageDescription, ImageType imageType)
        {
            MapImage image = ExportScaledImage(geoImageDescription, imageType);
            return new ImageResult { ImageData = image.ImageData, ImageURL = image.ImageURL, ImageWidth = image.ImageWidth, ImageHeight = image.ImageHeight, ImageDPI = image.ImageDPI };
        }

        public MapImage ExportScaledImage(GeoImageDescription geoImageDescription, ImageType imageType)
        {
            Raster raster = Raster;
            double[][] cells = raster.GetCells();
            List<double> values = Values(raster, cells);
            double min = values.Count > 0 ? values.Min() : 0, max = values.Count > 0 ? values.Max() : 0;
            EnvelopeN e = geoImageDescription.Extent;
            int width = geoImageDescription.Width > 0 ? geoImageDescription.Width : 400, height = geoImageDescription.Height > 0 ? geoImageDescription.Height : 400;
            int extentWkid = SpatialReferences.WkidOf(e.SpatialReference, raster.Wkid);
            int outWkid = SpatialReferences.WkidOf(geoImageDescription.SpatialReference, extentWkid);
            double[] lo = SpatialReferences.Project(new[] { e.XMin, e.YMin }, extentWkid, outWkid), hi = SpatialReferences.Project(new[] { e.XMax, e.YMax }, extentWkid, outWkid);
            Extent r = raster.Extent;
            int columns = cells.Length > 0 ? cells[0].Length : 0;
            double cellWidth = (r.XMax - r.XMin) / Math.Max(columns, 1), cellHeight = (r.YMax - r.YMin) / Math.Max(cells.Length, 1);
            // Only bilinear interpolation is honoured in this stub; any other resampling type,
            // cubic convolution included, falls back to the nearest cell, whereas an image service
            // also resamples by cubic convolution.
            bool bilinear = geoImageDescription.Interpolation == rstResamplingTypes.RSP_BilinearInterpolation;
            byte[] data;
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                for (int py = 0; py < height; py++)
                    for (int px = 0; px < width; px++)
                    {
                        double[] xy = SpatialReferences.Project(new[] { lo[0] + (px + 0.5) * (hi[0] - lo[0]) / width, hi[1] - (py + 0.5) * (hi[1] - lo[1]) / height }, outWkid, raster.Wkid);
                        double col = (xy[0] - r.XMin) / cellWidth - 0.5, row = (r.YMax - xy[1]) / cellHeight - 0.5;
                        double v = Sample(raster, cells, col, row, bilinear);
                        int grey = max > min ? (int)Math.Round(255 * (v - min) / (max - min)) : 255;
                        bitmap.SetPixel(px, py, double.IsNaN(v) ? System.Drawing.Color.Transparent : System.Drawing.Color.FromArgb(255, grey, grey, grey));
                    }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, MapRenderer.ToImageFormat(imageType.ImageFormat));
                    data = stream.ToArray();
                }
            }
            MapImage image = new MapImage
            {
                ImageWidth = width, ImageHeight = height, ImageDPI = 96,
                Extent = new EnvelopeN { XMin = lo[0], YMin = lo[1], XMax = hi[0], YMax = hi[1], SpatialReference = SpatialReferences.Create(outWkid) }
            };
            if (imageType.ImageReturnType == esriImageReturnType.esriImageReturnMimeData)
                image.ImageData = data;
            else
                image.ImageURL = WriteOutput(data, MapRenderer.Extension(imageType.ImageFormat));
            return image;
        }

        /// <summary>The raster's value at a fractional cell position (cell centres at whole numbers); NaN off the
        /// raster or without data.</summary>
        private static double Sample(Raster raster, double[][] cells, double col, double row, bool bilinear)
        {
            Func<int, int, double> at = (c, r) => r < 0 || r >= cells.Length || c < 0 || c >= cells[r].Length || cells[r][c] == raster.NoData ? double.NaN : cells[r][c];
            if (col < -0.5 || row < -0.5 || row > cells.Length - 0.5 || cells.Length == 0 || col > cells[0].Length - 0.5)
                return double.NaN;
            if (!bilinear)
                return at((int)Math.Round(col), (int)Math.Round(row));
            int c0 = Math.Max(0, Math.Min((int)Math.Floor(col), cells[0].Length - 2)), r0 = Math.Max(0, Math.Min((int)Math.Floor(row), cells.Length - 2));
            double fx = Math.Max(0, Math.Min(1, col - c0)), fy = Math.Max(0, Math.Min(1, row - r0));
            double top = at(c0, r0) * (1 - fx) + at(c0 + 1, r0) * fx, bottom = at(c0, r0 + 1) * (1 - fx) + at(c0 + 1, r0 + 1) * fx;
            return top * (1 - fy) + bottom * fy;
        }

        /// <summary>Writes an image into the server's output directory and gives the directory's URL of it.</summary>
        private string WriteOutput(byte[] data, string extension)
        {
            GisServer.ServerDirectory directory = Store.Directories.Find(d => d.Type == "output");
            if (directory == null)
                throw Fault("The GIS server has no output directory.");
            string name = "_ags_" + Guid.NewGuid().ToString("N") + "." + extension;
            Directory.CreateDirectory(Store.Resolve(directory.Path));
            File.WriteAllBytes(System.IO.Path.Combine(Store.Resolve(directory.Path), name), data);
            return (directory.Url ?? "").TrimEnd('/') + "/" + name;
        }
    }
}
