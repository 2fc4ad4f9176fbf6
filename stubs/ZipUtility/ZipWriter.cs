// Stand-in for the maker's ZipWriter: writes a zip archive entry by entry; Write adds bytes to the entry last added.
using System;
using System.IO;
using System.IO.Compression;

namespace ESRI.ArcGIS.Utility.Zip
{
    public class ZipWriter : IDisposable
    {
        private readonly ZipArchive archive;
        private Stream entryStream;

        public ZipWriter(string fileName)
        {
            archive = new ZipArchive(new FileStream(fileName, FileMode.Create), ZipArchiveMode.Create);
        }

        public void AddEntry(ZipEntry entry)
        {
            CloseEntry();
            ZipArchiveEntry archiveEntry = archive.CreateEntry(entry.Name, CompressionLevel.Optimal);
            archiveEntry.LastWriteTime = entry.DateTime;
            entryStream = archiveEntry.Open();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (entryStream == null)
                throw new InvalidOperationException("No entry has been added to write to.");
            entryStream.Write(buffer, offset, count);
        }

        public void Close()
        {
            CloseEntry();
            archive.Dispose();
        }

        public void Dispose()
        {
            Close();
        }

        private void CloseEntry()
        {
            if (entryStream != null)
                entryStream.Dispose();
            entryStream = null;
        }
    }
}
