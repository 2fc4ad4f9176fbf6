using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a ArcGIS Mobile service and is used to query information from the service and also to
    /// control the service in various ways.
    /// </summary>
    /// <remarks>Instances of the <see cref="MobileService">MobileService</see> class provide instances of
    /// others of the library's major classes such as <see cref="SpatialReference"/>, 
    /// <see cref="MobileServiceLayer"/>, and others through its properties and methods.
    /// Typically, there is one instance of the <see cref="MobileService">MobileService</see>
    /// class for each service in an application.
    /// <para>The cache your <see cref="ServiceConnection">ArcGIS Mobile data
    /// service</see> produces should be kept in one of the <see cref="Environment.SpecialFolder">Special 
    /// Folders</see>. You can get these special paths by calling the 
    /// <see cref="Environment.GetFolderPath">Environment.GetFolderPath</see> static method and specifying 
    /// the corresponding <see cref="Environment.SpecialFolder">special folder</see>. In this method, you may
    /// use the <see cref="Environment.SpecialFolder.MyDocuments">Environment.SpecialFolder.MyDocuments</see> 
    /// constant which specifies the "My Documents" folder, or the 
    /// <see cref="Environment.SpecialFolder.ApplicationData">Environment.SpecialFolder.ApplicationData</see> 
    /// constant which specifies the "Application Data" folder.</para></remarks>
    /// <example><code><![CDATA[
    /// int mobileServiceCacheID = 1;// Example service id == 1
    /// string mobileServiceCachePath
    ///     = @"C:\Inetpub\wwwroot\WebApplication1\MobileServiceCaches\"+ mobileServiceCacheID;
    ///
    /// MobileService mobileService = new MobileService();
    /// mobileService.ServiceConnection.Url
    ///     = "http://localhost/WebApplication1/MobileDataService.asmx";
    /// mobileService.CacheStoragePath = mobileServiceCachePath;
    /// mobileService.Open();
    ///
    /// string serverMapNameOnDesktopInCache = mobileService.ServerMapName;
    ///
    /// // GetExtent returns the extent of all layers contained in the service,
    /// // which is known at design-time.
    /// Envelope extent = mobileService.GetExtent();
    ///
    /// // GetInitialExtent returns the mobile service's initial extent known at design-time. 
    /// Envelope initialExtent = mobileService.GetInitialExtent();
    ///
    /// foreach(MobileServiceLayer mobileServiceLayer in mobileService.Layers)
    /// {
    ///     Console.WriteLine("layer name: " + mobileServiceLayer.Name
    ///                     + ", layer extent: " + mobileServiceLayer.GetExtent());
    /// }
    /// ]]></code></example>
    [DesignerCategory("code")]
    [Designer("ESRI.ArcGIS.Mobile.Designer.MobileServiceDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86")]
    public sealed class MobileService : DataSource
    {
        private CacheOpenMode m_openMode = CacheOpenMode.OpenOrCreate;
        private IntPtr m_nativeHandle = IntPtr.Zero;
        private Crypto m_crypto;
        private SpatialReference m_spatialReference;
        private List<Workspace> m_workspaces;
        private List<Layer> m_layers = new List<Layer>();
        private Envelope m_fullExtent;
        private ReadOnlyLayerCollection m_outsideLayers;
        private List<MobileServiceLayer> m_rasterLayers;
        private List<MobileServiceLayer> m_featureLayers;
        private List<MobileServiceLayer> m_annotationLayers;
        private bool m_isClosing;
        private int m_isOpening = 0;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService"></see> class.
        /// </summary>
        public MobileService()
        {
            // In the designer the storage path is left untouched and keeps its field default.
            if (Site != null && Site.DesignMode)
                return;

            CacheStoragePath = String.Empty;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService"></see>
        /// class with the specified path to the service cache, the specified Url to the web
        /// service that creates the specified service cache, and the specified initialization mode.
        /// </summary>
        /// <param name="storagePath">The path to where the ArcGIS Mobile service will use the 
        /// cache it has received, and where the ArcGIS Mobile service cache is stored locally for
        /// later use.</param>
        /// <param name="webServiceUrl">The Url to the web service handling the calls to the
        /// ArcGIS Mobile data service.</param>
        /// <param name="initializationMode">The method to use when opening the cache of this ArcGIS 
        /// Mobile service by calling <see cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService.Open()">
        /// MobileService.Open</see>.</param>
        /// <param name="protocolType">The method to be used for accessing the web service and
        /// thereby the ArcGIS Server on the desktop.</param>
        /// <seealso cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService.Url">
        /// MobileService.Url</seealso>
        /// <seealso cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService.CacheStoragePath">
        /// MobileService.CacheStoragePath</seealso>
        /// <seealso cref="T:ESRI.ArcGIS.Mobile.MobileServices.CacheOpenMode">CacheOpenMode</seealso>
        /// <seealso cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService.Open()">MobileService.Open</seealso>
        public MobileService(string storagePath, string webServiceUrl, CacheOpenMode initializationMode,
            WebClientProtocolType protocolType)
        {
            // The settings are applied in this order, but none of them opens the service. Opening
            // still needs an explicit Open call.
            CacheOpenMode = initializationMode;
            CacheStoragePath = storagePath;
            ConnectionType = protocolType;
            Url = webServiceUrl;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService"></see>
        /// class, and adds it to the specified container.
        /// </summary>
        /// <param name="container">A container object with a 
        /// <see cref="T:System.ComponentModel.IContainer"></see>
        /// interface.</param>
        public MobileService(IContainer container)
            : this()
        {
            if (container == null)
                throw new ArgumentNullException("container");

            // Being added to the container ties disposal to it. Disposing the container closes the
            // service and frees the native cache.
            container.Add(this);
        }

        /// <summary>
        /// Provides information about the MobileService.
        /// </summary>
        /// <returns>A string that represents the MobileService.</returns>
        public override string ToString()
        {
            return "MobileService";
        }

        private PrecisionSystem m_precisionSystem;
        /// <summary>
        /// Gets a PrecisionSystem object for this MobileService.
        /// </summary>
        public PrecisionSystem PrecisionSystem
        {
            get
            {
                if (!IsOpen)
                    return null;
                // The precision system is made lazily once the service is open. Close drops it so
                // the next open builds a new one.
                if (m_precisionSystem == null)
                    m_precisionSystem = new PrecisionSystem(this);

                return m_precisionSystem;
            }
        }

        private RequestManager m_requestManager;
        internal RequestManager RequestManager
        {
            get
            {
                if (m_requestManager == null)
                    m_requestManager = new RequestManager(this);
                return m_requestManager;
            }
        }

        private TransactionManager m_transactionManager;
        internal TransactionManager TransactionManager
        {
            get
            {
                // There is no transaction manager while the service is closed. Callers such as
                // RemoveData assume an open service and would hit a null reference otherwise.
                if (m_nativeHandle == IntPtr.Zero)
                    return null;
                // Lazy creation is made race-safe without a lock. Two threads may each build a
                // manager, but only the first one is published by the compare-exchange. The loser
                // disposes its own instance, so both callers return the same manager.
                if (m_transactionManager == null)
                {
                    TransactionManager manager = new TransactionManager(this);
                    if (Interlocked.CompareExchange<TransactionManager>(ref m_transactionManager, manager,
                        null) != null)
                    {
                        manager.Dispose();
                    }
                }
                return m_transactionManager;
            }
        }

        /// <summary>
        /// Gets the name of the data frame on the ArcGIS Server.
        /// </summary>
        /// <value>The data frame's name of the ArcGIS Server.</value>
        /// <remarks>The cache is created from the map on the ArcGIS Server specified by the 
        /// <see cref="ServiceConnection"/>.
        /// This name represents the currently displayed data frame name at the time the cache was
        /// created on the ArcGIS Server.</remarks>
        public string ServerMapName
        {
            get
            {
                if (m_nativeHandle == IntPtr.Zero)
                    return "";
                return MobileCoreApi.MobileServiceCache_GetMapName(m_nativeHandle);
            }
        }

        private MobileServiceConnection m_serverConnectionManager;

        /// <summary>
        /// Gets or sets a value indicating how the service cache should be opened.
        /// </summary>
        /// <value>One of the <see cref="CacheOpenMode">CacheOpenMode</see> values indicating how the
        /// <see cref="ServiceConnection"/> and data of this service cache should be opened. The default
        /// value is <see cref="CacheOpenMode.OpenOrCreate">OpenOrCreate</see>.</value>
        /// <remarks>The options are defined by the <see cref="CacheOpenMode">CacheOpenMode</see>
        /// enumeration.</remarks>
        public CacheOpenMode CacheOpenMode
        {
            get { return m_openMode; }
            set { m_openMode = value; }
        }
        /// <summary>
        /// Used by the designer to reset this property. Only values other than OpenOrCreate are
        /// serialized.
        /// </summary>
        private void ResetCacheOpenMode()
        {
            m_openMode = CacheOpenMode.OpenOrCreate;
        }
        private bool ShouldSerializeCacheOpenMode()
        {
            return m_openMode != CacheOpenMode.OpenOrCreate;
        }
        /// <summary>
        /// Gets the checksum value which uniquely identifies each MobileService.
        /// </summary>
        /// <value>A long number representing the checksum value for this MobileService.</value>
        public long Checksum
        {
            get
            {
                // This reads the native handle directly with no open check. On a closed service
                // IntPtr.Zero is passed to native code.
                return MobileCoreApi.MobileServiceCache_GetChecksum(NativeHandle);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the service cache path has been set.
        /// </summary>
        /// <value><c>True</c> if the service is open or the service cache path has been set, otherwise <c>false</c>.</value>
        /// <seealso cref="T:ESRI.ArcGIS.Mobile.MobileServices.MobileService.CacheStoragePath">
        /// MobileService.CacheStoragePath</seealso>
        public bool IsValid
        {
            // IsValid means the service is usable, not that it is open. It is true either when
            // open or when a non-empty storage path is set, and it is always false in the
            // designer.
            get
            {
                if (Site != null && Site.DesignMode)
                    return false;
                if (IsOpen)
                    return true;

                return (!String.IsNullOrEmpty(CacheStoragePath));
            }
        }

        /// <summary>
        /// Gets a value indicating whether service cache exists in the storage path.
        /// </summary>
        /// <returns><c>True</c> is the service cache exists, otherwise <c>false</c>.</returns>
        public bool CacheExists
        {
            get
            {
                try
                {
                    // The cache counts as present only when the directory exists and contains
                    // MapSchema.bin. Path errors, such as invalid characters or an empty path,
                    // give false instead of throwing.
                    return Directory.Exists(CacheStoragePath)
                        && File.Exists(Path.Combine(CacheStoragePath, "MapSchema.bin"));
                }
                catch { return false; }
            }
        }
        /// <summary>
        /// Builds a brand-new cache on disk from one server round trip. The preconditions are a
        /// valid connection, no existing MapSchema.bin, and a non-empty storage path. The temporary
        /// native handle is used only to write the files and is always deleted in finally. The
        /// service is not left open; Open makes its own handle afterwards.
        /// </summary>
        private void CreateCache()
        {
            if (!ServiceConnection.IsValid)
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            
            // CacheExists checks only for MapSchema.bin. A directory holding other .bin files
            // passes this check, and those files are cleared below.
            if (CacheExists)
                throw new IOException(Properties.Resources.InvalidOperationException_MobileServiceAlreadyExists);
            
            if (!IsValid)
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);

            // Don't allow creating a cache in a directory that has a different database file in it 
            if (Directory.Exists(CacheStoragePath))
            {
                // Every leftover .bin file in the directory is removed before the native create.
                // Files that cannot be deleted are skipped on purpose, because the native
                // initialize will not overwrite an existing cache and will report failure through
                // its result instead.
                foreach (string cachePath in Directory.GetFiles(CacheStoragePath))
                {
                    if (Path.GetExtension(cachePath) != ".bin") continue;

                    try
                    {
                        File.Delete(cachePath);
                    }
                    catch (Exception)
                    {
                        //Ignoring deleting the cache in this case. The 
                        //native API will not overwrite existing caches
                    }
                }
            }
            else
                Directory.CreateDirectory(CacheStoragePath);

            // Create the initial cache.
            IntPtr cacheHandle = IntPtr.Zero;
            try
            {
                cacheHandle = MobileCoreApi.MobileServiceCache_Create(
                    m_crypto != null ? m_crypto.CryptoHandle : IntPtr.Zero);

                // The request body is a single zero byte. It is the only payload this method sends
                // to obtain the initial cache data. The Unicode encoding does not affect a raw
                // byte write.
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(memoryStream, System.Text.Encoding.Unicode);
                writer.Write((byte)0);
                writer.Close();
                writer = null;

                RequestResponse response = ServiceConnection.ExecuteRequest(memoryStream.ToArray());

                // A null response body counts as a server failure. Checking it here keeps a null
                // array and a bogus length out of the native initialize call.
                if (response.Data == null)
                {
                    throw new InvalidOperationException(
                        Properties.Resources.InvalidOperationException_InvalidServerResponse);
                }

                bool result = MobileCoreApi.MobileServiceCache_Initialize(cacheHandle, CacheStoragePath,
                                                                     response.Data, response.Data.Length);

                // A false result from the native initialize means the files could not be written.
                // It surfaces as an IOException, and the temporary handle is still released in
                // finally.
                if (!result)
                {
                    throw new IOException(Properties.Resources.InvalidOperationException_CouldNotCreateCache);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (cacheHandle != IntPtr.Zero)
                {
                    MobileCoreApi.MobileServiceCache_Delete(cacheHandle);
                    cacheHandle = IntPtr.Zero;
                }
            }
        }
        /// <summary>
        /// Starts an asynchronous request to open the service.
        /// </summary>
        /// <param name="callback">The async callback that gets called once the asynchronous
        /// request runs.</param>
        /// <param name="userState">The state of the user.</param>
        /// <returns>An IAsyncResult that stores information about the status of the request.</returns>
        public IAsyncResult BeginOpen(AsyncCallback callback, object userState)
        {
            ExceptionAsyncResult request = new ExceptionAsyncResult(userState, callback);
            ThreadPool.QueueUserWorkItem(OpenAsync, request);

            return request;
        }

        void OpenAsync(object state)
        {
            ExceptionAsyncResult request = state as ExceptionAsyncResult;
            try
            {
                Open();
            }
            catch (Exception error)
            {
                request.Result = error;
            }

            request.Complete();
        }

        /// <summary>
        /// Ends an asynchronous operation to open the service.
        /// </summary>
        /// <param name="asyncResult">The async result being run.</param>
        /// <exception cref="T:System.ArgumentNullException"> asyncResult is null.</exception>
        /// <exception cref="System.InvalidOperationException">The asynchronous request isn't valid.</exception>
        /// <exception cref="T:System.ArgumentException"> asyncResult was not returned by
        /// <see cref="BeginOpen"/>.</exception>
        public void EndOpen(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new ArgumentNullException("asyncResult");
            }

            using (ExceptionAsyncResult request = asyncResult as ExceptionAsyncResult)
            {
                if (request == null)
                {
                    throw new ArgumentException();
                }

                request.WaitAndValidateCompletion();
            }
        }

        /// <summary>
        /// Opens the service synchronously.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">The service is already being opened,
        /// or the native ArcGIS Mobile library could not be loaded.
        /// </exception>
        /// <exception cref="T:System.IO.FileNotFoundException">The service's path does not contain
        /// a service cache - only when <see cref="CacheOpenMode">CacheOpenMode</see> is
        /// <see cref="CacheOpenMode">CacheOpenMode.Open</see>.</exception>
        /// <exception cref="T:System.IO.IOException">The cache at the service's path is not
        /// of the right version or is corrupted.</exception>
        /// <exception cref="T:System.Security.SecurityException">You don't have the necessary
        ///  permissions to open the service.</exception>
        public override void Open()
        {
            // When opening within Visual Studio .NET we do nothing
            if (Site != null && Site.DesignMode)
                return;

            Open(null, m_openMode);
        }

        /// <summary>
        /// Opens the service cache synchronously using the passed CacheOpenMode to specify what to do 
        /// should the cache not already exist.
        /// </summary>
        /// <param name="mode">The mode to open the cache.</param>
        /// <exception cref="T:System.InvalidOperationException">The service is already being opened,
        /// or the native ArcGIS Mobile library could not be loaded.
        /// </exception>
        /// <exception cref="T:System.IO.FileNotFoundException">The service's path does not contain
        /// a service cache - only when <see cref="CacheOpenMode">CacheOpenMode</see> is
        /// <see cref="CacheOpenMode">CacheOpenMode.Open</see>.</exception>
        /// <exception cref="T:System.IO.IOException">The cache at the service's path is not
        /// of the right version or is corrupted.</exception>
        /// <exception cref="T:System.Security.SecurityException">You don't have the necessary
        ///  permissions to open the service.</exception>
        /// <remarks>Creation mode is determined by the <see cref="CacheOpenMode">CacheOpenMode</see>
        /// enumeration.</remarks>
        public void Open(CacheOpenMode mode)
        {
            Open(null, mode);
        }

        /// <summary>
        /// Opens the service cache synchronously using the passed Crypto and CacheOpenMode to specify 
        /// what to do should the cache not already exist.
        /// </summary>
        /// <param name="crypto">The crypto.</param>
        /// <param name="mode">The mode to open the cache.</param>
        /// <exception cref="T:System.InvalidOperationException">The service is already being opened,
        /// or the native ArcGIS Mobile library could not be loaded.
        /// </exception>
        /// <exception cref="T:System.IO.FileNotFoundException">The service's path does not contain
        /// a service cache - only when <see cref="CacheOpenMode">CacheOpenMode</see> is
        /// <see cref="CacheOpenMode">CacheOpenMode.Open</see>.</exception>
        /// <exception cref="T:System.IO.IOException">The cache at the service's path is not
        /// of the right version or is corrupted.</exception>
        /// <exception cref="T:System.Security.SecurityException">You don't have the necessary
        ///  permissions to open the service.</exception>
        /// <remarks>Creation mode is determined by the <see cref="CacheOpenMode">CacheOpenMode</see>
        /// enumeration.</remarks>
        public void Open(Crypto crypto, CacheOpenMode mode)
        {
            // Only one Open may run at a time. The compare-exchange flips m_isOpening from 0 to 1
            // atomically, so a second caller sees 1 and throws instead of racing on
            // m_nativeHandle. The finally block below always resets the flag, even when opening
            // fails or returns early.
            if (Interlocked.CompareExchange(ref m_isOpening, 1, 0) == 1)
            {
                throw new InvalidOperationException(Properties.Resources
                    .InvalidOperationException_MobileServiceAlreadyOpening);
            }

            // The crypto is stored before the IsOpen check, so a call on an already open service
            // still replaces m_crypto even though the open handle keeps using the crypto it was
            // created with.
            m_crypto = crypto;

            try
            {
                // Opening an open service is a no-op, and so is opening during Close. In both
                // cases the requested mode is not applied.
                if (IsOpen)
                    return;
                if (m_isClosing)
                    return;

                if (String.IsNullOrEmpty(CacheStoragePath))
                {
                    throw new InvalidOperationException(
                        Properties.Resources.InvalidOperationException_UndefinedCachePath);
                }

                // The mode given here overwrites the CacheOpenMode property, so a later
                // parameterless Open() reuses it. For example, Open(CacheOpenMode.Create) followed
                // by Close() and Open() deletes and recreates the cache again.
                m_openMode = mode;
                switch (m_openMode)
                {
                    // Create wipes any existing cache first. CreateCache itself throws when
                    // MapSchema.bin already exists, so the DeleteCache call must come before it.
                    // A temporary cache (a short-lived service's) is made afresh the same way.
                    case CacheOpenMode.Create:
                    case CacheOpenMode.Temporary:
                        if (CacheExists)
                            DeleteCache();
                        CreateCache();
                        break;
                    case CacheOpenMode.CreateNew:
                        if (CacheExists)
                        {
                            throw new IOException(
                                Properties.Resources.InvalidOperationException_MobileServiceAlreadyExists);
                        }
                        CreateCache();
                        break;
                    // Open never creates anything. A missing cache throws FileNotFoundException
                    // here, before any native handle is allocated.
                    case CacheOpenMode.Open:
                        if (!CacheExists)
                            throw new FileNotFoundException();
                        break;
                    case CacheOpenMode.OpenOrCreate:
                        if (!CacheExists)
                            CreateCache();
                        break;
                }


                try
                {
                    // The handle made here becomes the service's open state, because IsOpen is
                    // just "m_nativeHandle is non-zero". Every failure path below must reset it to
                    // zero, or the service would look open over a cache that never loaded.
                    m_nativeHandle = MobileCoreApi.MobileServiceCache_Create(
                        m_crypto != null ? m_crypto.CryptoHandle : IntPtr.Zero);
                }
                catch (TypeLoadException ex)
                {
                    if (m_nativeHandle != IntPtr.Zero)
                    {
                        MobileCoreApi.MobileServiceCache_Delete(m_nativeHandle);
                        m_nativeHandle = IntPtr.Zero;
                    }
                    throw new InvalidOperationException(
                        String.Format(Properties.Resources.Culture,
                            Properties.Resources.InvalidOperationException_CantLoadNativeDll,
                            "ESRIMobileCore.dll"), ex);
                }
                catch (System.Security.SecurityException)
                {
                    if (m_nativeHandle != IntPtr.Zero)
                    {
                        MobileCoreApi.MobileServiceCache_Delete(m_nativeHandle);
                        m_nativeHandle = IntPtr.Zero;
                    }
                    throw;
                }

                try
                {
                    // Only Success lets the handle survive. Every other result, including values
                    // not listed, throws. The catch below then deletes the handle and zeroes it,
                    // so IsOpen stays false.
                    OpenResult result = MobileCoreApi.MobileServiceCache_Open(
                        m_nativeHandle, CacheStoragePath);

                    switch (result)
                    {
                        case OpenResult.FileNotFound:
                            throw new FileNotFoundException();
                        case OpenResult.InvalidVersion:
                            throw new IOException(
                                Properties.Resources.IOException_InvalidFileVersion);
                        case OpenResult.Failure:
                            throw new IOException(
                                Properties.Resources.IOException_CorruptedFile);
                        // The default case sits before the Success case. Order does not matter in
                        // a C# switch, so Success still falls to break.
                        default:
                            throw new IOException(
                                Properties.Resources.IOException_GeneralFileException);
                        case OpenResult.Success:
                            break;
                    }
                }
                catch (Exception)
                {
                    MobileCoreApi.MobileServiceCache_Delete(m_nativeHandle);
                    m_nativeHandle = IntPtr.Zero;
                    throw;
                }

                // OnOpened is raised only after the native open succeeded. It runs inside the try,
                // so m_isOpening is still 1 while handlers run, and a handler calling Open would
                // throw.
                OnOpened(EventArgs.Empty);
            }
            finally
            {
                // The flag is reset unconditionally, so a failed open can be retried.
                Interlocked.Exchange(ref m_isOpening, 0);
            }
        }

        /// <summary>
        /// Deletes the service cache files from the storage path.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">The service is not in a valid
        /// state, or the service is open.</exception>
        /// <remarks>The storage directory is removed as well when no other files remain in it.</remarks>
        public void DeleteCache()
        {
            // A missing cache is not an error. Only *.bin files are deleted. The directory itself
            // is removed only when nothing else remains in it, so files other than .bin are kept
            // along with their folder.
            if (!CacheExists)
                return;
            if (!IsValid)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            // A cache cannot be deleted while open, because the native handle is holding those
            // files.
            if (IsOpen)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_CannotDeleteMobileService);

            foreach (string cachePath in Directory.GetFiles(CacheStoragePath))
            {
                if (Path.GetExtension(cachePath) != ".bin") continue;

                File.Delete(cachePath);
            }

            if (Directory.GetFiles(CacheStoragePath).Length == 0)
                Directory.Delete(CacheStoragePath);
        }

        /// <summary>
        /// Clears the ArcGIS Mobile data service cache's layer data in the given envelope.
        /// </summary>
        /// <param name="envelope">The envelope from which to remove the data.</param>
        /// <exception cref="T:System.InvalidOperationException">The service is not in a valid
        /// state.</exception>
        /// <remarks><p><strong>Attention:</strong> This method will remove any data in the given
        /// envelope, from ALL the layers in this service cache.</p>
        /// <p>The <paramref name="envelope"></paramref> parameter indicates the area within which
        /// to remove data in the cache.</p>
        /// <p>To remove data from specific layers only, use
        /// <see cref="RemoveData(ESRI.ArcGIS.Mobile.Geometries.Envelope,ESRI.ArcGIS.Mobile.MobileServices.MobileServiceLayer[])">RemoveData(ESRI.ArcGIS.Mobile.Geometries.Envelope,ESRI.ArcGIS.Mobile.MobileServices.MobileServiceLayer[])</see> 
        /// or <see cref="RemoveData(ESRI.ArcGIS.Mobile.Geometries.Envelope,System.Collections.Generic.IList&lt;ESRI.ArcGIS.Mobile.MobileServices.MobileServiceLayer&gt;)">RemoveData(ESRI.ArcGIS.Mobile.Geometries.Envelope,System.Collections.Generic.IList&lt;ESRI.ArcGIS.Mobile.MobileServices.MobileServiceLayer&gt;)</see>.
        /// This API will remove data from all layers, for the given envelope region.</p>
        /// <p>To remove all the data from the service, use
        /// <see cref="DeleteCache">DeleteCache()</see>.</p>
        /// <para>Consider the following ArcGIS Desktop layer keyed to its layer ID:</para> 
        /// <list type="bullet">
        /// <item>
        /// <term>Feature Layer - 1</term>
        /// </item>
        /// </list>
        /// <para>The following layer's data will be removed:</para> 
        /// <list type="bullet">
        /// <item>
        /// <term>Layer 1, intersecting extent defined by <paramref name="envelope"></paramref>
        /// </term>
        /// </item>
        /// </list>
        /// </remarks>
        /// <example>
        /// <code><![CDATA[MobileService mobileService;
        /// Envelope envelope = new Envelope(
        /// new Point(-13137520.074196, 3855009.348151),
        /// new Point(-13122349.143898, 3862485.644884));
        /// mobileService.RemoveData(envelope);
        /// ]]></code>
        /// </example>
        public void RemoveData(Envelope envelope)
        {
            RemoveData(envelope, (MobileServiceLayer[])null);
        }

        /// <summary>
        /// Removes the data from the ArcGIS Mobile data service cache from the given layers in the
        /// given envelope.
        /// </summary>
        /// <param name="envelope">The envelope from which to remove the data.</param>
        /// <param name="mobileServiceLayers">An array of <see cref="MobileServiceLayer"></see>
        /// objects with data that is to be removed.</param>
        /// <exception cref="T:System.InvalidOperationException">The service is not in a valid
        /// state.</exception>
        /// <remarks><p>The <paramref name="envelope"></paramref> indicates the area within which
        /// to remove data in the cache.</p>
        /// <p>The <paramref name="mobileServiceLayers"></paramref> parameter is an array that
        /// defines which layers in the cache will have data removed from within the area
        /// specified by the envelope.</p>
        /// <p>To remove all the data from the service, use
        /// <see cref="DeleteCache">DeleteCache()</see>.</p>
        /// <para>Consider the following ArcGIS Desktop layers keyed to their layer ID:</para> 
        /// <list type="bullet">
        /// <item>
        /// <term>Feature Layer - 1</term>
        /// </item>
        /// <item>
        /// <term>Popup Layer - 2</term>
        /// </item>
        /// <item>
        /// <term>Feature Layer - 3</term>
        /// </item>
        /// <item>
        /// <term>Raster Layer - 4</term>
        /// </item>
        /// </list>
        /// <para>If you create an array of layers with features to remove, like the following:</para>
        /// <c> FeatureLayer[] speififedLayers = { mobileService.Layers[0], mobileService.Layers[2] };
        /// </c> 
        /// <para> When you call this method, it will result in the following layers removing
        /// data:</para> 
        /// <list type="bullet">
        /// <item>
        /// <term>Layer 1, intersecting extent defined by <paramref name="envelope"></paramref>
        /// </term>
        /// </item>
        /// <item>
        /// <term>Layer 3, intersecting extent defined by <paramref name="envelope"></paramref>
        /// </term>
        /// </item>
        /// </list>
        /// </remarks>
        /// <example>
        /// <code><![CDATA[MobileService mobileService;
        /// // Get layers to remove data from
        /// FeatureLayer featureLayerOne
        ///    = mobileService.Layers["FeatureCacheLayer_D_FeatureClass1"] as FeatureLayer;
        /// FeatureLayer featureLayerThree
        ///    = mobileService.Layers["FeatureCacheLayer_D_FeatureClass3"] as FeatureLayer;
        /// RasterLayer rasterLayerFour
        ///    = mobileService.Layers["RasterCacheLayer"] as RasterLayer;
        /// // combine layers into an array
        /// MobileServiceLayer[] layersToRemove
        ///    = { featureLayerOne, featureLayerThree, rasterLayerFour };
        /// // Define extent from which to remove data
        /// Envelope envelope = new Envelope(
        /// new Point(-13138340.448183, 3859074.793086),
        /// new Point(-13130681.398998, 3861663.730847));
        /// // remove data
        /// mobileService.RemoveData(envelope, layersToRemove);
        /// ]]></code>
        /// </example>
        public void RemoveData(Envelope envelope, params MobileServiceLayer[] mobileServiceLayers)
        {
            if (!IsValid)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);

            // A null or empty layer array means all layers. The list built here is handed to the
            // IList overload, which would apply the same default on its own.
            IList<MobileServiceLayer> layers = mobileServiceLayers;
            if (mobileServiceLayers == null || mobileServiceLayers.Length == 0)
            {
                layers = new List<MobileServiceLayer>();
                foreach (Layer layer in Layers)
                {
                    layers.Add(layer as MobileServiceLayer);
                }
            }

            RemoveData(envelope, layers);
        }

        /// <summary>
        /// Removes the data from the ArcGIS Mobile data service cache from the given layers in the
        /// given envelope.
        /// </summary>
        /// <param name="envelope">The envelope from which to remove the data.</param>
        /// <param name="mobileServiceLayers">A list of the layers from which to
        /// remove data in the service cache.</param>
        /// <exception cref="T:System.InvalidOperationException">The service is not in a valid
        /// state.</exception>
        /// <remarks><p><strong>Attention:</strong> This method will remove any data in the given
        /// envelope from the given layers in this service cache.</p>
        /// <p>The <paramref name="envelope"></paramref> parameter indicates the area within which
        /// to remove data in the cache.</p>
        /// <p>The <paramref name="mobileServiceLayers"></paramref> parameter is a list of the
        /// layers that define which layers in this service cache to remove data from,
        /// in the given envelope.</p>
        /// <p>To remove all the data from the service, use
        /// <see cref="DeleteCache">DeleteCache()</see>.</p></remarks>
        public void RemoveData(Envelope envelope, IList<MobileServiceLayer> mobileServiceLayers)
        {
            if (!IsValid)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);

            IList<MobileServiceLayer> layers = mobileServiceLayers;
            if (mobileServiceLayers == null || mobileServiceLayers.Count == 0)
            {
                layers = new List<MobileServiceLayer>();
                foreach (Layer layer in Layers)
                {
                    layers.Add(layer as MobileServiceLayer);
                }
            }

            // A null envelope means the service's full extent. If the service is closed, GetExtent
            // returns null and the transaction receives null.
            if (envelope == null)
                envelope = GetExtent();

            // Each layer gets its own remove transaction, and all of them are started before any
            // is awaited, so removals can overlap. Every transaction is then ended in start order,
            // which waits for all of them.
            List<Transaction> keys = new List<Transaction>();
            foreach (MobileServiceLayer layer in layers)
            {
                // Scales of 0 and 0 are passed for general removal, unlike RemoveRasterData, which
                // passes the caller's scale range.
                RemoveCacheDataTransaction removeTransaction
                    = new RemoveCacheDataTransaction(envelope, 0, 0);

                keys.Add(removeTransaction);

                TransactionManager.BeginExecuteTransaction(layer.RemoveCacheData, removeTransaction);
            }

            foreach (Transaction key in keys)
            {
                TransactionManager.EndExecuteTransaction(key);
            }
        }

        /// <summary>
        /// Removes feature data from the ArcGIS Mobile data service cache using the given envelope
        /// and query expression.
        /// </summary>
        /// <param name="envelope">The envelope from which to remove the data.</param>
        /// <param name="expression">The expression used to filter the data to remove.</param>
        /// <param name="featureLayer">The <see cref="FeatureLayer">FeatureLayer</see> from which 
        /// to remove data.</param>
        /// <remarks>The <paramref name="envelope"></paramref> indicates the area within which
        /// to remove data in the cache.</remarks>
        /// <exception cref="T:System.InvalidOperationException">The service is not in a valid
        /// state.</exception>
        public void RemoveFeatureData(Envelope envelope, string expression, FeatureLayer featureLayer)
        {
            if (!IsValid)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);

            if (featureLayer == null)
                throw new ArgumentNullException("featureLayer");

            if (envelope == null)
                envelope = GetExtent();

            RemoveCacheDataTransaction removeTransaction
                = new RemoveCacheDataTransaction(envelope, expression);

            TransactionManager.ExecuteTransaction(featureLayer.RemoveCacheData, removeTransaction);
        }

        /// <summary>
        /// Removes annotation data from the ArcGIS Mobile data service cache within the 
        /// provided envelope.
        /// </summary>
        /// <param name="envelope">Extent to filter by.</param>
        /// <param name="annotationlayer">The MobileServiceCache AnnotationLayer 
        /// from which you wish to remove data.</param>
        /// <exception cref="T:System.InvalidOperationException">The service is not in a valid
        /// state.</exception>
        /// <remarks>The <paramref name="envelope"></paramref> parameter indicates the area 
        /// within which to remove data in the cache.</remarks>
        public void RemoveAnnotationData(Envelope envelope, AnnotationLayer annotationlayer)
        {
            if (!IsValid)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);

            if (annotationlayer == null)
                throw new ArgumentNullException("annotationlayer");

            if (envelope == null)
                envelope = GetExtent();

            RemoveCacheDataTransaction removeTransaction
                = new RemoveCacheDataTransaction(envelope);

            TransactionManager.ExecuteTransaction(annotationlayer.RemoveCacheData, removeTransaction);
        }

        /// <summary>
        /// Removes raster data from the ArcGIS Mobile data service cache.
        /// </summary>
        /// <param name="envelope">The envelope from which to remove the data.</param>
        /// <param name="minScale">The minimum scale of the tiles to remove.</param>
        /// <param name="maxScale">The maximum scale of the tiles to remove.</param>
        /// <param name="mobileServiceLayers">An array of
        /// <see cref="MobileServiceLayer">MobileServiceLayer</see> objects with data to remove.
        /// </param>
        /// <remarks><p>If a null reference or an empty array is specified, then the scale is matched
        /// against all <see cref="RasterLayer">RasterLayer</see> objects in this service.</p>
        /// <p>The <paramref name="envelope"></paramref> parameter indicates the extent within which
        /// to remove data in the cache.</p>
        /// <p>The <paramref name="minScale"></paramref> and
        /// <paramref name="maxScale"></paramref> parameters indicate the minimum and maximum
        /// scales respectively within which raster data is to be removed
        /// (corresponding to the resolution at which it is displayed).</p>
        /// <p>The <paramref name="mobileServiceLayers"></paramref> parameter is an array that
        /// defines which raster layers in the cache will have data removed from within the area
        /// specified by the <paramref name="envelope"></paramref> and the
        /// <paramref name="minScale"></paramref> and <paramref name="maxScale"></paramref>
        /// constraints.</p>
        /// <para>Consider the following ArcGIS Desktop layers keyed to their layer ID:</para> 
        /// <list type="bullet">
        /// <item>
        /// <term>Feature Layer - 1</term>
        /// </item>
        /// <item>
        /// <term>Popup Layer - 2</term>
        /// </item>
        /// <item>
        /// <term>Feature Layer - 3</term>
        /// </item>
        /// <item>
        /// <term>Raster Layer - 4</term>
        /// </item>
        /// </list>
        /// <para>If you create an array of layers with raster to remove, like the following:</para>
        /// <c> RasterLayer[] specifiedLayers = { mobileService.Layers[3] };
        /// </c> 
        /// <para>When you call this method, it will remove the following:</para> 
        /// <list type="bullet">
        /// <item>
        /// <term>Layer 4, with scale matching <paramref name="minScale"></paramref> and 
        /// <paramref name="maxScale"></paramref>, and geography intersecting extent defined by 
        /// <paramref name="envelope"></paramref></term>
        /// </item>
        /// </list>
        /// <p>To remove all the raster data from the service, use
        /// <see cref="DeleteCache">DeleteCache()</see>.</p>
        /// </remarks>
        /// <exception cref="T:System.InvalidOperationException">
        /// The service is not in a valid state.</exception>
        public void RemoveRasterData(Envelope envelope, double minScale, double maxScale,
            params MobileServiceLayer[] mobileServiceLayers)
        {
            if (!IsValid)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);

            IList<MobileServiceLayer> layers = mobileServiceLayers;
            // With no layers given, all raster layers are used. Layers that are not rasters are
            // skipped in the loop, so passing only feature layers removes nothing.
            if (mobileServiceLayers == null || mobileServiceLayers.Length == 0)
                layers = GetRasterLayers();

            if (envelope == null)
                envelope = GetExtent();

            List<Transaction> removeTransactions = new List<Transaction>();
            foreach (MobileServiceLayer layer in layers)
            {
                RasterLayer rasterLayer = layer as RasterLayer;
                if (rasterLayer == null)
                    continue;

                RemoveCacheDataTransaction removeTransaction
                    = new RemoveCacheDataTransaction(envelope, minScale, maxScale);

                removeTransactions.Add(removeTransaction);

                TransactionManager.BeginExecuteTransaction(layer.RemoveCacheData, removeTransaction);
            }

            foreach (Transaction key in removeTransactions)
            {
                TransactionManager.EndExecuteTransaction(key);
            }
        }

        /// <summary>
        /// Closes the service.
        /// </summary>
        public override void Close()
        {
            // Close is a no-op when the service is not open or a Close is already running. The
            // m_isClosing flag also makes a concurrent Open return early during teardown.
            if (!IsOpen || m_isClosing)
                return;

            m_isClosing = true;

            // Pending requests are cancelled and the Closing event is raised while the native
            // handle is still valid. Handlers and cancellation code can therefore still read
            // layers and the cache.
            CancelAsyncRequests();

            OnClosing(EventArgs.Empty);

            if (m_requestManager != null)
                m_requestManager.Close();
            m_requestManager = null;

            if (m_transactionManager != null)
                m_transactionManager.Close();
            m_transactionManager = null;

            // The handle is copied and the field zeroed before the layers are closed. From here on
            // IsOpen reports false, and lazy getters such as Layers and GetExtent return null
            // instead of touching a handle that is about to be freed. The native delete comes only
            // after every layer has closed.
            IntPtr nativeHandle = m_nativeHandle;
            m_nativeHandle = IntPtr.Zero;

            m_precisionSystem = null;

            // Every layer wrapper is closed and the list cleared, and each cached view is set to
            // null. A later Open then rebuilds all of them from the new handle instead of keeping
            // wrappers bound to the freed one.
            foreach (MobileServiceLayer layer in m_layers)
                layer.Close();
            m_layers.Clear();
            m_outsideLayers = null;
            m_annotationLayers = null;
            m_featureLayers = null;
            m_rasterLayers = null;

            m_spatialReference = null;
            m_fullExtent = null;
            m_workspaces = null;
            // The native cache is deleted last, after all managed wrappers that hold native layer
            // handles have been released.
            MobileCoreApi.MobileServiceCache_Delete(nativeHandle);
            m_crypto = null;
            // The closing flag is cleared before Closed is raised, so a handler may call Open
            // again.
            m_isClosing = false;

            OnClosed(EventArgs.Empty);
        }

        /// <summary>
        /// Gets the <see cref="SpatialReference"/> of the service.
        /// </summary>
        /// <value>A <see cref="SpatialReference">SpatialReference</see> object that describes the
        /// coordinate system of the mobile service's spatial data.</value>
        public override SpatialReference SpatialReference
        {
            get
            {
                if (!IsOpen)
                    return null;
 
                // The spatial reference is cached per open, and Close clears it.
                if (m_spatialReference != null) return m_spatialReference;

                m_spatialReference = SpatialReference.Create(this);
                return m_spatialReference;
            }
        }

        internal IntPtr NativeHandle
        {
            get
            {
                return m_nativeHandle;
            }
        }

        internal List<Workspace> Workspaces
        {
            get
            {
                if (!IsOpen)
                    return null;
                // Workspaces are created once per open, one for each native index from 0 to count
                // - 1. Close clears this list, so the next open reads it again.
                if (m_workspaces == null)
                {
                    int count = MobileCoreApi.MobileServiceCache_GetWorkspaceCount(NativeHandle);
                    m_workspaces = new List<Workspace>(count);
                    for (int index = 0; index < count; index++)
                    {
                        m_workspaces.Add(new Workspace(this, index));
                    }
                }
                return m_workspaces;
            }
        }

        /// <summary>
        /// Gets a collection of <see cref="Layer">Layer</see> objects from the service.
        /// </summary>
        /// <returns>A 
        /// <see cref="T:ESRI.ArcGIS.Mobile.MobileServices.ReadOnlyLayerCollection">ReadOnlyLayerCollection</see>
        /// class that represents all the cached layers in the service.</returns>
        public override ReadOnlyLayerCollection Layers
        {
            // While closed this returns the last published collection. After Close that is null,
            // and before the first open it is also null.
            get
            {
                if (!IsOpen)
                    return m_outsideLayers;
                if (m_outsideLayers == null)
                {
                    // Layer wrappers are built only once per open, in native index order. Native
                    // layers whose type is not Feature, Raster or Annotation are skipped, so
                    // Layers.Count can be smaller than the native layer count.
                    if (m_layers.Count == 0)
                    {
                        int count = MobileCoreApi.MobileServiceCache_GetLayerCount(m_nativeHandle);
                        for (int index = 0; index < count; index++)
                        {
                            IntPtr nativeHandle = MobileCoreApi.MobileServiceCache_GetLayer(m_nativeHandle, index);
                            switch (MobileCoreApi.Layer_GetLayerType(nativeHandle))
                            {
                                case LayerType.Feature:
                                    m_layers.Add(new FeatureLayer(this, nativeHandle));
                                    continue;
                                case LayerType.Raster:
                                    m_layers.Add(new RasterLayer(this, nativeHandle));
                                    continue;
                                case LayerType.Annotation:
                                    m_layers.Add(new AnnotationLayer(this, nativeHandle));
                                    continue;
                            }
                        }
                    }
                    // The read-only collection wraps m_layers itself. Close clears that list and
                    // sets this collection to null, so callers should not keep the collection
                    // across a close.
                    m_outsideLayers = new ReadOnlyLayerCollection(m_layers);
                }
                return m_outsideLayers;
            }
        }

        /// <summary>
        /// The raster list is cached on first use and cleared only by Close. Calling it before Open
        /// throws, because Layers is null then, and nothing is cached.
        /// </summary>
        internal List<MobileServiceLayer> GetRasterLayers()
        {
            if (m_rasterLayers == null)
            {
                List<MobileServiceLayer> rasterLayers = new List<MobileServiceLayer>();
                foreach (MobileServiceLayer layer in Layers)
                {
                    RasterLayer rasterLayer = layer as RasterLayer;
                    if (rasterLayer != null)
                        rasterLayers.Add(rasterLayer);
                }
                m_rasterLayers = rasterLayers;
            }
            return m_rasterLayers;
        }

        internal List<MobileServiceLayer> GetFeatureLayers()
        {
            if (m_featureLayers == null)
            {
                m_featureLayers = new List<MobileServiceLayer>();
                foreach (MobileServiceLayer layer in Layers)
                {
                    FeatureLayer featureLayer = layer as FeatureLayer;
                    if (featureLayer != null)
                        m_featureLayers.Add(featureLayer);
                }
            }
            return m_featureLayers;
        }

        internal List<MobileServiceLayer> GetAnnotationLayers()
        {
            if (m_annotationLayers == null)
            {
                m_annotationLayers = new List<MobileServiceLayer>();
                foreach (MobileServiceLayer layer in Layers)
                {
                    AnnotationLayer annotationLayer = layer as AnnotationLayer;
                    if (annotationLayer != null)
                        m_annotationLayers.Add(annotationLayer);
                }
            }
            return m_annotationLayers;
        }
        
        /// <summary>
        /// Returns the service's current extent, based on the layers' extents known at design-time.
        /// </summary>
        /// <returns>The <see cref="T:ESRI.ArcGIS.Mobile.Geometries.Envelope"></see> 
        /// that corresponds to the current extent.</returns>
        public override Envelope GetExtent()
        {
            if (!IsOpen)
                return null;
            // The full extent is queried from native code once and cached until Close. Callers
            // share one Envelope instance, so changing it changes what later calls return.
            if (m_fullExtent == null)
            {
                m_fullExtent = new Envelope();
                MobileCoreApi.MobileServiceCache_QueryFullExtent(m_nativeHandle, m_fullExtent);
            }
            return m_fullExtent;
        }

        /// <summary>
        /// Returns an <see cref="T:ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> that 
        /// represents the initial extent of the service.
        /// </summary>
        /// <returns>An <see cref="T:ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> object
        /// with the initial extent, or null if the service hasn't been opened yet.</returns>
        public override Envelope GetInitialExtent()
        {
            // Unlike GetExtent, this makes a new Envelope on each call, so the caller can change
            // the result freely.
            if (!IsOpen)
                return null;
            Envelope extent = new Envelope();
            MobileCoreApi.MobileServiceCache_QueryInitialExtent(m_nativeHandle, extent);

            return extent;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="MobileService">MobileService</see>.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; False to 
        /// release only unmanaged resources. (For example, when the garbage collector calls the 
        /// Finalize method.)</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose runs at most once, guarded by m_disposed. With disposing true it closes the
            // service and disposes the connection. It also resets m_isOpening so a disposed
            // instance is not stuck in the opening state.
            try
            {
                if (!m_disposed)
                {
                    m_disposed = true;
                    if (disposing)
                    {
                        Close();
                        
                        if (m_serverConnectionManager != null)
                            m_serverConnectionManager.Dispose();
                        m_serverConnectionManager = null;

                        Interlocked.Exchange(ref m_isOpening, 0);
                    }
                    // This covers the finalizer path, where Close is not called. The native handle
                    // is still freed so the unmanaged cache object is not leaked. After Close on
                    // the disposing path, the handle is already zero and this is skipped.
                    if (m_nativeHandle != IntPtr.Zero)
                    {
                        MobileCoreApi.MobileServiceCache_Delete(m_nativeHandle);
                        m_nativeHandle = IntPtr.Zero;
                    }
                }
            }
            finally
            {
                // base.Dispose always runs, even if Close or the connection disposal throws.
                base.Dispose(disposing);
            }
        }

        private string m_storagePath = "";

        /// <summary>
        /// Gets or sets a value indicating the local path for this service cache. 
        /// </summary>
        /// <value>The local storage path and directory to the service cache. The default value
        /// is <see cref="F:System.String.Empty">System.String.Empty</see>.</value>
        /// <exception cref="T:System.InvalidOperationException">
        /// The service is open. Setting this property while the service is open is not valid.</exception>
        /// <remarks>You must set the storage path before attempting to open the service. A good place to 
        /// store the service cache locally is in one of the 
        /// <see cref="Environment.SpecialFolder">Special Folders</see> folders.
        /// For example, <see cref="Environment.SpecialFolder.MyDocuments">MyDocuments</see> or 
        /// <see cref="Environment.SpecialFolder.ApplicationData">ApplicationData</see> folders. 
        /// To get folder paths for special folders, call the 
        /// <see cref="Environment.GetFolderPath">Environment.GetFolderPath</see> static method and 
        /// specify a <see cref="Environment.SpecialFolder">special folder</see>.</remarks>
        [DefaultValue("")]
        public string CacheStoragePath
        {
            get
            {
                return m_storagePath;
            }
            set
            {
                // The path cannot change while open, because the native handle is bound to the
                // directory it was opened from.
                if (IsOpen)
                    throw new InvalidOperationException(
                        Properties.Resources.InvalidOperationException_CantChangePropertiesWhenOpened);
                m_storagePath = value;
            }
        }
        /// <summary>
        /// The IsOpen status of service.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                // Open state is nothing more than a non-zero native handle. Open, Close and
                // Dispose keep this true only between a successful native open and the handle's
                // release.
                return m_nativeHandle != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Gets or sets the desired quality of the rasters returned by this service.
        /// </summary>
        /// <value>A value between 1 and 100. 1 being the lowest quality, 100 being the highest.
        /// The default value is 75.</value>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The quality value is not between
        /// 1 and 100.</exception>
        public int RasterQuality
        {
            // Going through RequestManager creates it on demand, so these settings may be set
            // before Open. Close discards the manager, though, so values set earlier are lost
            // after closing.
            get { return RequestManager.RasterQuality; }
            set { RequestManager.RasterQuality = value; }
        }
        /// <summary>
        /// Gets or sets the number of simultaneous request; Dafault is 5.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The number of simultaneous
        /// requests is not greater than 0.</exception>
        public int NumberOfSimultaneousRequest
        {
            get { return RequestManager.NumberOfSimultaneousRequest; }
            set { RequestManager.NumberOfSimultaneousRequest = value; }
        }
        /// <summary>
        /// Gets or sets the URL string that specifies the location of the
        /// Web server running the XML Mobile Data Service.
        /// </summary>
        /// <value>The URL string of the Web server running the 
        /// <see cref="ServiceConnection">XML Mobile Data Service object</see>.</value>
        /// <exception cref="T:System.ArgumentNullException">The 
        /// <see cref="MobileServiceConnection.ServiceUri">service Uri</see> is null.</exception>
        /// <exception cref="T:System.ArgumentException">The protocol is unrecognized.</exception>
        /// <exception cref="T:System.UriFormatException">There is a problem with the connection's
        /// Uri format.</exception>
        public string Url
        {
            get { return ServiceConnection.Url; }
            set { ServiceConnection.Url = value; }
        }
        /// <summary>
        /// The web client protocol type that this MobileService will use to communicate with its
        /// associated web service.
        /// </summary>
        public WebClientProtocolType ConnectionType
        {
            get { return ServiceConnection.WebClientProtocolType;   }
            set { ServiceConnection.WebClientProtocolType = value;  }
        }
        private void ResetConnectionType()
        {
            ConnectionType = WebClientProtocolType.SoapWebService;
        }
        private bool ShouldSerializeConnectionType()
        {
            return ConnectionType != WebClientProtocolType.SoapWebService;
        }
        /// <summary>
        /// Gets the ArcGIS service web client.
        /// </summary>
        public MobileServiceConnection ServiceConnection
        {
            get
            {
                if (m_serverConnectionManager == null)
                    m_serverConnectionManager = new MobileServiceConnection();
                return m_serverConnectionManager;
            }
        }

        /// <summary>
        /// Gets an IList object that represents the requests in the RequestManager queue or in an asynchronous 
        /// operation.</summary>
        /// <returns>An IList object that contains Requests objects.</returns>
        public IList<Request> GetPendingRequests()
        {
            return RequestManager.GetPendingRequests();
        }

        /// <summary>
        /// Starts an asynchronous request to download the data that represents the specified <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see>.
        /// </summary>
        /// <param name="map">The <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see> to retrieve data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public IList<Request> GetDataAsync(Map map, bool refreshData, object userState)
        {
            // When there is no live connection these methods return null instead of an empty list,
            // so callers must test for null. Only after that are the connection and service states
            // checked, and those checks throw.
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (!map.IsValid)
                return null;

            double currentScale = map.Scale;

            List<MobileServiceLayer> mapMobileServiceLayers = new List<MobileServiceLayer>(map.MapLayers.Count);
            foreach (MapLayer mapLayer in map.MapLayers)
            {
                if (mapLayer.Visible && mapLayer.InScaleRange(currentScale))
                {
                    MobileServiceMapLayer mobileServiceMapLayer = mapLayer as MobileServiceMapLayer;
                    if (mobileServiceMapLayer == null || mobileServiceMapLayer.Layer.MobileService != this)
                        continue;

                    MobileServiceLayer mobileServiceLayer = mobileServiceMapLayer.Layer;
                    if (mobileServiceLayer != null)
                    {
                        mapMobileServiceLayers.Add(mobileServiceLayer);
                    }
                }
            }
            // Layers are collected in map drawing order and then reversed. Requests for the top
            // layer in the map therefore come first.
            mapMobileServiceLayers.Reverse();

            // The map's rotated extent is used, so a rotated view downloads its whole bounding
            // box.
            return GetDataAsync(map.GetRotatedExtent(), map.Scale, refreshData, userState, mapMobileServiceLayers.ToArray());
        }

        /// <summary>
        /// Starts an asynchronous request to download all data within the specified envelope.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> to download all data for.</param>
        /// <param name="scale">The scale to download data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        /// <remarks><p>This method downloads all data for the envelope within the cache at the
        /// specified scale, for all layers.</p></remarks>
        public IList<Request> GetDataAsync(Envelope envelope, double scale, bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            // Requests are queued per type in raster, annotation, then feature order. Each call
            // enqueues its own batch with the RequestManager; the list here only gathers the
            // results. A null from any of them would make AddRange throw.
            List<Request> requests = new List<Request>(Layers.Count);
            requests.AddRange(GetRasterDataAsync(envelope, scale, refreshData, userState));
            requests.AddRange(GetAnnotationDataAsync(envelope, scale, refreshData, userState));
            requests.AddRange(GetFeatureDataAsync(envelope, scale, refreshData, userState));

            return requests;
        }

        /// <summary>
        /// Starts an asynchronous request to download all the data within the specified 
        /// <see cref="Envelope">envelope</see> for the specified layers.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> to download all data for.</param>
        /// <param name="scale">The scale to download data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <param name="mobileServiceLayers">An array of <see cref="ESRI.ArcGIS.Mobile.MobileService.MobileServiceLayer"></see> objects to download data for.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public IList<Request> GetDataAsync(Envelope envelope, double scale, bool refreshData, object userState,
            params MobileServiceLayer[] mobileServiceLayers)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            IList<Layer> layers = mobileServiceLayers;
            if (mobileServiceLayers == null || mobileServiceLayers.Length == 0)
                layers = Layers;

            List<MobileServiceLayer> featureLayers = new List<MobileServiceLayer>(10);
            List<MobileServiceLayer> annotationLayers = new List<MobileServiceLayer>(10);
            List<MobileServiceLayer> rasterLayers = new List<MobileServiceLayer>(10);
            foreach (MobileServiceLayer mobileServiceLayer in layers)
            {
                // Layers from another service and layers out of scale for this scale are dropped.
                // One layer can land in more than one list only if it matches more than one type
                // check.
                if (mobileServiceLayer.MobileService != this || !mobileServiceLayer.InScaleRange(scale))
                    continue;

                if (mobileServiceLayer is FeatureLayer)
                    featureLayers.Add(mobileServiceLayer);
                if (mobileServiceLayer is AnnotationLayer)
                    annotationLayers.Add(mobileServiceLayer);
                if (mobileServiceLayer is RasterLayer)
                    rasterLayers.Add(mobileServiceLayer);
            }

            List<Request> requests = new List<Request>(layers.Count);
            requests.AddRange(CreateFeatureRequests(featureLayers,          envelope, refreshData, userState));
            requests.AddRange(CreateAnnotationRequests(annotationLayers,    envelope, refreshData, userState));
            // The single scale is passed as both min and max, so only tiles at that scale are
            // requested.
            requests.AddRange(CreateRasterRequests(rasterLayers,            envelope, scale, scale, refreshData,
                userState));

            return RequestManager.AddRequests(requests);
        }

        /// <summary>
        /// Starts an asynchronous request to download the annotation that represents the specified <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see>.
        /// </summary>
        /// <param name="map">The <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see> to retrieve annotation for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public IList<Request> GetAnnotationDataAsync(Map map, bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (!map.IsValid)
                return null;

            double currentScale = map.Scale;

            List<MobileServiceLayer> mapMobileServiceLayers = new List<MobileServiceLayer>(map.MapLayers.Count);
            foreach (MapLayer mapLayer in map.MapLayers)
            {
                if (mapLayer.Visible && mapLayer.InScaleRange(currentScale))
                {
                    MobileServiceMapLayer mobileServiceMapLayer = mapLayer as MobileServiceMapLayer;
                    if (mobileServiceMapLayer == null || mobileServiceMapLayer.Layer.MobileService != this)
                        continue;

                    MobileServiceLayer mobileServiceLayer = mobileServiceMapLayer.Layer;
                    if (mobileServiceLayer != null)
                    {
                        AnnotationLayer annotationLayer = mobileServiceMapLayer.Layer as AnnotationLayer;
                        if (annotationLayer != null)
                            mapMobileServiceLayers.Add(mobileServiceLayer);
                    }
                }
            }
            mapMobileServiceLayers.Reverse();

            return GetAnnotationDataAsync(map.GetRotatedExtent(), refreshData, userState,
                mapMobileServiceLayers.ToArray());
        }

        /// <summary>
        /// Starts an asynchronous request to download all annotation within the
        /// specified envelope.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> to download all annotation for.</param>
        /// <param name="scale">The scale to download data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        /// <remarks><p>This method downloads all annotation for the envelope within the cache at
        /// the specified scale, for all layers.</p></remarks>
        public IList<Request> GetAnnotationDataAsync(Envelope envelope, double scale,
            bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            List<MobileServiceLayer> annotationLayers = new List<MobileServiceLayer>(Layers.Count);
            foreach (MobileServiceLayer layer in Layers)
            {
                AnnotationLayer annotationLayer = layer as AnnotationLayer;
                if (annotationLayer != null)
                {
                    // A scale of 0 turns off scale filtering and includes every annotation layer.
                    // The same rule applies for feature layers below.
                    if (scale == 0 || annotationLayer.InScaleRange(scale))
                    {
                        annotationLayers.Add(annotationLayer);
                    }
                }
            }

            return GetAnnotationDataAsync(envelope, refreshData, userState, annotationLayers.ToArray());
        }

        /// <summary>
        /// Starts an asynchronous request to download all the annotation in the specified field
        /// for the specified layers.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> to download all annotation for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <param name="mobileServiceLayers">An array of <see cref="ESRI.ArcGIS.Mobile.MobileService.MobileServiceLayer"></see>
        ///  objects to download annotation for.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        public IList<Request> GetAnnotationDataAsync(Envelope envelope, bool refreshData, object userState,
            params MobileServiceLayer[] mobileServiceLayers)
        {
            if (!ServiceConnection.IsConnected)
                return null;

            IList<MobileServiceLayer> layers = mobileServiceLayers;
            if (mobileServiceLayers == null || mobileServiceLayers.Length == 0)
                layers = GetAnnotationLayers();

            List<Request> requests = CreateAnnotationRequests(layers, envelope, refreshData, userState);

            return RequestManager.AddRequests(requests);
        }
        private List<Request> CreateAnnotationRequests(IList<MobileServiceLayer> mobileServiceLayers,
            Envelope envelope, bool refreshData, object userState)
        {
            List<Request> requests = new List<Request>(mobileServiceLayers.Count);
            if (mobileServiceLayers.Count == 0)
                return requests;

            // A null or empty envelope yields no annotation requests. Unlike the feature and
            // raster paths, a null envelope is not replaced by the full extent here.
            if (envelope == null || envelope.IsEmpty)
                return requests;

            foreach (MobileServiceLayer mobileServiceLayer in mobileServiceLayers)
            {
                if (mobileServiceLayer.MobileService != this)
                    continue;

                AnnotationLayer annotationLayer = mobileServiceLayer as AnnotationLayer;
                if (annotationLayer != null)
                {
                    // Areas that are already cached are skipped unless a refresh is asked for.
                    // With refreshData false, a fully cached envelope produces no request.
                    if (refreshData || !annotationLayer.IsDataCached(envelope))
                    {
                        requests.Add(new GetFeaturesRequest(annotationLayer, envelope,
                                                        null, null, refreshData, userState));
                    }
                }
            }

            return requests;
        }
        /// <summary>
        /// Starts an asynchronous request to download the feature data that represents the specified <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see>.
        /// </summary>
        /// <param name="map">The <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see> to retrieve feature data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public IList<Request> GetFeatureDataAsync(Map map, bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (!map.IsValid)
                return null;

            double currentScale = map.Scale;

            List<MobileServiceLayer> mapMobileServiceLayers = new List<MobileServiceLayer>(map.MapLayers.Count);
            foreach (MapLayer mapLayer in map.MapLayers)
            {
                if (mapLayer.Visible && mapLayer.InScaleRange(currentScale))
                {
                    MobileServiceMapLayer mobileServiceMapLayer = mapLayer as MobileServiceMapLayer;
                    if (mobileServiceMapLayer == null || mobileServiceMapLayer.Layer.MobileService != this)
                        continue;

                    MobileServiceLayer mobileServiceLayer = mobileServiceMapLayer.Layer;
                    if (mobileServiceLayer != null)
                    {
                        FeatureLayer featureLayer = mobileServiceMapLayer.Layer as FeatureLayer;
                        if (featureLayer != null)
                            mapMobileServiceLayers.Add(mobileServiceLayer);
                    }
                }
            }
            mapMobileServiceLayers.Reverse();

            return GetFeatureDataAsync(map.GetRotatedExtent(), refreshData, userState,
                mapMobileServiceLayers.ToArray());
        }

        /// <summary>
        /// Starts an asynchronous request to download all feature data within the
        /// specified envelope.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> to download all feature data for.</param>
        /// <param name="scale">The scale to download data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        /// <remarks><p>This method downloads all feature data for the envelope within the cache
        /// at the specified scale, for all layers.</p></remarks>
        public IList<Request> GetFeatureDataAsync(Envelope envelope, double scale,
            bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            List<MobileServiceLayer> featureLayers = new List<MobileServiceLayer>(Layers.Count);
            foreach (MobileServiceLayer layer in Layers)
            {
                FeatureLayer featureLayer = layer as FeatureLayer;
                if (featureLayer != null)
                {
                    if (scale == 0 || featureLayer.InScaleRange(scale))
                    {
                        featureLayers.Add(featureLayer);
                    }
                }
            }

            return GetFeatureDataAsync(envelope, refreshData, userState, featureLayers.ToArray());
        }

        /// <summary>
        /// Starts an asynchronous request to download all feature data in the
        /// specified field for the specified layers.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope">Envelope</see> to download all feature data for.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <param name="mobileServiceLayers">An array of <see cref="ESRI.ArcGIS.Mobile.MobileService.MobileServiceLayer"></see> objects to download feature data for.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        public IList<Request> GetFeatureDataAsync(Envelope envelope, bool refreshData, object userState,
            params MobileServiceLayer[] mobileServiceLayers)
        {
            if (!ServiceConnection.IsConnected)
                return null;

            IList<MobileServiceLayer> layers = mobileServiceLayers;
            if (mobileServiceLayers == null || mobileServiceLayers.Length == 0)
                layers = GetFeatureLayers();

            List<Request> requests = CreateFeatureRequests(layers, envelope, refreshData, userState);

            return RequestManager.AddRequests(requests);
        }
        private List<Request> CreateFeatureRequests(IList<MobileServiceLayer> mobileServiceLayers,
            Envelope envelope, bool refreshData, object userState)
        {
            List<Request> requests = new List<Request>(mobileServiceLayers.Count);
            if (mobileServiceLayers.Count == 0)
                return requests;

            // A null envelope falls back to the full extent. On a closed service that is null too,
            // and the IsEmpty check would then throw.
            if (envelope == null)
                envelope = GetExtent();
            if (envelope.IsEmpty)
                return requests;

            foreach (MobileServiceLayer mobileServiceLayer in mobileServiceLayers)
            {
                if(mobileServiceLayer.MobileService != this)
                    continue;

                FeatureLayer featureLayer = mobileServiceLayer as FeatureLayer;
                if (featureLayer != null)
                {
                    if (refreshData || !featureLayer.IsDataCached(envelope))
                    {
                        requests.Add(new GetFeaturesRequest(featureLayer, envelope,
                                                        null, null, refreshData, userState));
                    }
                }
            }

            return requests;
        }

        /// <summary>
        /// Starts an asynchronous request to get feature data for the specified <see cref="ESRI.ArcGIS.Mobile.MobileService.FeatureLayer"></see>
        /// in the specified <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope"></see> and specified user state.
        /// </summary>
        /// <param name="featureLayer">The <see cref="ESRI.ArcGIS.Mobile.MobileService.FeatureLayer"></see> to get feature data for.</param>
        /// <param name="extent">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope"></see> to get feature data for.</param>
        /// <param name="whereClause">The filter clause over the feature class to get.</param>
        /// <param name="fidList">The feature ids to restrict the output to.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="GetFeaturesRequest"></see> object representing the asynchronous request.</returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="featureLayer"/> is null.</exception>
        /// <exception cref="T:System.ArgumentException">The <see cref="MobileServiceLayer.MobileService"/>
        /// property of the <paramref name="featureLayer"/> doesn't match this MobileService.</exception>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        /// <remarks><p>If the given user state is not null, it will be carried throuh the
        /// corresponding <see cref="GetFeaturesRequest"/> and will be returned in the
        /// <see cref="E:ESRI.ArcGIS.Mobile.MobileServices.Request.RequestCompleted"/> event.</p>
        /// <p>The <paramref name="extent"/> parameter is used to restrict the search for features.
        /// If a null reference, the entire layer's extent is used.</p>
        /// <p>The <paramref name="whereClause"/> parameter is an expression used to restrict
        /// the search for features to only those that satisfy the condition. Pass the string
        /// in without the "where" keyword. Pass in a null reference or an empty string to
        /// indicate that you don't want to use this filtering.</p>
        /// <p>The <paramref name="fidList"/> parameter is an additional constraint used to restrict
        /// the search for features to only those in the specified list. It is different from the
        /// <paramref name="whereClause"/> parameter in that it is possible that a passed in
        /// FID to this parameter would be restricted by the <paramref name="whereClause"/>.
        /// In addition to just restricting the search, the result will also contain the number of
        /// features that were actually returned out of the passed in value. Pass a null reference or
        /// an empty list to indicate that you don't want to use this filtering.</p></remarks>
        public GetFeaturesRequest GetFeatureDataAsync(FeatureLayer featureLayer, Envelope extent,
            string whereClause, ICollection<int> fidList, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (featureLayer == null)
                throw new ArgumentNullException("featureLayer");
            if (featureLayer.MobileService != this)
            {
                throw new ArgumentException(
                    Properties.Resources.InvalidOperationException_LayerMismatch, "featureLayer");
            }
            // A null extent means this layer's own extent, not the service's full extent. The
            // request is always sent with refreshData false.
            if (extent == null)
                extent = featureLayer.GetExtent();

            return RequestManager.AddRequest(new GetFeaturesRequest(featureLayer, extent,
                whereClause, fidList, false, userState)) as GetFeaturesRequest;
        }
        /// <summary>
        /// Starts an asynchronous request to get the feature count for the specified
        /// <see cref="ESRI.ArcGIS.Mobile.MobileService.FeatureLayer"></see> using the
        /// specified filter and user state.
        /// </summary>
        /// <param name="featureLayer">The <see cref="ESRI.ArcGIS.Mobile.MobileService.FeatureLayer"></see> to get the feature count from.</param>
        /// <param name="filter">The <see cref="ESRI.ArcGIS.Mobile.Query.QueryFilter"></see> to be used to constrain the request.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="GetFeatureCountRequest"></see> object representing the asynchronous request.</returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="featureLayer"/> is null.</exception>
        /// <exception cref="T:System.ArgumentException">The <see cref="MobileServiceLayer.MobileService"/>
        /// property of the <paramref name="featureLayer"/> doesn't match this MobileService.</exception>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public GetFeatureCountRequest GetFeatureCountAsync(FeatureLayer featureLayer, QueryFilter filter,
            object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (featureLayer == null)
                throw new ArgumentNullException("featureLayer");
            if (featureLayer.MobileService != this)
            {
                throw new ArgumentException(
                    Properties.Resources.InvalidOperationException_LayerMismatch, "featureLayer");
            }

            GetFeatureCountRequest request = new GetFeatureCountRequest(featureLayer, filter, userState);

            return RequestManager.AddRequest(request) as GetFeatureCountRequest;
        }

        /// <summary>
        /// Starts an asynchronous request to get data for the specified <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see>
        /// within the geographic extent of the passed-in <see cref="Map"/> and user state.
        /// </summary>
        /// <param name="map">The <see cref="ESRI.ArcGIS.Mobile.MapServices.Map"></see>  to get the raster data from.</param>
        /// <param name="refreshData">Indicates if the request should refresh data.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of <see cref="Request"></see> objects.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public IList<Request> GetRasterDataAsync(Map map, bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (!map.IsValid)
                return null;

            double currentScale = map.Scale;

            List<MobileServiceLayer> mapMobileServiceLayers = new List<MobileServiceLayer>(map.MapLayers.Count);
            foreach (MapLayer mapLayer in map.MapLayers)
            {
                if (mapLayer.Visible && mapLayer.InScaleRange(currentScale))
                {
                    MobileServiceMapLayer mobileServiceMapLayer = mapLayer as MobileServiceMapLayer;
                    if (mobileServiceMapLayer == null || mobileServiceMapLayer.Layer.MobileService != this)
                        continue;

                    MobileServiceLayer mobileServiceLayer = mobileServiceMapLayer.Layer;
                    if (mobileServiceLayer != null)
                    {
                        RasterLayer rasterLayer = mobileServiceMapLayer.Layer as RasterLayer;
                        if (rasterLayer != null)
                            mapMobileServiceLayers.Add(mobileServiceLayer);
                    }
                }
            }
            mapMobileServiceLayers.Reverse();

            return GetRasterDataAsync(map.GetRotatedExtent(), currentScale, currentScale, refreshData, userState,
                mapMobileServiceLayers.ToArray());
        }

        private IList<Request> GetRasterDataAsync(Envelope envelope, double scale,
            bool refreshData, object userState)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            return GetRasterDataAsync(envelope, scale, scale, refreshData, userState, GetRasterLayers().ToArray());
        }

        /// <summary>
        /// Starts an asynchronous request to get rasters for the specified envelope, scale, and
        /// specific user state.
        /// </summary>
        /// <param name="envelope">The <see cref="ESRI.ArcGIS.Mobile.Geometries.Envelope"></see> 
        /// to get raster for.</param>
        /// <param name="minScale">The minimum scale boundary for the rasters.</param>
        /// <param name="maxScale">The maximum scale boundary for the rasters.</param>
        /// <param name="refreshData">Whether to refresh the data when retrieving from the ArcGIS Server.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <param name="mobileServiceLayers">An array of <see cref="RasterLayer"></see>
        /// objects to get raster for.</param>
        /// <returns>An <see cref="IList&lt;Requests&gt;"></see> that carries a collection of
        /// <see cref="Request"></see> objects. When successful, the RequestCompleted event returns
        ///  a <see cref="GetRasterTilesRequest"></see> object.</returns>
        /// <remarks><p>This method gets rasters for the envelope within the cache at the specified scale, 
        /// for specified layers indicated by <paramref name="mobileServiceLayers"/>.</p></remarks>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/> is in an invalid state;
        /// or if the <paramref name="minScale"/> is not 0 and the <paramref name="maxScale"/> is greater than it;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        public IList<Request> GetRasterDataAsync(Envelope envelope, double minScale, double maxScale,
            bool refreshData, object userState, params MobileServiceLayer[] mobileServiceLayers)
        {
            if (!ServiceConnection.IsConnected)
                return null;
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            // The scale check rejects maxScale > minScale unless minScale is 0. Scales here are
            // denominators, so the larger value is the smaller map scale. For example, min 50000
            // and max 10000 is accepted, while min 10000 and max 50000 throws. A minScale of 0
            // disables the check.
            if (minScale != 0 && maxScale > minScale)
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidScale);
            IList<MobileServiceLayer> layers = mobileServiceLayers;
            if (mobileServiceLayers == null || mobileServiceLayers.Length == 0)
                layers = GetRasterLayers();

            List<Request> requests = CreateRasterRequests(layers, envelope, minScale, maxScale, refreshData, userState);

            return RequestManager.AddRequests(requests);
        }
        private List<Request> CreateRasterRequests(IList<MobileServiceLayer> mobileServiceLayers,
            Envelope envelope, double minScale, double maxScale, bool refreshData, object userState)
        {
            List<Request> requests = new List<Request>(mobileServiceLayers.Count);
            if (mobileServiceLayers.Count == 0)
                return requests;

            if (envelope == null)
                envelope = GetExtent();
            if (envelope.IsEmpty)
                return requests;

            foreach (MobileServiceLayer mobileServiceLayer in mobileServiceLayers)
            {
                if (mobileServiceLayer.MobileService != this)
                    continue;

                RasterLayer rasterLayer = mobileServiceLayer as RasterLayer;
                if (rasterLayer != null)
                    requests.Add(
                        new GetRasterTilesRequest(rasterLayer, envelope, minScale, maxScale, refreshData, userState));
            }

            return requests;
        }

        /// <summary>
        /// Cancels all pending asynchronous requests related to this service.
        /// </summary>
        public void CancelAsyncRequests()
        {
            RequestManager.CancelAsyncRequests();
        }

        /// <summary>
        /// Cancels any outstanding asynchronous on the specified request.
        /// </summary>
        /// <param name="request">The <see cref="ESRI.ArcGIS.Mobile.MobileServices.Request"></see> to cancel asynchronous operation on.</param>
        public static void CancelAsyncRequest(Request request)
        {
            // A null request is ignored. Otherwise cancellation is delegated to the request
            // itself, so requests from any service can be cancelled here.
            if (request == null)
                return;

            request.CancelAsync();
        }

        #region Events

        /// <summary>
        /// Occurs when the retrieval requests start processing.
        /// </summary>
        public event EventHandler SynchronizationStarted;
        /// <summary>
        /// Occurs when the retrieval requests have completed processing.
        /// </summary>
        public event EventHandler SynchronizationFinished;
        /// <summary>
        /// Occurs when the request's progress has updated.
        /// </summary>
        public event EventHandler<RequestProgressChangedEventArgs> RequestProgressChanged;
        /// <summary>
        /// Occurs when a request completes, successfully or not.
        /// </summary>
        public event EventHandler<RequestCompletedEventArgs> RequestCompleted;

        #endregion

        #region RequestManager Handlers

        /// <summary>
        /// Each RequestManager callback carries its event args boxed as object. A null or mistyped
        /// payload is dropped silently instead of raising the event. Each handler field is read
        /// twice, so an unsubscribe between the check and the call can race.
        /// </summary>
        internal void OnRequestsProcessingStarted(object userState)
        {
            EventArgs args = userState as EventArgs;
            if (args == null)
                return;

            if (SynchronizationStarted != null)
                SynchronizationStarted(this, args);
        }

        internal void OnRequestsProcessingFinished(object userState)
        {
            EventArgs args = userState as EventArgs;
            if (args == null)
                return;

            if (SynchronizationFinished != null)
                SynchronizationFinished(this, args);
        }

        internal void OnRequestProgressChanged(object userState)
        {
            RequestProgressChangedEventArgs args = userState as RequestProgressChangedEventArgs;
            if (args == null)
                return;

            if (RequestProgressChanged != null)
                RequestProgressChanged(this, args);
        }

        internal void OnRequestCompleted(object userState)
        {
            RequestCompletedEventArgs args = userState as RequestCompletedEventArgs;
            if (args == null)
                return;

            if (RequestCompleted != null)
                RequestCompleted(this, args);
        }

        #endregion

