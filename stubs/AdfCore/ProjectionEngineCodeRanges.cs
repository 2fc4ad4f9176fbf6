// Stand-in for the maker's ProjectionEngineCodeRanges: whether a well-known id names a geographic or a projected
// coordinate system, by the ranges the id authorities give each kind.
namespace ESRI.ArcGIS.ADF
{
    public static class ProjectionEngineCodeRanges
    {
        public static bool IsGeographic(int wkid)
        {
            return (wkid >= 4000 && wkid < 5000) || (wkid >= 37000 && wkid < 38000) || (wkid >= 104000 && wkid < 105000);
        }

        public static bool IsProjected(int wkid)
        {
            return (wkid >= 2000 && wkid < 4000) || (wkid >= 5000 && wkid < 6000) || (wkid >= 20000 && wkid < 33000) ||
                (wkid >= 53000 && wkid < 55000) || (wkid >= 102000 && wkid < 104000);
        }
    }
}
