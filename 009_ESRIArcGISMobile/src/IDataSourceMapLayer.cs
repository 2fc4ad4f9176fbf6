/*
 * Map layers exposing their underlying data Layer; SelectionMapAction searches through it.
 */
namespace ESRI.ArcGIS.Mobile
{
    public interface IDataSourceMapLayer
    {
        Layer Layer { get; }
    }
}
