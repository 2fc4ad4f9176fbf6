/*
 * Contract for any object that reports its extent as an Envelope.
 */
namespace ESRI.ArcGIS.Mobile.Geometries
{
    public interface IBoundable
    {
        Envelope GetExtent();
    }
}
