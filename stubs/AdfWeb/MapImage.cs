// Stand-in for the maker's MapImage: an image drawn by a map resource, with its size.
namespace ESRI.ArcGIS.ADF.Web
{
    [System.Serializable]
    public class MapImage
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Url { get; set; }
    }
}
