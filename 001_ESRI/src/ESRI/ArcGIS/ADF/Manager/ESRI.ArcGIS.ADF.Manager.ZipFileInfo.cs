/*
 * Holds an archive's entry count and the length of its comment, both unsigned.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    internal struct ZipFileInfo
    {
        public uint EntryCount;
        public uint CommentLength;
    }
}
