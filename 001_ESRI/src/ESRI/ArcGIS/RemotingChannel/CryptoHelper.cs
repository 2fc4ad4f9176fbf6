/*
 * Encrypts or decrypts a whole stream into a new memory stream, using a symmetric provider that
 * holds the shared key and IV. Both directions go through Transform, which writes the input
 * through a CryptoStream into a MemoryStream and rewinds it for the caller. NonClosingStream sits
 * between the two so that closing the CryptoStream leaves the output open.
 */
namespace ESRI.ArcGIS.RemotingChannel
{
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// Encrypts and decrypts the messages of the secure remoting channel with the shared symmetric key.
    /// </summary>
    internal static class CryptoHelper
    {
        /// <summary>A provider of the named algorithm ("DES", "TripleDES", "Rijndael", ...) with a new key and IV.</summary>
        public static SymmetricAlgorithm GetNewSymmetricProvider(string algorithm)
        {
            SymmetricAlgorithm provider = SymmetricAlgorithm.Create(algorithm);
            // SymmetricAlgorithm.Create returns null for a name it does not know, and that case
            // becomes a channel exception.
            if (provider == null)
                throw new SecureRemotingException("Unknown encryption algorithm: " + algorithm);
            // Each provider gets a fresh random key and IV, which become the shared key for one
            // channel.
            provider.GenerateKey();
            provider.GenerateIV();
            return provider;
        }

        public static Stream GetEncryptedStream(Stream plain, SymmetricAlgorithm provider)
        {
            // The encryptor uses the provider's current Key and IV, so both ends need the same
            // provider values to decrypt each other's messages.
            return Transform(plain, provider.CreateEncryptor());
        }

        public static Stream GetDecryptedStream(Stream encrypted, SymmetricAlgorithm provider)
        {
            return Transform(encrypted, provider.CreateDecryptor());
        }

        private static Stream Transform(Stream input, ICryptoTransform transform)
        {
            MemoryStream output = new MemoryStream();
            // Disposing a CryptoStream closes the stream it writes to. The wrapper takes that
            // close, so the MemoryStream stays readable.
            using (CryptoStream crypto = new CryptoStream(new NonClosingStream(output), transform, CryptoStreamMode.Write))
            {
                // The input is read from its current position to its end.
                input.CopyTo(crypto);
                // Without FlushFinalBlock the last padded block would never be written, and the
                // output could not be decrypted.
                crypto.FlushFinalBlock();
            }
            // The stream is rewound so the caller reads the result from its start.
            output.Position = 0;
            return output;
        }

        /// <summary>Keeps the output open when the crypto stream closes.</summary>
        private sealed class NonClosingStream : Stream
        {
            private readonly Stream inner;
            public NonClosingStream(Stream inner) { this.inner = inner; }
            /// <summary>
            /// The wrapper is write-only: only Write and Flush reach the inner stream, and reading
            /// or seeking throws.
            /// </summary>
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { return inner.Length; } }
            public override long Position { get { return inner.Position; } set { inner.Position = value; } }
            public override void Flush() { inner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { throw new System.NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new System.NotSupportedException(); }
            public override void SetLength(long value) { throw new System.NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
        }
    }
}
