/*
 * Names the states of a markup reader, from Initial to PageDirective; Initial is zero, so an unset
 * field starts there, and Eof is 11.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    internal enum State
    {
        Initial = 0,
        Markup = 1,
        EndTag = 2,
        Attr = 3,
        AttrValue = 4,
        Text = 5,
        PartialTag = 6,
        AutoClose = 7,
        CData = 8,
        PartialText = 9,
        PseudoStartTag = 10,
        Eof = 11,
        PageDirective = 12
    }
}
