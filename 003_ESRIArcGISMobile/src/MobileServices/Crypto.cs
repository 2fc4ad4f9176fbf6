using System;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    #region public class Crypto : IDisposable

    /// <summary>
    /// Represents an object that is used to encrypt and decrypt data.
    /// <remarks>
    /// <para>Depending on the cryptographic service provider and the key used to construct this object,
    /// strings can be encrypted and decrypted.</para>
    /// </remarks>
    /// </summary>
    public class Crypto : IDisposable
    {
        #region Fields

        // Handle to the crypto object.
        private IntPtr m_cryptoHandle;

        #endregion Fields

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the Crypto class.
        /// </summary>
        public Crypto()
        {
            // The handle stays zero until a derived class calls Initialize, so CryptoHandle
            // returns zero until then.
            m_cryptoHandle = System.IntPtr.Zero;
        }

        /// <summary>
        /// Destroys the Crypto class.
        /// </summary>
        ~Crypto()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization. The
            // native handle is still released here because it is unmanaged memory the collector
            // cannot free.
            Dispose(false);
        }

        #endregion Constructors/Destructors

        #region Methods

        /// <summary>
        /// Performs routines that the automatically handled managed garbage
        /// collector will not clean up.
        /// </summary>
        ///
        private void Cleanup()
        {
            if (m_cryptoHandle != IntPtr.Zero)
            {
                MobileCoreApi.Crypto_Release(m_cryptoHandle);
                // Zeroing the field turns later Cleanup calls into no-ops, so repeated Dispose, or
                // Dispose followed by Initialize, releases the handle only once.
                m_cryptoHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Crypto"/> class.
        /// </summary>
        /// <param name="providerHandle">The
        /// <see cref="System.IntPtr">pointer</see> to the provider.</param>
        /// <param name="keyHandle">The
        /// <see cref="System.IntPtr">pointer</see> to the key.</param>
        protected void Initialize(IntPtr providerHandle, IntPtr keyHandle)
        {
            if (providerHandle == IntPtr.Zero)
            {
                throw(new ArgumentNullException("providerHandle"));
            }

            if (keyHandle == IntPtr.Zero)
            {
                throw(new ArgumentNullException("keyHandle"));
            }

            // Runs after both argument checks, so bad arguments leave the current handle intact.
            // Calling Initialize again releases the earlier handle instead of leaking it.
            Cleanup();

            m_cryptoHandle = MobileCoreApi.MSCrypto_Create(providerHandle, keyHandle);
            // If creation fails, the old handle is already released and the field stays zero, so
            // the object holds nothing after the exception.
            if (m_cryptoHandle == IntPtr.Zero)
            {
                throw(new InvalidOperationException(Resources.InvalidOpearationException_CannotCreateCryptoObject));
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns the <see cref="System.IntPtr">pointer</see> to the crypto.
        /// </summary>
        internal IntPtr CryptoHandle
        {
            get
            {
                return m_cryptoHandle;
            }
        }

        #endregion Properties

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">A boolean value indicating whether value == dispose.</param>
        private void Dispose(bool disposing)
        {
            Cleanup();
        }

        /// <summary>
        /// Disposes the Crypto class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The handle is already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members
    }

    #endregion public class Crypto : IDisposable
}
