// Stand-in for the maker's functionalities of a resource: what a resource does for a page (a map resource draws
// its map). The stand-in's map functionality draws a blank image of the asked size (as the README says of drawn
// map images).
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public interface IGISFunctionality
    {
        string Name { get; }
        IGISResource Resource { get; }
    }

    public interface IMapFunctionality : IGISFunctionality
    {
        DisplaySettings DisplaySettings { get; }

        /// <summary>Draws the map for the extent, as DisplaySettings.ImageDescriptor says (format, size).</summary>
        MapImage DrawExtent(Envelope extent);
    }

    public class MapFunctionality : IMapFunctionality
    {
        public MapFunctionality(IMapResource resource, string name)
        {
            Resource = resource;
            Name = name;
            DisplaySettings = resource.DisplaySettings.Clone();
        }

        public string Name { get; private set; }
        public IGISResource Resource { get; private set; }
        public DisplaySettings DisplaySettings { get; private set; }

        public MapImage DrawExtent(Envelope extent)
        {
            return new CartoImage { Width = DisplaySettings.ImageDescriptor.Width, Height = DisplaySettings.ImageDescriptor.Height };
        }
    }
}