#region CreateVersionAsync Methods

        /// <summary>
        /// Creates a version on the data service cache with the given name.
        /// </summary>
        /// <param name="workspace">The workspace that the version will be created on. This argument 
        /// requires a valid non-null argument.</param>
        /// <param name="versionName">The name of the version to create.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>A <see cref="CreateVersionRequest">CreateVersionRequest</see> if the service
        /// cache is valid, if versionName is valid, and if the 
        /// <see cref="T:ESRI.ArcGIS.Mobile.Web.Services.ServiceConnection">ServiceConnection</see> 
        /// associated with this instance is correctly initialized.</returns>
        /// <remarks>The <paramref name="workspace">workspace</paramref> parameter indicates the
        /// workspace to create the version on.</remarks>
        /// <exception cref="T:System.InvalidOperationException">If the 
        /// <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. 
        /// <see cref="CacheStoragePath">CacheStoragePath</see> has not been  set yet.</exception>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="workspace"/> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="versionName"/> is null
        /// or empty.</exception>
        /// <exception cref="T:System.InvalidOperationException">The <paramref name="workspace"/> is not
        /// versioned.</exception>
        public CreateVersionRequest CreateDedicatedVersionAsync(Workspace workspace, string versionName,
            object userState)
        {
            if (workspace == null)
                throw new ArgumentNullException("workspace");
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            // An empty name is rejected along with null, both as ArgumentNullException. The close
            // method below performs no check on the name.
            if (String.IsNullOrEmpty(versionName))
                throw new ArgumentNullException("versionName");
            if (!workspace.Versioned)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_WorkSpaceIsNotVersioned);

            CreateVersionRequest request = new CreateVersionRequest(this, workspace, versionName, userState);

            return RequestManager.AddRequest(request) as CreateVersionRequest;
        }

