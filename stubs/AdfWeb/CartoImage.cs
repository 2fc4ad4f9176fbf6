// Stand-in for the maker's CartoImage: a map image drawn on the server, as a bitmap. The stand-in draws no maps:
// the image is blank, of the map image's size.
using System.Drawing;

namespace ESRI.ArcGIS.ADF.Web
{
    [System.Serializable]
    public class CartoImage : MapImage
    {
        public Image GetImage()
        {
            Bitmap bitmap = new Bitmap(Width > 0 ? Width : 1, Height > 0 ? Height : 1);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.White);
            return bitmap;
        }
    }
}
