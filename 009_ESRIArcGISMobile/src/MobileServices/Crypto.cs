namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Crypto is used as a mechanism to manage encrypted local caches.
	/// </summary>
	/// <remarks>
	/// A developer supplies a Crypto object to a Mobile Service when open, to enable reads
	/// and writes to an encrypted cache.
	/// </remarks>
    public class Crypto
    {
        public Crypto()
        { }

        /// <summary>
        /// Protected: the two native key handles reach the cache only through a class derived from
        /// Crypto.
        /// </summary>
        protected void Initialize(System.IntPtr key1, System.IntPtr key2)
        { }

        //
        // Release the resources used by this object
        //

        public void Dispose()
        { }
    }
}
