using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Web.Services.Protocols;

using ESRI.ArcGIS.Mobile.SpatialReferences;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.CatalogServices;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a mobile cache that is uploaded in a CacheStoragePath.
    /// </summary>
    [DesignerAttribute("ESRI.ArcGIS.Mobile.Designer.MobileServiceDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86"), Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public sealed class MobileService : DataSource
    {
        #region Constructors

        /// <summary>
        /// The designer creates the component through this parameterless form and then applies the
        /// settings through the properties below.
        /// </summary>
        public MobileService()
        {
        }

        /// <summary>
        /// Takes the same four settings that Url, CacheStoragePath, CacheOpenMode and
        /// ConnectionType expose one at a time.
        /// </summary>
        public MobileService(string url, string cacheStoragePath, CacheOpenMode cacheOpenMode, WebClientProtocolType webClientProtocolType)
            : base()
        {
        }

        public MobileService(IContainer container)
        {
        }
        #endregion
        #region Public Properties

        /// <summary> 
        /// Get the PrecisionSystem. 
        /// </summary> 
        /// <remarks> 
        /// Used to convert the cache precision coordinates back to a coordinate system. 
        /// </remarks> 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public PrecisionSystem PrecisionSystem
        {
            // Browsable(false) and the Hidden serialization setting keep this read-only value out
            // of the property grid and out of designer-generated code.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the map which contains the MobileService data.
        /// </summary>
        /// <value>Returns a string containing the name defined by the Server Administration.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string ServerMapName
        {
            get
            {
                return null;
            }
        }
        #endregion Public Properties



        #region "Service Settings properties"

        /// <summary>
        /// Gets the sets the cache initialization mode.
        /// </summary>
        [Category("Service"), Description("Gets the sets the cache initialization mode.")]
        public CacheOpenMode CacheOpenMode
        {
            set
            { }
        }
        
        /// <summary>
        /// If nonzero, specifies the checksum associated with this resource.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long Checksum
        {
            // The summary treats zero as "no checksum", so test for nonzero rather than for a
            // particular value.
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating if the MobileService is a valid cache. Returns true if there is server support and the cache is packaged, false otherwise.
        /// </summary>
        /// <returns>Returns true if the MobileService is a valid cache. Returns true if there is server support and the cache is packaged, false otherwise.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool IsValid
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if a cache already exists for a particular service and service name regardless if it is a valid cache or not. Otherwise, false.
        /// Gets a value indicating if a cache already exists for this MobileService.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool CacheExists
        {
            // Unlike IsValid, this is meant to be true for a cache that exists but is not usable,
            // so test both before opening.
            get
            {
                return false;    
            }
        }

        /// <summary>
        /// Gets the SpatialReference from the cache.
        /// </summary>
        /// <value>Returns a SpatialReference from the MobileService cache. If the MobileService is closed, null will be returned.</value>
        public override SpatialReference SpatialReference
        {
            // The summary says null comes back while the service is closed, so check IsOpen before
            // using the result.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a ReadOnlyLayerCollection containing all layers that are in the cache.
        /// </summary>
        public override ReadOnlyLayerCollection Layers
        {
            get
            {
                return null;
            }
        }

        /// <summary> 
        /// Gets or sets a folder (or UNC path) where the MobileService will package the 
        /// cache data.
        /// </summary> 
        [Description("Gets or sets the MobileService cache storage path."), Category("Service"), DefaultValue(typeof(string), "")]
        public string CacheStoragePath
        {
            // DefaultValue("") makes the designer omit this property from generated code while it
            // is an empty string.
            set
            { }
        }

        /// <summary>
        /// SpatialReference and Layers depend on the cache being open, so callers should test this
        /// first.
        /// </summary>
        public override bool IsOpen
        {
            get { return false; }
        }

        #region hidden properties

        /// <summary>
        /// Used to specify the quality of the lossy (jpeg) compression for rasters.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RasterQuality
        {
            // Applies only to lossy (jpeg) raster compression, per the summary.
            set
            { }
        }

        /// <summary>
        /// When in online mode, gets or sets the number of simultaneous requests that can be performed against the
        /// server.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumberOfSimultaneousRequest
        {
            // Applies only in online mode, per the summary.
            set
            { }
        }

        /// <summary>
        /// Gets or sets the url to the MobileService you are connecting to.
        /// </summary>
        [Browsable(false), DefaultValue(typeof(string), "")]
        public string Url
        {
            // Hidden from the property grid, but DefaultValue("") still decides whether the
            // designer writes it out.
            set
            { }
        }
        #endregion hidden properties

        /// <summary>
        /// Sets the type of protocol used for synchronizing MobileService data with the server.
        /// </summary>
        /// <value>One of the WebClientProtocolType protocols.</value>
        /// <remarks>Sets the type of protocol used for synchronizing MobileService data with the 
        /// ArcGIS Server. Choose from ArcGIS Server Web Service, Local and Http.</remarks>
        [Description("Gets or sets the type of protocol used for synchronizing MobileService data with the server."), Category("Service")]
        public WebClientProtocolType ConnectionType
        {
            // Write-only: the chosen protocol cannot be read back through this property.
            set
            { }
        }

        #endregion


        #region Public Methods
        public MobileServiceConnection ServiceConnection
        {
            get { return null; }
        }

        /// <summary> 
        /// Occurs when the MobileService starts to process all synchronization 
        /// requests. 
        /// </summary> 
        [Category("Service"), Description("Occurs when the MobileService starts to process all synchronization requests.")]
        public event EventHandler SynchronizationStarted
        {
            // The Category and Description attributes are repeated on the event and on both
            // accessors; keep all three copies in step when the wording changes.
            [Category("Service"), Description("Occurs when the MobileService starts to process all synchronization requests.")]
            add
            { }
            [Category("Service"), Description("Occurs when the MobileService starts to process all synchronization requests.")]
            remove
            { }
        }

        /// <summary>
        /// Pairs with SynchronizationStarted, marking the end of one batch of synchronization
        /// requests.
        /// </summary>
        [Category("Service"), Description("Occurs when the MobileService has processed all synchronization requests.")]
        public event EventHandler SynchronizationFinished
        {
            [Category("Service"), Description("Occurs when the MobileService has processed all synchronization requests.")]
            add
            { }
            [Category("Service"), Description("Occurs when the MobileService has processed all synchronization requests.")]
            remove
            { }
        }

        /// <summary>
        /// Handlers receive the request, its current step and its progress state through
        /// RequestProgressChangedEventArgs.
        /// </summary>
        [Category("Service"), Description("Occurs when the MobileService starts processing a request.")]
        public event EventHandler<RequestProgressChangedEventArgs> RequestProgressChanged
        {
            [Category("Service"), Description("Occurs when the MobileService starts processing a request.")]
            add
            { }
            [Category("Service"), Description("Occurs when the MobileService starts processing a request.")]
            remove
            { }
        }

        /// <summary>
        /// Raised for completion, cancellation and errors alike, so handlers must check Cancelled
        /// and Error before using any result.
        /// </summary>
        [Category("Service"), Description("Occurs when a request has been completed, canceled, or an error has been raised.")]
        public event EventHandler<RequestCompletedEventArgs> RequestCompleted
        {
            [Category("Service"), Description("Occurs when a request has been completed, canceled, or an error has been raised.")]
            add
            { }
            [Category("Service"), Description("Occurs when a request has been completed, canceled, or an error has been raised.")]
            remove
            { }
        }




        /// <summary>
        /// Completes an asynchronous open of the MobileService.
        /// </summary>
        /// <param name="ar">The IAsyncResult returned when the open was started asynchronously.</param>
        public void EndOpen(IAsyncResult ar)
        { }

        /// <summary>
        /// Overloads follow: one with an explicit open mode, and one with a Crypto for encrypted
        /// caches.
        /// </summary>
        public override void Open()
        { }

        public void Open(CacheOpenMode cacheOpenMode)
        { }

        /// <summary>
        /// An encrypted cache can be read and written only when it is opened with a Crypto object,
        /// as described in Crypto's remarks.
        /// </summary>
        public void Open(Crypto crypto, CacheOpenMode cacheOpenMode)
        { }

        public void DeleteCache()
        { }

        /// <summary>
        /// Removed data within the extent from the cache.
        /// </summary>
        /// <param name="envelope">The envelope in the current map's coordinate space.</param>
        public void RemoveData(Envelope envelope)
        { }

        /// <summary>
        /// The params form accepts any number of layers inline; the IList form below accepts a list
        /// that already exists.
        /// </summary>
        public void RemoveData(Envelope envelope, params MobileServiceLayer[] layers)
        { }

        public void RemoveData(Envelope envelope, IList<MobileServiceLayer> layers)
        { }

        /// <summary>
        /// Removes data for a single feature layer, limited to the named version.
        /// </summary>
        public void RemoveFeatureData(Envelope envelope, string versionName, FeatureLayer mobileServiceFeatureLayer)
        { }

        public void RemoveAnnotationData(Envelope envelope, AnnotationLayer mobileServiceAnnotationLayer)
        { }

        /// <summary>
        /// The minScale and maxScale arguments limit the removal to raster data within that scale
        /// range.
        /// </summary>
        public void RemoveRasterData(Envelope envelope, double minScale, double maxScale, params MobileServiceLayer[] layers)
        { }

        public override void Close()
        { }

        protected override void Dispose(bool disposing)
        { }

        /// <summary>
        /// Cancels the outstanding requests as a group; use CancelAsyncRequest to cancel just one
        /// request.
        /// </summary>
        public void CancelAsyncRequests()
        {
            // Blocks the calling thread until every pending finalizer has run, so never call this
            // from a finalizer or from code a finalizer waits on.
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Static: the request passed in is the one that gets cancelled, whatever MobileService
        /// created it.
        /// </summary>
        public static void CancelAsyncRequest(Request request)
        { }
        #endregion
    }

    #region Other Classes

    /// <summary>
    /// Provides a representation of the precision system - xorigin, yorigin and
    /// xyscale.
    /// </summary>
    /// <remarks>
    /// This object can be used to transform the cache's local coordinate system to 
    /// a coordinate system with a world reference.
    /// </remarks>
    public sealed class PrecisionSystem
    {
        /// <summary>
        /// Gets the transformation offset in the x direction.
        /// </summary>
        /// <returns>Returns the transformation offset in the x direction.</returns>
        public double XOrigin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the transformation offset in the y direction.
        /// </summary>
        /// <returns>Returns the transformation offset in the y direction.</returns>
        public double YOrigin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the scaling value used in the coordinates in the cache.
        /// </summary>
        /// <returns>Returns the scaling value used in the coordinates in the cache.</returns>
        public double XYScale
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Create a PrecisionSystem for the xorigin, yorigin, and xyscale.
        /// </summary>
        public PrecisionSystem()
        {

        }
    }

    /// <summary>
    /// Holds the protocol, url and token credential used to reach the server; IsValid reports
    /// whether the connection can be used.
    /// </summary>
    public sealed class MobileServiceConnection
    {
        public WebClientProtocolType WebClientProtocolType
        {
            set
            { }
        }

        public bool IsValid
        {
            get
            {
                return false;
            }

        }

        /// <summary>
        /// Write-only: credentials can be supplied but not read back through this class.
        /// </summary>
        public TokenCredential TokenCredential
        {
            set
            { }
        }

        public WebClientProtocol WebClientProtocol
        {
            get
            {
                return null;
            }
        }

        public string Url
        {
            set
            { }
        }

        /// <summary>
        /// The class declares no IDisposable, so this must be called directly; a using statement on
        /// this type will not compile.
        /// </summary>
        public void Dispose()
        {
        }


    }

    #endregion
}