#endregion

#region CloseVersionAsync Methods

        /// <summary>
        /// Closes and reconciles a version on the data service cache with the given name.
        /// </summary>
        /// <param name="workspace">The workspace that holds the version. This parameter
        /// requires a non-null argument with a valid workspace name and valid access credentials.
        /// </param>
        /// <param name="versionName">The name of the version to close.</param>
        /// <param name="closeAction">A <see cref="CloseVersionActions">CloseVersionActions</see>
        /// enumeration that specifies the post-closure disposition of this dedicated version.
        /// The differences between each alternative value is whether the version should be kept
        /// after its content is closed, whether it contains changes that are to be saved or
        /// discarded when the version is removed, etc.</param>
        /// <param name="userState">An optional object provided to carry user state.</param>
        /// <returns>A <see cref="CloseVersionRequest">CloseVersionRequest</see> if the service
        /// cache is valid, if workspace is non-null and versioned, and if the 
        /// <see cref="T:ESRI.ArcGIS.Mobile.Web.Services.ServiceConnection">ServiceConnection</see> 
        /// associated with this instance is correctly initialized.</returns>
        /// <remarks><p>The <paramref name="workspace">workspace</paramref> parameter indicates the
        /// workspace that holds the version.</p>
        /// <p>The <paramref name="closeAction"></paramref> parameter indicates the <see 
        /// cref="CloseVersionActions">close action</see> to be taken when a version is closed:</p>
        /// <list type="table">
        /// <listheader>
        /// <term><see cref="CloseVersionActions">CloseVersionActions</see></term>
        /// <term>ArcGIS Mobile data service</term>
        /// </listheader>
        /// <item>
        /// <term><see cref="CloseVersionActions.Retain">Retain</see></term>
        /// <term>Leaves a version intact, but close it.</term>
        /// </item>
        /// <item>
        /// <term><see cref="CloseVersionActions.Discard">Discard</see></term>
        /// <term>Removes the closed version without changes.</term>
        /// </item>
        /// </list></remarks>
        /// <exception cref="T:System.InvalidOperationException">If the 
        /// <see cref="ServiceConnection"/> is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see
        /// cref="CacheStoragePath">CacheStoragePath</see> has 
        /// not been  set yet.</exception>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="workspace"/> is null.
        /// </exception>
        /// <exception cref="T:System.InvalidOperationException">The <paramref name="workspace"/> is not
        /// versioned.</exception>
        public CloseVersionRequest CloseDedicatedVersionAsync(Workspace workspace, string versionName,
            CloseVersionActions closeAction, object userState)
        {
            if (workspace == null)
                throw new ArgumentNullException("workspace");
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }
            if (!workspace.Versioned)
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_WorkSpaceIsNotVersioned);

            CloseVersionRequest request = new CloseVersionRequest(this, workspace, versionName,
                closeAction, userState);

            return RequestManager.AddRequest(request) as CloseVersionRequest;
        }

