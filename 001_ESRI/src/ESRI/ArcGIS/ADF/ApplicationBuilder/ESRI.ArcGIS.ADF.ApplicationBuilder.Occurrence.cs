/*
 * Says how often a content item may appear; zero, the unset value, is Required, not Optional.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    internal enum Occurrence
    {
        Required = 0,
        Optional = 1,
        ZeroOrMore = 2,
        OneOrMore = 3
    }
}
