// Stand-in for the GIS server's COM EnumBSTR (see IEnumBSTR.cs) over a list of strings.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class EnumBSTR : IEnumBSTR
    {
        private readonly List<string> items;
        private int position;

        public EnumBSTR(IEnumerable<string> items)
        {
            this.items = new List<string>(items);
        }

        public string Next()
        {
            return position < items.Count ? items[position++] : null;
        }

        public void Reset()
        {
            position = 0;
        }
    }
}
