using System.Collections.Generic;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed partial class SimpleRenderer
    {
        /// <summary>
        /// The renderer's one swatch: the layer's name, and its symbol on the background colour at the asked size
        /// (the core engine draws no symbol swatches, so the image is the background).
        /// </summary>
        public override IList<LegendSwatch> GetLegendSwatches(Color backgroundColor, int width, int height)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(backgroundColor);
            }
            return new List<LegendSwatch> { new LegendSwatch(Layer.Name, image) };
        }
    }
}
