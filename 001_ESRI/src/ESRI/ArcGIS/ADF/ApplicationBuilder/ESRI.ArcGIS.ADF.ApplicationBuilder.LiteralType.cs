/*
 * Names the kind of a literal section, with CDATA as zero and so the value of an unset field.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    internal enum LiteralType
    {
        CDATA = 0,
        SDATA = 1,
        PI = 2
    }
}
