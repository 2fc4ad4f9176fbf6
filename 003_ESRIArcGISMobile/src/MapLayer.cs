using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Drawable Map Layer
    /// </summary>
    /// <remarks>
    /// It is the base class for the Layers in the Map.
    /// </remarks>
	public abstract class MapLayer : IDisposable, INotifyPropertyChanged, ISpatialData, IBoundable
    {
        /// <summary>
        /// The native image from the last completed draw. This layer holds one reference, added by
        /// Image_AddRef and released in DisposeCustomBitmap.
        /// </summary>
        private IntPtr m_imageHandle = IntPtr.Zero;

        private string m_displayExpression = string.Empty;

        private bool m_isVisible = true;

        private string m_name = string.Empty;

        private bool m_partialRedraw = true;
        /// <summary>
        /// Creates a drawable map layer that supports partial redraw
        /// </summary>
        protected MapLayer() : this(true) { }

        /// <summary>
        /// Creates a drawable map layer
        /// </summary>
        /// <param name="supportPartialRedraw">Defines whether selective redraw is enabled for display performance improvement</param>
        protected MapLayer(bool supportPartialRedraw)
        {
            m_partialRedraw = supportPartialRedraw;
        }

        /// <summary>
        /// Destructor for Layer.
        /// </summary>
        /// <remarks>
        /// This is a back stop, normally the Dispose method should be called.
        /// </remarks>
        ~MapLayer()
        {
            // Finalizer path: disposing is false, so Map is left alone and only the cached native
            // image is released.
            this.Dispose(false);
        }

        /// <summary>
        /// Gets or sets the Name for the <see cref="MapLayer">MapLayer</see>.
        /// </summary>
        /// <value>
        /// A <see cref="T:System.String"/> containing the name of the current <see cref="MapLayer">MapLayer</see>.
        /// </value>
        /// <example>The following code illustrate setting the name for the current default initialized MapLayer.
        /// <code lang="none">MyLayer.Name = "My Road Layer";</code>
        /// </example>
        public string Name
        {
            get
            {
                return this.m_name;
            }

            set
            {
                this.m_name = value;
            }
        }

        #region Map/Layer relationship

        virtual protected void OnMapChanging(Map map) { }

        /// <summary>
        /// Gets the map that is associated with this layer.
        /// </summary>
        public Map Map
        {
            get { return m_map; }
            internal set
            {
                // Assigning the same map is a no-op and does not call OnMapChanging.
                if (m_map == value)
                {
                    return;
                }

                // Only attaching (null to a map) and detaching (a map to null) are allowed. Moving
                // straight from one map to another throws, so detach first.
                if (value != null && m_map != null)
                {
                    // Use the Reset instead of just Clearing the Layers
                    throw new System.InvalidOperationException(Resources.InvalidOperationException_MapLayerAlreadyAttached);
                }

                // Runs before m_map changes, so an override sees the old map in Map and the new
                // one, possibly null, as the argument.
                OnMapChanging(value);

                m_map = value;
            }
        }

        private Map m_map;

        #endregion

        #region DisplayExpression

        /// <summary>
        /// An expression used by classes of different types to display a field, property or value.
        /// </summary>
        /// <value>An expression.</value>
        /// <remarks>Subclasses determine how they interpret this expression.  Some will use fields from data, 
        /// others will use a javascript evaluation against properties of the class to create the display value.  
        /// "Name" is the default to use the Name property of the Layer object.</remarks>
        public virtual string DisplayExpression
        {
            get
            {
                return m_displayExpression;
            }

            set
            {
                // The comparison ignores case. A change in case alone keeps the old text and
                // raises no event.
                if (string.Compare(value, m_displayExpression, true) == 0)
                {
                    return;
                }

                m_displayExpression = value;
                // A null value is stored as an empty string, so the getter never returns null.
                if (m_displayExpression == null)
                {
                    m_displayExpression = string.Empty;
                }

                OnPropertyChanged("DisplayExpression");
            }
        }

        #endregion

        private ESRI.ArcGIS.Mobile.Geometries.Envelope m_drawnEnvelope;

        private double m_drawnAngle;

        /// <summary>
        /// Zero means fully opaque.
        /// </summary>
        private short m_transparency;

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property changed.
        /// </summary>
        /// <remarks>
        /// Event signature: void OnPropertyChanged(object sender, PropertyChangedEventArgs args);
        /// </remarks>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Occurs when the data of the layer changed.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DataChanged;

		/// <summary>
		/// Gets or sets the percent transparency of the layer.
		/// </summary>
		/// <value>
		/// An integer from 0 to 100, where 100 is completely transparent.
		/// </value>
		/// <example>
		/// The following sample demonstrates how to set a layer partial transparent. 
		/// <code>MyLayer.Transparency = 30;</code>
		/// </example>
        public virtual short Transparency
        {
            get { return m_transparency; }
            set
            {
                // The value is not range-checked here. Draw treats negative values as opaque and
                // skips drawing at 100 or more.
                if (m_transparency != value)
                {
                    m_transparency = value;
                    OnPropertyChanged("Transparency");
                }
            }
        }

        /// <summary>
        /// A Boolean value indicating the visibility.
        /// </summary>
        /// <value>True is the layer should draw, false otherwise.</value>
        /// <example>The following code illustrates setting a layer to be visible.
        /// <code lang="none">MyLayer.Visible = true;</code>
        /// </example>
        public virtual bool Visible
        {
            get { return this.m_isVisible; }

            set
            {
                if (this.m_isVisible != value)
                {
                    this.m_isVisible = value;
                    this.OnPropertyChanged("Visible");
                }

            }
        }

        /// <summary>
        /// Determines whether the layer should draw at the given scale.
        /// </summary>
        /// <param name="scale">The map scale.</param>
        /// <returns>True if the layer is in scale range.</returns>
        public virtual bool InScaleRange(double scale)
        {
            // If scale range should be determined by the layer, this
            // method needs to be overridden and be modified accordingly
            // e.g. Check a layer specified scale lower bound and upper
            // bound against the passed in scale.
            return true;
        }

        /// <summary>
        /// Determines whether the layer will be redrawn in next refresh operation
        /// </summary>
        /// <returns>True if the layer will be redrawn</returns>
        public virtual bool WillRedraw()
        {
            // Needs Map to be set once the layer is visible and has a cached image. An invisible
            // layer never redraws.
            if (!Visible)
                return false;

            if (m_imageHandle == IntPtr.Zero)
                return true;

            // The cache is valid only for the exact extent and rotation it was drawn at, and only
            // while RefreshOnDataChange is off.
            return Map.RefreshOnDataChange || m_drawnEnvelope != Map.GetExtent() ||
                m_drawnAngle != Map.RotationAngle;
        }

        private void DisposeCustomBitmap()
        {
            if (m_imageHandle != IntPtr.Zero)
            {
                MobileCoreApi.Image_Release(m_imageHandle);
                m_imageHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Base implementation State checks quick exits Calls drawing logic for each component in Drawable Classes
        /// </summary>
        /// <remarks>This calls the Draw for each member. Other classes should override this method.</remarks>
        internal virtual void Draw()
        {
            if (!Visible)
            {
                return;
            }

            // Converts percent transparency to an alpha byte: 0 gives 255, 30 gives 255 - 7650/100
            // = 179, and 100 gives 0. Negative percentages draw fully opaque.
            int trans = this.Transparency >= 0 ? (255 - this.Transparency*255/100) : 255;
            // An alpha of 0 or below (100% or more) means nothing would show, so drawing is
            // skipped and the cache is left as it is.
            if (trans <= 0 || trans > 255)
            {
                return;
            }

            MobileCoreApi.CoreColor transColor = new MobileCoreApi.CoreColor(0, 0, 0, (byte)trans, false);

            // The cached image is reused only when both extent and rotation match what it was
            // drawn with, and only while RefreshOnDataChange is off: an image cached before it
            // was turned on may show old data.
            if (m_imageHandle != IntPtr.Zero)
            {
                if (!Map.RefreshOnDataChange && m_drawnEnvelope == Map.GetExtent() && m_drawnAngle == Map.RotationAngle)
                {
                    // reuse the cached bitmap
                    MobileCoreApi.Map_OverlayImage(Map.NativeHandle, m_imageHandle, transColor, null, false);
                    return;
                }
                else
                {
                    // need to draw again
                    DisposeCustomBitmap();
                    // m_drawnEnvelope is always assigned when an image is cached, so it is
                    // non-null on this path.
                    m_drawnEnvelope.SetEmpty();
                }
            }

            // The Display is disposed at the end of this block. The extra reference taken below
            // keeps the cached image alive after that.
            using (Display display = new Display(Map))
            {
                Draw(display);

                MobileCoreApi.Map_OverlayImage(Map.NativeHandle, display.OffscreenImage.CoreImage, transColor, null, false);

                // Nothing is cached if drawing was cancelled or RefreshOnDataChange is on, so the
                // next Draw renders again.
                if (!Map.DrawingCancelled && !Map.RefreshOnDataChange)
                {
                    // if the drawing succeeds and it is not cancelled: cache the drawn bitmap
                    m_imageHandle = display.OffscreenImage.CoreImage;
                    MobileCoreApi.Image_AddRef(m_imageHandle);
                    // The extent and angle recorded here are what WillRedraw and Draw compare
                    // against the map.
                    m_drawnEnvelope = Map.GetExtent();
                    m_drawnAngle = Map.RotationAngle;
                }
            }
        }

        /// <summary>
        /// Draws the layer to the specified device
        /// </summary>
        /// <param name="display">Display to draw on</param>
        protected abstract void Draw(Display display);

        /// <summary>
        /// Indicates if the layer supports partial redraw.  If it is false then it is better 
        /// to clear Redraws list in ILayerCollection before calling ILayerCollection.Draw.
        /// </summary>
        public bool SupportPartialRedraw
        {
            get { return m_partialRedraw; }
        }

        /// <summary>
        /// Returns the Name
        /// </summary>
        /// <returns>Name of the Layer. (Could be overridden by child classes to
        /// give more information about the Layer.)</returns>
		public override string ToString()
		{
			return Name;
		}

        public abstract SpatialReferences.SpatialReference SpatialReference
        {
            get;
        }

        public abstract Envelope GetExtent();

        #region IDisposable Members

        /// <overloads>Releases unmanaged resources used by MapLayer.Layer.</overloads>

        private bool m_disposed;

        /// <summary>
        /// Releases unmanaged resources used by MapLayer.Layer</summary>
        /// <param name="disposing">True if managed objects should be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Safe to call repeatedly. A second call does nothing.
            if (m_disposed)
            {
                return;
            }
            // Detaching goes through the Map setter, so OnMapChanging(null) runs. This happens
            // only on an explicit Dispose, never from the finalizer.
            if (disposing)
            {
                // release managed objects
                Map = null;
            }

            // The native image is released on both the explicit and the finalizer paths.
            this.DisposeCustomBitmap();

            m_disposed = true;
        }

		/// <summary>
		/// Releases any internal resources used.
		/// </summary>
		public void Dispose()
        {
            this.Dispose(true); // disposing is true
            GC.SuppressFinalize(this); // Suppress finalize because we don't want it called when Dispose is called.
        }

        #endregion

        #region events

        protected void OnDataChanged(DataChangedEventArgs args)
        {
            // Copying the delegate first keeps a handler removed on another thread from turning
            // the null check stale.
            EventHandler<DataChangedEventArgs> handler = DataChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, args);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IBoundable Members

        /// <summary>
        /// The initial extent is simply the layer's current extent.
        /// </summary>
        public Envelope GetInitialExtent()
        {
            return GetExtent();
        }

        #endregion
        #region MapLayer labelClasses

        /// <summary>
        /// The collection of MapLabelClass that defines the ways to label the features in the <see cref="MapLayer"/> instance.
        /// </summary>
        /// <value>An IList of MapLabelClass instances.</value>
        public virtual IList<MapLabelClass> MapLabelClasses
        {
            // The base layer has no label classes and returns null, not an empty list.
            get { return null; }
        }

        #endregion

    }
}
