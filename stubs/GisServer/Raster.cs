// Stand-in for the GIS server's rasters (see ServerStore.Data.cs): an image service's one-band grid of cell values,
// row by row from the top, over its extent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace GisServer
{
    [XmlRoot("raster")]
    public class Raster
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("wkid")] public int Wkid = 4326;
        /// <summary>The pixel type: U8, U16, S16, F32 ...</summary>
        [XmlAttribute("pixelType")] public string PixelType = "F32";
        [XmlAttribute("noData")] public double NoData = -9999;
        [XmlElement("extent")] public Extent Extent = new Extent();
        [XmlElement("description")] public string Description = "";
        [XmlElement("copyright")] public string CopyrightText = "";
        [XmlElement("row")] public List<string> Rows = new List<string>();

        /// <summary>The cell values, [row][column].</summary>
        public double[][] GetCells()
        {
            return Rows.ConvertAll(r => Array.ConvertAll(r.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
                v => double.Parse(v, CultureInfo.InvariantCulture))).ToArray();
        }
    }
}
