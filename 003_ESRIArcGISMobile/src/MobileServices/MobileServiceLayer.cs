using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Mobile.Geometries;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a <see cref="Layer"/> on a remote machine that provides access to a map service.
    /// </summary>
    public abstract class MobileServiceLayer : Layer
    {
        #region Private Members...
        /// <summary>
        /// Created lazily by the Workspace getter and only for editable layers; it keeps a copy of
        /// the version name that the VersionName setter keeps in step with the native layer.
        /// </summary>
        Workspace m_workspace;
        /// <summary>
        /// Filled once from the native cache by GetExtent and never refreshed, so later cache
        /// changes do not move this extent.
        /// </summary>
        Envelope m_extent;
        ReadOnlyCollection<Renderer> m_renderers;
        #endregion

        #region Constructor...
        /// <summary>
        /// Creates a new instance of <see cref="MobileServiceLayer"/>.
        /// </summary>
        /// <param name="mobileService">The <see cref="MobileService"/> object that the layer belongs to.</param>
        /// <param name="layerHandle">The native layer handle.</param>
        internal MobileServiceLayer(MobileService mobileService, IntPtr layerHandle)
            : base(mobileService)
        {
            // Name and transparency are read once here and kept, so they stay readable after Close
            // clears the handle, while the native-backed properties throw from then on.
            Name = MobileCoreApi.Layer_GetName(layerHandle);
            Transparency = MobileCoreApi.Layer_GetTransparency(layerHandle);
            NativeHandle = layerHandle;
        }
        #endregion

        /// <summary>
        /// Returns true if the layer appears by default in the user interface.
        /// </summary>
        public bool DefaultVisibility
        {
            get
            {
                // A zero handle means Close has run; every native-backed member checks this before
                // calling into the core library.
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                return MobileCoreApi.Layer_GetDefaultVibility(NativeHandle);
            }
        }

        #region Properties to access native handle...
        /// <summary>
        /// Zero means not yet set or closed. After Close it never becomes non-zero again, because
        /// the setter is private and only the constructor and Close use it.
        /// </summary>
        private IntPtr m_layerHandle = IntPtr.Zero;
        internal IntPtr NativeHandle
        {
            get { return m_layerHandle; }
            private set { m_layerHandle = value; }
        }
        #endregion

        #region Internal Properties...
        /// <summary>
        /// Gets the parent mobile service this layer belongs to.
        /// </summary>
        public MobileService MobileService
        {
            // Null when the data source is not a MobileService, and then TransactionManager,
            // PrecisionSystem, Workspace and ChangeVersionName fail on dereference.
            get { return DataSource as MobileService; }
        }

        internal TransactionManager TransactionManager
        {
            get { return MobileService.TransactionManager; }
        }

        internal PrecisionSystem PrecisionSystem
        {
            get { return MobileService.PrecisionSystem; }
        }
        #endregion

        /// <summary>
        /// Creates and returns a new <see cref="MobileServiceMapLayer"/>.
        /// </summary>
        /// <returns>A new <see cref="MobileServiceMapLayer"/></returns>
        public override MapLayer MakeMapLayer()
        {
            return new MobileServiceMapLayer(this);
        }

        /// <summary>
        /// Gets the id of the layer.
        /// </summary>
        public int Id
        {
            get
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                return MobileCoreApi.Layer_GetID(NativeHandle);
            }
        }

        private int ServerWorkspaceId
        {
            get
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                return MobileCoreApi.Layer_GetWorkspaceID(NativeHandle);
            }
        }

        /// <summary>
        /// Gets the <see cref="Workspace"/> this layer belongs to if this layer is editable; otherwise, returns null.
        /// </summary>
        public Workspace Workspace
        {
            get
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                // Non-editable layers have no workspace, so callers must expect null here rather
                // than an exception.
                if (!Editable)
                {
                    return null;
                }
                if (m_workspace == null)
                {
                    // The workspace takes the layer's current native version name when it is first
                    // created; after that, only the VersionName setter updates it.
                    m_workspace = new Workspace(MobileService, ServerWorkspaceId);
                    m_workspace.VersionName = VersionName;
                }
                return m_workspace;
            }
        }

        private EditingType EditingType
        {
            get
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                return MobileCoreApi.Layer_GetEditingType(NativeHandle);
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether feature editing is enabled for the layer.
        /// </summary>
        internal bool Editable
        {
            // Each flag is tested as a bit, so a layer with only the Geometry bit counts as
            // neither Editable nor AllowModify.
            get { return (EditingType & EditingType.Changes) > 0; }
        }

        internal bool GeometryEditable
        {
            get { return (EditingType & EditingType.Geometry) > 0; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether this object can add new features.
        /// </summary>
        public bool AllowNew
        {
            // Adding features needs both bits. For example, Changes alone permits only
            // AllowModify.
            get { return (EditingType & EditingType.Changes) > 0 && (EditingType & EditingType.Geometry) > 0; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether this object can modify the attributes of existing features.
        /// </summary>
        public bool AllowModify
        {
            get { return (EditingType & EditingType.Changes) > 0; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the layer supports version management.
        /// </summary>
        public bool IsVersioned
        {
            get
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                return MobileCoreApi.Layer_GetIsVersioned(NativeHandle);
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether there are edits on the layer.
        /// </summary>
        public virtual bool HasEdits
        {
            // The base class always reports no edits, so ChangeVersionName's edit check only has
            // effect in derived classes that override this.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the version name that the layer will work on if the layer supports version management.
        /// </summary>
        public string VersionName
        {
            get
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                return MobileCoreApi.Layer_GetVersionName(NativeHandle);
            }

            private set
            {
                if (NativeHandle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException("MobileServiceLayer");
                }
                // The workspace copy is updated before the native layer. This goes through the
                // Workspace getter, which returns null for a non-editable layer, so callers check
                // Editable first.
                Workspace.VersionName = value;
                MobileCoreApi.Layer_SetVersionName(NativeHandle, value);
            }
        }

        /// <summary>
        /// Sets <see cref="VersionName"/> with the value that it contains when the <see cref="MobileServiceLayer"/> was initially downloaded from a mobile service.
        /// </summary>
        /// <remarks>
        /// <para>If the layer does not support version management, the method does nothing. The mobile service used to download the layer must be ArcGIS Server 9.3 or above.</para>
        /// </remarks>
        public void RestoreDefaultVersionName()
        {
            // A non-editable layer is ignored quietly here, whereas ChangeVersionName throws in
            // the same case.
            if (!Editable)
            {
                return;
            }
            if (!Workspace.Versioned)
            {
                throw new InvalidOperationException(Mobile.Properties.Resources.InvalidOperationException_WorkSpaceIsNotVersioned);
            }
            // Skipping an unchanged name avoids rewriting the version in both the workspace and
            // the native layer.
            if (VersionName == Workspace.DefaultVersionName)
            {
                return;
            }
            VersionName = Workspace.DefaultVersionName;
        }

        /// <summary>
        /// Changes <see cref="VersionName"/> to the value that the parameter contains.
        /// </summary>
        /// <param name="targetVersionName">The new version name to set to.</param>
        /// <remarks>
        /// <para>The method does the following in the listed order.</para>
        /// <para>(1) Verifies the following.</para>
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// The parameter is not null or empty.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// The layer is editable.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// The workspace is versioned.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// There are no edits.
        /// </description>
        /// </item>
        /// </list>
        /// <para>(2) Sets <see cref="VersionName"/> to the new value.</para>
        /// <para>(3) Removes all the data in the extent that the <see cref="MobileService"/> object returns in its <see cref="ESRI.ArcGIS.Mobile.Services.MobileService.GetExtent">GetExtent</see> method and that contains this layer. If no edits, this object may not load the new data from a map service until this object updates the data at some point.</para>
        /// </remarks>
        public virtual void ChangeVersionName(string targetVersionName)
        {
            // An empty string is rejected the same way as null, and both raise
            // ArgumentNullException.
            if (string.IsNullOrEmpty(targetVersionName))
            {
                throw new ArgumentNullException("targetVersionName");
            }
            if (!Editable)
            {
                throw new InvalidOperationException(Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }
            if (!Workspace.Versioned)
            {
                throw new InvalidOperationException(Mobile.Properties.Resources.InvalidOperationException_WorkSpaceIsNotVersioned);
            }
            if (HasEdits)
            {
                throw new InvalidOperationException(Mobile.Properties.Resources.InvalidOperationException_CannotChangeVersion);
            }
            // The name is switched before the cache is cleared, so the old version's features are
            // removed across the service's whole extent, not just this layer's extent. Nothing is
            // reloaded here.
            VersionName = targetVersionName;
            //Remove Data...
            MobileService.RemoveData(MobileService.GetExtent(), new MobileServiceLayer[] { this });
        }

        /// <summary>
        /// Queries the full extent of the cache for the first time, and stores it for later calls.
        /// </summary>
        /// <returns>The full extent on cache that can be used for operations purpose.</returns>
        public override Envelope GetExtent()
        {
            if (NativeHandle == IntPtr.Zero) { throw new ObjectDisposedException("MobileServiceLayer"); }
            // m_extent being null is the only trigger for the native query, so the first call pays
            // for it and later calls return the same instance.
            if (m_extent == null)
            {
                m_extent = new Envelope();
                MobileCoreApi.Layer_QueryExtent(NativeHandle, m_extent);
            }
            return m_extent;
        }

        #region Internal Methods...
        internal void Close()
        {
            // Listeners are notified while the handle is still valid, and only afterwards does the
            // layer become disposed.
            OnClosing();
            NativeHandle = IntPtr.Zero;
        }
        #endregion

        #region Helper Methods...
        internal void OnDataChangedHelper(object userState)
        {
            // The user state comes from thread-pool callbacks and can be a single event, a list of
            // events or an envelope; anything else is ignored.
            if (userState is DataChangedEventArgs)
            {
                OnDataChanged((DataChangedEventArgs)userState);
            }
            else if (userState is IList<DataChangedEventArgs>)
            {
                IList<DataChangedEventArgs> DataChangedEventArgsList = userState as IList<DataChangedEventArgs>;
                foreach (DataChangedEventArgs item in DataChangedEventArgsList)
                {
                    // Null entries in the list are skipped rather than raised as events.
                    if (item == null)
                    {
                        continue;
                    }
                    OnDataChanged(item);
                }
            }
            else if (userState is Envelope)
            {
                Envelope refreshEnvelope = userState as Envelope;

                if (refreshEnvelope == null)
                {
                    return;
                }
                // An empty envelope means nothing changed, so no event is raised for it.
                if (refreshEnvelope.IsEmpty)
                {
                    return;
                }
                OnDataChanged(new DataChangedEventArgs(refreshEnvelope));
            }
        }
        #endregion

        #region Renderers and LabelClasses...
        /// <summary>
        /// Gets the collection of renderers defined for the layer.
        /// </summary>
        public override IList<Renderer> Renderers
        {
            get
            {
                // Built once, with a single renderer for the whole layer, and returned read-only,
                // so callers cannot add or remove renderers.
                if (m_renderers == null)
                {
                    List<Renderer> renderers = new List<Renderer>(1);
                    renderers.Add(MobileServiceRenderer.CreateRenderer(this));
                    m_renderers = new ReadOnlyCollection<Renderer>(renderers);
                }
                return m_renderers;
            }
        }

        /// <summary>
        /// Gets the collection of label classes defined for the layer.
        /// </summary>
        /// <value>Always returns null.</value>
        public override IList<LabelClass> LabelClasses
        {
            get { return null; }
        }
        #endregion

        #region Abstract Methods...
        internal abstract void AddServerData(Transaction transaction);
        internal abstract void RemoveCacheData(Transaction transaction);
        #endregion
    }
}
