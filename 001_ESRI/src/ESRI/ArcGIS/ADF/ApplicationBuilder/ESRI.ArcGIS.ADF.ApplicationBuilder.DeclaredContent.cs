/*
 * Names an element's declared content kind; an unset field holds Default, which is zero.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    internal enum DeclaredContent
    {
        Default = 0,
        CDATA = 1,
        RCDATA = 2,
        EMPTY = 3
    }
}
