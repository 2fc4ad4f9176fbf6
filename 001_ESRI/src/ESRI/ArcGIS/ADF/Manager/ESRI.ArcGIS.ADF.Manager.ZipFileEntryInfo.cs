/*
 * Holds the date and attribute fields of one entry, the same four that ZipEntryInfo carries under
 * the same names.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    internal struct ZipFileEntryInfo
    {
        public ZipDateTimeInfo DateTime;
        public uint DosDate;
        public uint InternalFileAttributes;
        public uint ExternalFileAttributes;
    }
}
