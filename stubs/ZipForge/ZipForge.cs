// Stand-in for the commercial ZipForge archiver (ComponentAce): writes a zip archive into a stream, entry by entry,
// through the framework's System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.ZipForge
{
    public class ZipForge : IDisposable
    {
        private ZipArchive archive;

        /// <summary>Opens an archive on a stream: a new one when create is true, else the one the stream holds.</summary>
        public void OpenArchive(Stream stream, bool create)
        {
            archive = new ZipArchive(stream, create ? ZipArchiveMode.Create : ZipArchiveMode.Update, true);
        }

        /// <summary>Adds an entry holding the whole of a stream (read from its start when the stream can seek).</summary>
        public void AddFromStream(string fileName, Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            using (Stream entry = archive.CreateEntry(fileName).Open())
                stream.CopyTo(entry);
        }

        public void CloseArchive()
        {
            if (archive != null)
                archive.Dispose();
            archive = null;
        }

        public void Dispose()
        {
            CloseArchive();
        }
    }
}
