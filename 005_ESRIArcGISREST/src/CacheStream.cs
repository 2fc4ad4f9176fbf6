/*
 * Wraps a stream so that each write goes both to the wrapped stream and to an in-memory copy,
 * which lets the written bytes be read back afterwards. Read, Seek, SetLength, Length and Position
 * work only on the memory copy. Flush and Close work only on the wrapped stream.
 */
using System.IO;


namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// CacheStream that writes written data to a memory stream so it's readable afterwards
    /// </summary>
	public class CacheStream : Stream
	{
		private Stream stream;
		/// <summary>
		/// This holds the copy of every written byte. Write moves its position to the end, so
		/// Position must be set back (for example with Seek(0, SeekOrigin.Begin)) before Read
		/// returns any data.
		/// </summary>
		private MemoryStream memoryStream = new MemoryStream();

		public CacheStream(Stream stream)
		{
			this.stream = stream;
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override long Length
		{
			get { return memoryStream.Length; }
		}

		public override long Position
		{
			get { return memoryStream.Position; }
			set { memoryStream.Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return memoryStream.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin direction)
		{
			return memoryStream.Seek(offset, direction);
		}

		public override void SetLength(long length)
		{
			memoryStream.SetLength(length);
		}

		/// <summary>
		/// Only the wrapped stream is closed, so the memory copy can still be read after Close.
		/// </summary>
		public override void Close()
		{
			stream.Close();
		}

		public override void Flush()
		{
			stream.Flush();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			stream.Write(buffer, offset, count);
			memoryStream.Write(buffer, offset, count);
		}

	}
}
