/*
 * Holds the header fields of one zip entry, each as an unsigned 32-bit value; the date appears
 * twice, as the packed DosDate and as a ZipDateTimeInfo, and the name, extra field and comment
 * appear only as lengths.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    internal struct ZipEntryInfo
    {
        public uint Version;
        public uint VersionNeeded;
        public uint Flag;
        public uint CompressionMethod;
        public uint DosDate;
        public uint Crc;
        public uint CompressedSize;
        public uint UncompressedSize;
        public uint FileNameLength;
        public uint ExtraFieldLength;
        public uint CommentLength;
        public uint DiskStartNumber;
        public uint InternalFileAttributes;
        public uint ExternalFileAttributes;
        public ZipDateTimeInfo DateTime;
    }
}
