// Stand-in for the maker's SOAP value objects of image services: the service info and image descriptions.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class ImageServiceInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string CopyrightText { get; set; }
        public Geometry Extent { get; set; }
        public int BandCount { get; set; }
        public double PixelSizeX { get; set; }
        public double PixelSizeY { get; set; }
        public rstPixelType PixelType { get; set; }
        public esriImageServiceDataType ServiceDataType { get; set; }
        public double MinPixelSize { get; set; }
        public double MaxPixelSize { get; set; }
        public double[] MinValues { get; set; }
        public double[] MaxValues { get; set; }
        public double[] MeanValues { get; set; }
        public double[] StandardVariationValues { get; set; }
    }

    [Serializable]
    public class GeoImageDescription
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public EnvelopeN Extent { get; set; }
        public SpatialReference SpatialReference { get; set; }
        public int[] BandIDs { get; set; }
        public rstPixelType PixelType { get; set; }
        public rstResamplingTypes Interpolation { get; set; }
        public int CompressionQuality { get; set; }
        public bool CompressionQualitySpecified { get; set; }
        public double NoData { get; set; }
        public string MosaicProperties { get; set; }
        public string ViewpointProperties { get; set; }
    }
}
