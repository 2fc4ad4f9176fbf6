/*
 * Names how a declared attribute gets its value; zero, which an unset field holds, is DEFAULT.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    internal enum AttributePresence
    {
        DEFAULT = 0,
        FIXED = 1,
        REQUIRED = 2,
        IMPLIED = 3
    }
}