#endregion

#region PostFeaturesAsync Methods

        /// <summary>
        /// Initiates request to post feature edits to the ArcGIS Server from all feature layers in this
        /// mobile service that have their Editable property set to true.
        /// </summary>
        /// <param name="userState">The user state or <see cref="Transaction">transaction</see> to
        /// be passed during the post edits operation. You can pass the transaction instance on this
        /// parameter.</param>
        /// <returns>A <see cref="PostFeaturesRequest">PostFeaturesRequest</see> if there are any
        /// editable layers. Otherwise, null is returned.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/>
        /// is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        /// <seealso cref="E:ESRI.ArcGIS.Mobile.MobileServices.Request.RequestCompleted"/>
        public PostFeaturesRequest PostFeaturesAsync(object userState)
        {
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            return PostFeaturesAsync(userState, null);
        }

        /// <summary>
        /// Initiates a request to post feature edits to the ArcGIS Server from the specified layers in
        /// this mobile service.
        /// </summary>
        /// <param name="userState">The user state or <see cref="Transaction">transaction</see> to
        /// be passed during the post edits operation. You can pass the transaction instance on this
        /// parameter.</param>
        /// <param name="featureLayers">The layers to submit edits for.</param>
        /// <returns>A <see cref="PostFeaturesRequest">PostFeaturesRequest</see> if the number of
        /// the given editable layers of this service is more than 0. Otherwise, null is returned.</returns>
        /// <exception cref="T:System.InvalidOperationException">If the <see cref="ServiceConnection"/>
        /// is in an invalid state;
        /// or if this service is not in a valid state (i.e. <see cref="CacheStoragePath">CacheStoragePath</see> has not been 
        /// set yet.</exception>
        /// <seealso cref="E:ESRI.ArcGIS.Mobile.MobileServices.Request.RequestCompleted"/>
        public PostFeaturesRequest PostFeaturesAsync(object userState, params MobileServiceLayer[] featureLayers)
        {
            if (!ServiceConnection.IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            if (!IsValid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.InvalidOperationException_InvalidMobileServiceSate);
            }

            List<MobileServiceLayer> layers;
            // With no layers given, every editable feature layer is posted. If none exists the
            // method returns null, and the caller gets no request.
            if (featureLayers == null || featureLayers.Length == 0)
            {
                layers = new List<MobileServiceLayer>(Layers.Count);

                foreach (MobileServiceLayer layer in Layers)
                {
                    FeatureLayer featurelayer = layer as FeatureLayer;
                    if (featurelayer != null && featurelayer.Editable)
                    {
                        layers.Add(featurelayer);
                    }
                }
                if (layers.Count <= 0)
                    return null;
            }
            else
            {
                layers = new List<MobileServiceLayer>(featureLayers.Length);

                foreach (MobileServiceLayer layer in featureLayers)
                {
                    // Explicit layers are filtered to this service and to Editable ones. Any
                    // MobileServiceLayer type passes here, not only FeatureLayer.
                    if (layer.MobileService != this)
                        continue;
                    if (layer.Editable)
                        layers.Add(layer);
                }
            }
            // Returns null rather than queuing an empty post when nothing is left to submit.
            if (layers.Count <= 0)
                return null;

            PostFeaturesRequest request = new PostFeaturesRequest(this, layers, userState);

            return RequestManager.AddRequest(request) as PostFeaturesRequest;
        }

#endregion
    }
}
