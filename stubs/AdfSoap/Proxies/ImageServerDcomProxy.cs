// Stand-in for the maker's DCOM proxy of image services (ImageServerDcomProxy): the image service's info, read off
// its raster (extent, cell size, pixel type and the statistics of its values), and the server's version.
using System;
using System.Linq;
using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class ImageServerDcomProxy : ImageServerProxy
    {
        public ImageServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }

        public ImageServiceInfo GetServiceInfo()
        {
            Raster raster = Raster;
            double[][] cells = raster.GetCells();
            List<double> values = Values(raster, cells);
            double mean = values.Count > 0 ? values.Average() : 0;
            double deviation = values.Count > 0 ? Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Count) : 0;
            Extent e = raster.Extent;
            double sizeX = (e.XMax - e.XMin) / Math.Max(cells.Length > 0 ? cells[0].Length : 0, 1), sizeY = (e.YMax - e.YMin) / Math.Max(cells.Length, 1);
            return new ImageServiceInfo
            {
                Name = raster.Name ?? ServiceName, Description = raster.Description, CopyrightText = raster.CopyrightText,
                Extent = new EnvelopeN { XMin = e.XMin, YMin = e.YMin, XMax = e.XMax, YMax = e.YMax, SpatialReference = SpatialReferences.Create(raster.Wkid) },
                BandCount = 1, PixelSizeX = sizeX, PixelSizeY = sizeY,
                PixelType = (rstPixelType)Enum.Parse(typeof(rstPixelType), "PT_" + raster.PixelType),
                ServiceDataType = esriImageServiceDataType.esriImageServiceDataTypeGeneric,
                MinPixelSize = 0, MaxPixelSize = 0,
                MinValues = new[] { values.Count > 0 ? values.Min() : 0 }, MaxValues = new[] { values.Count > 0 ? values.Max() : 0 },
                MeanValues = new[] { mean }, StandardVariationValues = new[] { deviation }
            };
        }

        /// <summary>The version of the server's image service interface.</summary>
        public string GetVersion()
        {
            return "9.31";
        }
    }
}
