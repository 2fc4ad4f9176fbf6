/*
 * Names the declared kinds of attribute value, numbered 0 to 16, with DEFAULT as zero so that an
 * unset field reads as DEFAULT.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    internal enum AttributeType
    {
        DEFAULT = 0,
        CDATA = 1,
        ENTITY = 2,
        ENTITIES = 3,
        ID = 4,
        IDREF = 5,
        IDREFS = 6,
        NAME = 7,
        NAMES = 8,
        NMTOKEN = 9,
        NMTOKENS = 10,
        NUMBER = 11,
        NUMBERS = 12,
        NUTOKEN = 13,
        NUTOKENS = 14,
        NOTATION = 15,
        ENUMERATION = 16
    }
}
