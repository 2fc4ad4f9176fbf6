// Stand-in for the GIS server's COM IEnvelope: an envelope that projects itself.
namespace ESRI.ArcGIS.Geometry
{
    public partial interface IEnvelope
    {
        void Project(ISpatialReference spatialReference);
    }
}
