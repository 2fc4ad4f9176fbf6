using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using ESRI.ArcGIS.Mobile.Sketch;
using ESRI.ArcGIS.Mobile.Native;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using Image = System.Drawing.Image;

namespace ESRI.ArcGIS.Mobile
{
    [System.ComponentModel.DesignerCategory("code")]
    [System.ComponentModel.Designer("ESRI.ArcGIS.Mobile.Designer.MapDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86")]
    public class Map : MapBase
    {
        #region AfterLayerDrawHandler delegate

        private delegate void AfterLayerDrawHandler(int layerIndex, bool graphicLayersOnly);

        private AfterLayerDrawHandler m_afterLayerDrawHandler;

        #endregion

        #region RedrawOptions enum

        [Flags] // indicates the redraw type
        internal enum RedrawOptions
        {
            None = 0,
            MapLayer = 1 << 0,
            MapGraphicLayer = 1 << 1,
            Invalidate = 1 << 2,
            Complete = MapLayer | MapGraphicLayer | Invalidate,
            MarkAsDirty = 1 << 3,
        }

        #endregion

        #region RenderProgress enum

        enum RenderProgress
        {
            Blank = 0,
            Processing = 1,
            Finished = 2,
            Labeled = 3
        };

        #endregion

        #region Class Members

        // member variables
        private int m_layerDrawnIndex = -1;
        private int m_renderProgress = -1;
        private object m_renderProgressLock = new object();
        private bool m_isDirty = true;
        private bool m_flashRefreshSave;

        private int m_currentMapActionIndex = -1;
        private Polygon m_viewPolygon;

        private GeometryFlasher m_geometryFlasher;

        // member classes
        private AutoResetEvent m_startThreadedDrawing;
        private ManualResetEvent m_drawingCompleted;
        private SpatialReference m_spatialReference;
        private Thread m_drawingThread;
        private bool m_exitDrawingThread;

        private bool m_refreshOnDataChange;
        private RedrawOptions m_redrawOptions;

        private double m_scale = -1;
        private bool m_resized;
        private bool m_drawingCancelled;
        private bool m_suspendDrawing;
        private bool m_isValid;

        private IntPtr m_nativeHandle;
        private MapLayer m_drawingLayer;

        private DataSourceCollection m_dataSources;
        private MapLayerCollection m_mapLayers;
        private MapLabelClassCollection m_mapLabelClasses;
        private MapGraphicLayerCollection m_mapGraphicLayers;
        private MapActionCollection m_mapActions;

        // disposal stuff
        private int m_disposed;
        private double m_rotationAngle;
        private Envelope m_maximumExtent;
        private Envelope m_graphicUpdateEnvelope;
        private bool m_handleCreated;
        private bool m_rotatedText;
        private SnappingEnvironment m_snapEnvironment;

        #endregion

        #region Events

        public event EventHandler IsValidChanged;

        public event ListChangedEventHandler MapLayerCollectionChanged;

        public event EventHandler MapGraphicLayerCollectionChanged;

        public event EventHandler CurrentMapActionChanging;

        public event EventHandler CurrentMapActionChanged;

        public event EventHandler ExtentChanged;

        public event EventHandler LayersDrawingStarted;

        public event EventHandler LayersDrawingCompleted;

        public event EventHandler RotationAngleChanged;

        public event EventHandler<MapPaintEventArgs> Paint;

        public event EventHandler<MapMouseEventArgs> MouseDown;

        public event EventHandler<MapMouseEventArgs> MouseUp;

        public event EventHandler<MapMouseEventArgs> MouseMove;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Map class.
        /// </summary>
        public Map()
        {
            // The delegate is created once so that each BeginInvoke from the drawing thread reuses
            // it.
            m_afterLayerDrawHandler = new AfterLayerDrawHandler(AfterLayerDraw);

            m_refreshOnDataChange = false;
            m_rotatedText = true;
            m_snapEnvironment = new SnappingEnvironment(this);

            m_geometryFlasher = new GeometryFlasher(this);
            m_geometryFlasher.FlashingStarted += OnFlashingStarted;
            m_geometryFlasher.FlashingStopped += OnFlashingStopped;

            m_dataSources = new DataSourceCollection(this);
            m_mapLayers = new MapLayerCollection(this);
            m_mapGraphicLayers = new MapGraphicLayerCollection(this);
            m_mapGraphicLayers.ListChanged += OnMapGraphicLayersListChanged;
            m_mapActions = new MapActionCollection(this);

            //create our events
            m_startThreadedDrawing = new AutoResetEvent(false);
            // Starts signalled, so StopDrawing does not block before any pass has run.
            m_drawingCompleted = new ManualResetEvent(true);
            UseThreadedDrawing = true;
            base.BackColor = Color.White;
            Size = new Size(150, 150);
            m_graphicUpdateEnvelope = new Envelope();
        }

        #endregion

        #region Class Overrides

        protected override void OnHandleCreated(EventArgs eventArgs)
        {
            m_handleCreated = true;
        }

        /// <summary> 
        /// Gets whether the window handle has been created.
        /// </summary>
        public bool IsHandleCreated
        {
            get
            {
                return m_handleCreated;
            }
        }

        public SnappingEnvironment SnappingEnvironment
        {
            get
            {
                return m_snapEnvironment;
            }
            internal set
            {
                if (m_snapEnvironment == value)
                {
                    return;
                }

                m_snapEnvironment = value;
            }
        }

        /// <summary>
        /// Invalidate and refreshes the map.
        /// </summary>
        public override void Refresh()
        {
            if (!InternalIsValid)
            {
                return;
            }

            ResetDrawnScale();
            Redraw(RedrawOptions.MapLayer | RedrawOptions.MapGraphicLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
            DrawContents();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Invalidates the specified map region.
        /// </summary>
        /// <param name="envelope">The map region to invalidate.</param>
        public void Invalidate(Envelope envelope)
        {
            if (!IsValid)
            {
                return;
            }

            if (envelope == null || envelope.IsEmpty)
            {
                Invalidate();
                return;
            }
            // Clips are converted from map units to client pixels; an empty or null envelope
            // repaints everything.
            Rectangle clientEnvelope = ToClient(envelope);
            Invalidate(clientEnvelope);
        }

        /// <summary>
        /// Creates a copy of the Map object as an image.
        /// </summary>
        /// <returns>The new copy of the Map object as an image.</returns>		
        public MapImage GetMapImage()
        {
            // The managed MapImage is created before the native reference is released. A zero
            // pointer from the native copy means no image and gives null.
            IntPtr imagePointer = MobileCoreApi.Map_CreateImageCopy(m_nativeHandle, null, true);
            if (imagePointer == IntPtr.Zero)
            {
                return null;
            }
            MapImage retVal = new MapImage(imagePointer);
            MobileCoreApi.Image_Release(imagePointer);
            return retVal;
        }

        /// <summary>
        /// Creates a copy of the Map object as an image, defining the image region.
        /// </summary>
        /// <param name="rect">The region of the image to copy.</param>
        /// <returns>The new copy of the Map object as an image region.</returns>
        public MapImage GetMapImage(Rectangle rect)
        {
            IntPtr imagePointer = MobileCoreApi.Map_CreateImageCopy(m_nativeHandle, new CoreEnvelope(rect), true);

            if (imagePointer == IntPtr.Zero)
            {
                return null;
            }
            MapImage retVal = new MapImage(imagePointer);
            MobileCoreApi.Image_Release(imagePointer);
            return retVal;
        }

        /// <summary>
        /// Recomputed the drawing packets and repaint the map.
        /// </summary>
        /// <param name="options">RedrawOptions to specify if the map should or should not be redrawn.</param>
        internal void Redraw(RedrawOptions options)
        {
            // Complete is recorded only when all three of its bits are present, because
            // DrawContents checks the whole set to decide on blanking the native render status.
            if ((options & RedrawOptions.Complete) == RedrawOptions.Complete)
                m_redrawOptions |= RedrawOptions.Complete;

            if ((options & RedrawOptions.MapGraphicLayer) == RedrawOptions.MapGraphicLayer)
                m_redrawOptions |= RedrawOptions.MapGraphicLayer;

            if ((options & RedrawOptions.MapLayer) == RedrawOptions.MapLayer)
                m_redrawOptions |= RedrawOptions.MapLayer;

            if ((options & RedrawOptions.MarkAsDirty) == RedrawOptions.MarkAsDirty)
                m_isDirty = true;

            if ((options & RedrawOptions.Invalidate) == RedrawOptions.Invalidate)
            {
                if (InvokeRequired)
                {
                    ThreadStart ts = () =>
                    {
                        Invalidate();
                    };
                    BeginInvoke(ts);
                }
                else
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the current cached size of the map.
        /// </summary>
        /// <returns>The current cached size of the map.</returns>
        internal System.Drawing.Size GetImageSize()
        {
            Size retVal = Size.Empty;

            if (InternalIsValid)
            {
                MobileCoreApi.Map_QuerySize(m_nativeHandle, ref retVal);
            }

            return retVal;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Occurs when the size of the control changes.
        /// </summary>
        /// <param name="e">The EventArgs.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            //Resize events can fire while designing. For this reason, we need to know whether we are in design mode so we
            //don't execute any C# code that will attempt to access unmanaged resources and cause the .NET Runtime to fail
            //while in design mode.
            if (DesignMode)
            {
                return;
            }

            if (m_nativeHandle != IntPtr.Zero)
            {
				// A true result from the native resize means the view changed. The next paint then
				// shows the resized image even before the thread reports progress.
				Size clientSizeFinal = this.ClientSize;
				if (MobileCoreApi.Map_SetSize(m_nativeHandle, ref clientSizeFinal))
                {
                    m_resized = true;
                    OnExtentChanged();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_suspendDrawing)
            {
                return;
            }

            // Without a native map and spatial reference, a placeholder text is shown. With a
            // designer Site it shows the site name, otherwise Text. Paint subscribers are still
            // raised with the plain Graphics.
            if (!InternalIsValid)
            {
                m_isDirty = false;
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                string textToRender;
                if(Site != null)
                {
                    textToRender = string.Format(CultureInfo.InvariantCulture, "ESRI ArcGIS Mobile\n\r{0}", Site.Name);
                }
                else
                {
                    textToRender = Text;
                }

                if (!string.IsNullOrEmpty(textToRender))
                {
                    e.Graphics.DrawString(textToRender, Font, new SolidBrush(ForeColor), ClientRectangle, format);
                }
                OnPaint(new MapPaintEventArgs(e.Graphics, e.ClipRectangle, false));
                return;
            }

            int renderProgress;
            lock (m_renderProgressLock)
            {
                renderProgress = m_renderProgress;
            }

            // A frame can be copied to the screen once any layer has been reported, or just after
            // a resize. While the thread has shown nothing yet, the clip area is only recorded.
            bool drawComplete = (renderProgress >= 0 || m_resized);
            if (m_isDirty)
            {
                DrawContents();
                // With threaded drawing, the pass just started has nothing on screen yet, so this
                // paint is postponed unless a resize already changed the image.
                drawComplete = (!UseThreadedDrawing || m_resized);
            }

            m_resized = false;
            if (!drawComplete)
            {
                // The unpainted area is kept so that a view-only AfterLayerDraw can invalidate
                // just this region later.
                m_graphicUpdateEnvelope.Union(ToMap(e.ClipRectangle));
                return;
            }

            IntPtr backingStoreHandle = IntPtr.Zero;

            if (Paint != null)
            {
                using (Display display = new Display(this))
                {
                    // When Paint subscribers exist, they draw onto an offscreen Display that is
                    // then copied to the screen. The flag tells them whether some layers are still
                    // outstanding.
                    OnPaint(new MapPaintEventArgs(display, e.ClipRectangle, renderProgress < MapLayers.Count));
                    OutputDisplayObject(display, e);
                }
            }
            else 
            {
                Point p = Point.Empty;
                // The HDC must be released before the Graphics object is used again. GetHdc locks
                // the Graphics until ReleaseHdc is called.
                backingStoreHandle = e.Graphics.GetHdc();
                MobileCoreApi.Map_DrawOffscreenImage(m_nativeHandle, backingStoreHandle, ref p, new CoreEnvelope(e.ClipRectangle));
                e.Graphics.ReleaseHdc(backingStoreHandle);
            }
        }

        private static void OutputDisplayObject(Display display, PaintEventArgs paintEventArgs)
        {
            //output map
            IntPtr dcHandle = paintEventArgs.Graphics.GetHdc();
            WindowsApi.BitBlt(dcHandle,
							  paintEventArgs.ClipRectangle.Left,
							  paintEventArgs.ClipRectangle.Top,
							  paintEventArgs.ClipRectangle.Width,
							  paintEventArgs.ClipRectangle.Height,
							  display.Handle,
							  paintEventArgs.ClipRectangle.Left,
							  paintEventArgs.ClipRectangle.Top,
							  (uint)WindowsApi.BitBltRop.SRCCOPY);
            paintEventArgs.Graphics.ReleaseHdc(dcHandle);
        }

        internal void OutputDisplayObject(Display display)
        {
            IntPtr dcHandle = WindowsApi.GetDC(Handle);
            WindowsApi.BitBlt(dcHandle,
							  0,
							  0,
							  display.OffscreenImage.Width,
							  display.OffscreenImage.Height,
							  display.Handle,
							  0,
							  0,
							  (uint)WindowsApi.BitBltRop.SRCCOPY);
            WindowsApi.ReleaseDC(Handle, dcHandle);
        }

        private void OnPaint(MapPaintEventArgs e)
        {
            if (Paint != null)
            {
                Paint(this, e);
            }
        }

        /// <summary>
        /// Background erasing is skipped while the map is valid, because the native image covers
        /// the whole clip area and erasing would cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (InternalIsValid)
            {
                return;
            }
            
            base.OnPaintBackground(pevent);
        }

        private void SetDrawingLayer(MapLayer drawingLayer)
        {
            lock (m_mapLayers)
            {
             m_drawingLayer = drawingLayer;
            }
        }

        /// <summary>
        /// Starts a new render pass. It always cancels and waits for any running pass first. Flags
        /// that Redraw collected in m_redrawOptions decide whether the native image is blanked and
        /// the backing store cleared, and they are then consumed.
        /// </summary>
        private void DrawContents()
        {
            if (!InternalIsValid)
            {
                return;
            }

            m_isDirty = false;
            // Blocks until the background thread signals m_drawingCompleted, so only one pass ever
            // writes the native image at a time.
            StopDrawing();
            if ((m_redrawOptions & RedrawOptions.Complete) == RedrawOptions.Complete)
            {
                MobileCoreApi.Map_SetRenderStatus(m_nativeHandle, (int)RenderProgress.Blank);
            }
            if ((m_redrawOptions & RedrawOptions.MapLayer) == RedrawOptions.MapLayer)
            {
                ClearBackingStoreBitmap();
                // -1 means no layer is on screen yet, which holds back painting in OnPaint until
                // the thread reports progress.
                m_renderProgress = -1;
            }
            m_redrawOptions = RedrawOptions.None;

            // Must be cleared after StopDrawing returns, or the new pass would see the cancel flag
            // at once and stop.
            DrawingCancelled = false;
            if (UseThreadedDrawing)
            {
                // tell the rendering thread to wake up and draw
                m_drawingCompleted.Reset();
                m_startThreadedDrawing.Set();
                OnLayersDrawingStarted();
            }
            else
            {
                DrawContentsDirect();
            }
        }

        /// <summary>
        /// Draws on the calling thread when threaded drawing is off. It follows the same order as
        /// the thread: visible layers from last to first, then labels, then graphic layers into one
        /// overlay. It cannot be cancelled.
        /// </summary>
        private void DrawContentsDirect()
        {
            OnLayersDrawingStarted();

            // render map layers (bottom to top)
            for (int i = m_mapLayers.Count - 1; i >= 0; i--)
            {
         			if (m_mapLayers[i].Visible)
            {
				                    m_mapLayers[i].Draw();
				            }
            }

            MobileCoreApi.Map_SetRenderStatus(m_nativeHandle, (int)RenderProgress.Finished);
            using (Display labelDisplay = new Display(this))
            {
                using (LabelTracker labelTracker = new LabelTracker())
                {
                    foreach (MapLabelClass mapLabelClass in MapLabelClasses)
                    {
                        if (!mapLabelClass.MapLayer.Visible || !mapLabelClass.Visible)
                        {
                            // Don't label this layer because it shouldn't be showing
                            continue;
                        }
                        mapLabelClass.LabelClass.DrawLabels(labelDisplay,
                                                            labelTracker,
                                                            null,  //visual handler not supported yet.
                                                            mapLabelClass.MapLayer.DisplayExpression);
                    }
                } // using( labelTracker )

                // Draw the Graphic Layers
                for (int i = m_mapGraphicLayers.Count - 1; i >= 0; i--)
                {
                    MapGraphicLayer mapGraphicLayer = m_mapGraphicLayers[i];
                    if (mapGraphicLayer.Visible)
                    {
                        mapGraphicLayer.Draw(labelDisplay);
                    }
                }

                m_renderProgress = m_mapLayers.Count;
                MobileCoreApi.Map_SetExtendedImage(m_nativeHandle, labelDisplay.OffscreenImage.CoreImage);
            } // using( labelDisplay )

            OnLayersDrawingCompleted();
        }

        /// <summary>
        /// Body of the background drawing thread. It waits on m_startThreadedDrawing, draws visible
        /// map layers (last in the collection first), then labels and graphic layers, and publishes
        /// progress through m_renderProgress. Only m_exitDrawingThread ends the loop, so shutdown
        /// has to set that flag and then signal the event.
        /// </summary>
        private void DrawContentsThreadProc()
        {
            while (true)
            {
                m_startThreadedDrawing.WaitOne();
                if (m_exitDrawingThread)
                {
                    break;
                }

                bool drawingCancelled = false;
                bool drawComplete = false;
                bool viewOnly = true;
                int drawingProgress = m_mapLayers.Count - 1;
                // When the native map already holds a full render, the layer pass is skipped and
                // only labels and graphic layers are redrawn. viewOnly stays true and
                // drawingProgress starts at Count - 1, so the final increment still reaches Count.
                if (MobileCoreApi.Map_GetRenderStatus(m_nativeHandle) != RenderStatus.Full)
                {
                    viewOnly = false;
                    // drawingProgress starts at -1 and is increased once per layer, hidden ones
                    // included, so it always equals the number of layers walked minus one. With 3
                    // layers it goes 0, 1, 2, and the label step later raises it to 3, which
                    // equals MapLayers.Count.
                    drawingProgress = -1;
                    // render map layers (front to back)
                    for (int i = m_mapLayers.Count - 1; i >= 0; i--)
                    {
                        drawingProgress++;
                        if (!m_mapLayers[i].Visible)
                        {
                            continue;
                        }

                        drawComplete = true;
                        // Records the layer being drawn under the m_mapLayers lock, so that
                        // StopDrawing(MapLayer) on another thread can compare collection indexes
                        // against it.
                        SetDrawingLayer(m_mapLayers[i]);
                        m_mapLayers[i].Draw();
                        // Cancellation is checked after each layer, so a cancel stops only between
                        // layers unless the layer's own Draw checks the native cancel flag.
                        drawingCancelled = DrawingCancelled;
                        if (drawingCancelled)
                        {
                            break;
                        }

                        lock (m_renderProgressLock)
                        {
                            m_renderProgress = drawingProgress;
                        }

                        // Asks the UI thread to show partial results only when the next layer down
                        // is going to redraw. This avoids an extra invalidate when nothing new
                        // would appear.
                        if (i > 0 && m_mapLayers[i - 1].WillRedraw())
                        {
                            BeginInvoke(
                                m_afterLayerDrawHandler,
                                new object[] { drawingProgress, viewOnly });
                        }
                    }
                }
                SetDrawingLayer(null);

                // This is false only when drawing was cancelled after at least one visible layer
                // was drawn. In that case AfterLayerDraw gets -2, which still raises
                // LayersDrawingCompleted but does not report a layer index.
                bool lastLayerDrawComplete = (!drawingCancelled || !drawComplete);
                // A cancelled pass leaves the native status Blank, so the next pass redraws every
                // layer instead of trusting a partial image.
                MobileCoreApi.Map_SetRenderStatus(m_nativeHandle, drawingCancelled ? (int)RenderProgress.Blank : (int)RenderProgress.Finished);

                try
                {
                    if (drawingCancelled)
                    {
                        // Leaving through continue still runs the finally block. That block
                        // reports progress and sets m_drawingCompleted, which StopDrawing waits
                        // on, so removing the finally would deadlock StopDrawing.
                        continue;
                    }
                    // Clears the previous label and graphic overlay before the new one is built,
                    // so no stale labels are composited while this pass runs.
                    MobileCoreApi.Map_SetExtendedImage(m_nativeHandle, IntPtr.Zero);
                    using (Display labelDisplay = new Display(this))
                    {
                        using (LabelTracker labelTracker = new LabelTracker())
                        {
                            foreach (MapLabelClass mapLabelClass in MapLabelClasses)
                            {
                                drawingCancelled = DrawingCancelled;
                                if (drawingCancelled)
                                {
                                    break;
                                }
                                if (!mapLabelClass.MapLayer.Visible || !mapLabelClass.Visible)
                                {
                                    // Don't label this layer because it shouldn't be showing
                                    continue;
                                }
                                mapLabelClass.LabelClass.DrawLabels(labelDisplay,
                                                                    labelTracker,
                                                                    null,  //visual handler not supported yet.
                                                                    mapLabelClass.MapLayer.DisplayExpression);
                            }
                        } // using( labelTracker )

                        // Draw the Graphic Layers
                        for (int i = m_mapGraphicLayers.Count - 1; i >= 0; i--)
                        {
                            drawingCancelled = DrawingCancelled;
                            if (drawingCancelled)
                            {
                                break;
                            }
                            MapGraphicLayer mapGraphicLayer = m_mapGraphicLayers[i];
                            if (mapGraphicLayer.Visible)
                            {
                                mapGraphicLayer.Draw(labelDisplay);
                            }
                        }

                        if (!drawingCancelled)
                        {
                            // Moves progress past the last layer index to mean labels and graphics
                            // are done. AfterLayerDraw treats a value equal to MapLayers.Count as
                            // complete.
                            drawingProgress++;
                            MobileCoreApi.Map_SetExtendedImage(m_nativeHandle, labelDisplay.OffscreenImage.CoreImage);
                        }
                    } // using( labelDisplay )
                }
                finally
                {
                    lock (m_renderProgressLock)
                    {
                        m_renderProgress = drawingProgress;
                    } // lock
                    // Progress is marshalled to the UI thread, because AfterLayerDraw invalidates
                    // and updates the control.
                    BeginInvoke(
                        m_afterLayerDrawHandler,
                        new object[] { (lastLayerDrawComplete) ? drawingProgress : -2, viewOnly });

                    // Must be set last and always, because StopDrawing blocks on this event until
                    // the pass has fully ended.
                    m_drawingCompleted.Set();
                } // try / finally
            } // while( !m_exitDrawingThread )
        }


        //Since we are scaling and invalidating portions of the map there's nothing really preventing
        //the map from scaling and invalidating parts of the map that don't have their content drawn yet.
        //(For example, if you call PanFromCurrent with huge numbers and it causes a lot of unpainted
        //portions to be invalidated and thus causes the map to draw them). What we need to do is store
        //the last layerIndex written to the screen and if we don't invalidate out of the range from
        //getting out of sync.
        private void AfterLayerDraw(int layerIndex, bool graphicLayersOnly)
        {
            if (layerIndex >= m_layerDrawnIndex && !DrawingCancelled)
            {
                m_layerDrawnIndex = layerIndex;
                // In a view-only pass, only the area collected in m_graphicUpdateEnvelope is
                // repainted instead of the whole control.
                if (graphicLayersOnly)
                {
                    Invalidate(ToClient(m_graphicUpdateEnvelope));
                }
                else
                {
                    Invalidate();
                }
                m_graphicUpdateEnvelope.SetEmpty();
                Update();
            }
            // -2 is the cancelled-after-drawing marker set in DrawContentsThreadProc. Either value
            // ends the pass from the subscriber's point of view.
            if (layerIndex == m_mapLayers.Count || layerIndex == -2)
            {
                OnLayersDrawingCompleted();
            }
        }

        internal bool DrawingCancelled
        {
            get
            {
                return m_drawingCancelled;
            }
            set
            {
                m_drawingCancelled = value;
                if (InternalIsValid)
                {
                    MobileCoreApi.Map_SetDrawingCanceled(m_nativeHandle, m_drawingCancelled);
                }
            }
        }

        /// <summary>
        /// Also cancels the current pass, and sets m_layerDrawnIndex back so AfterLayerDraw accepts
        /// progress from the next pass starting at index 0.
        /// </summary>
        private void ResetDrawnScale()
        {
            DrawingCancelled = true;
            m_layerDrawnIndex = -1;
        }

        /// <summary>
        /// Returns true even without a native map. Once a native map exists, it blocks the caller
        /// until the current pass has ended.
        /// </summary>
        internal bool StopDrawing()
        {
            if (m_nativeHandle == IntPtr.Zero)
            {
                return true;
            }
            DrawingCancelled = true;
            m_drawingCompleted.WaitOne();
            return true;
        }

        /// <summary>
        /// Cancels the running pass only when the changed layer is at or after the one being drawn
        /// in collection order. Those layers are drawn later or now, while earlier-index layers are
        /// already on screen. It returns false when no cancel happened, and callers then skip the
        /// redraw. Passing null always cancels.
        /// </summary>
        internal bool StopDrawing(MapLayer layer)
        {
            if (!InternalIsValid || !UseThreadedDrawing || DrawingCancelled)
            {
                return false;
            }

            if (layer == null)
            {
                return StopDrawing();
            }

            bool laterLayer = false;
            lock (m_mapLayers)
            {
                // A null drawing layer means the layer pass is over (labels or idle), so any layer
                // change needs a new pass.
                if (m_drawingLayer == null)
                {
                    laterLayer = true;
                }
                else
                {
                    int drawingLayerIndex = m_mapLayers.IndexOf(m_drawingLayer);
                    int changingLayerIndex = m_mapLayers.IndexOf(layer);

                    if (changingLayerIndex >= drawingLayerIndex)
                    {
                        laterLayer = true;
                    }
                }
            }

            return laterLayer && StopDrawing();
        }

        internal void ClearBackingStoreBitmap()
        {
            if (m_nativeHandle == IntPtr.Zero)
            {
                return;
            }
            MobileCoreApi.Map_Clear(m_nativeHandle);
        }

        protected override void OnClick(EventArgs e)
        {
            try
            {
                if (!Focused)
                {
                    Focus();
                }
            }
            finally
            {
                base.OnClick(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            if (CurrentMapAction == null) { return; }
            CurrentMapAction.OnDoubleClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (MouseDown == null && CurrentMapAction == null)
            {
                return;
            }

            MapMouseEventArgs mouseEventArgs = new MapMouseEventArgs(e.Button, -1, e.X, e.Y, -1, ToMap(e.X, e.Y));
            if (CurrentMapAction != null)
            {
                CurrentMapAction.OnMouseDown(mouseEventArgs);
            }

            if (MouseDown != null)
            {
                MouseDown(this, mouseEventArgs);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (MouseMove == null && CurrentMapAction == null)
            {
                return;
            }

            MapMouseEventArgs mouseEventArgs = new MapMouseEventArgs(e.Button, -1, e.X, e.Y, -1, ToMap(e.X, e.Y));
            if (CurrentMapAction != null)
            {
                CurrentMapAction.OnMouseMove(mouseEventArgs);
            }

            if (MouseMove != null)
            {
                MouseMove(this, mouseEventArgs);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp == null && CurrentMapAction == null)
            {
                return;
            }

            MapMouseEventArgs mouseEventArgs = new MapMouseEventArgs(e.Button, -1, e.X, e.Y, -1, ToMap(e.X, e.Y));
            if (CurrentMapAction != null)
            {
                CurrentMapAction.OnMouseUp(mouseEventArgs);
            }

            if (MouseUp != null)
            {
                MouseUp(this, mouseEventArgs);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (CurrentMapAction != null) {
                CurrentMapAction.OnKeyDown(e);
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (CurrentMapAction != null) {
                CurrentMapAction.OnKeyPress(e);
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (CurrentMapAction != null) {
                CurrentMapAction.OnKeyUp(e);
            }
            base.OnKeyUp(e);
        }

        private void OnMapGraphicLayersListChanged(object sender, ListChangedEventArgs e)
        {
            Redraw(RedrawOptions.MapGraphicLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
            OnMapGraphicLayerCollectionChanged();
        }

        /// <summary>
        /// Keeps CurrentMapActionIndex pointing at the same action. The first added action becomes
        /// current, removing an earlier item shifts the index down, and clearing or resetting the
        /// list selects none.
        /// </summary>
        internal void OnMapActionsListChanged(ListChangedType changeType, int index)
        {
            switch (changeType)
            {
                case ListChangedType.ItemAdded:
                    if (CurrentMapActionIndex < 0)
                    {
                        CurrentMapActionIndex = 0;
                    }
                    break;
                case ListChangedType.ItemDeleted:
                    if (MapActions.Count == 0 && CurrentMapActionIndex != -1)
                    {
                        CurrentMapActionIndex = -1;
                    }
                    if (index < CurrentMapActionIndex)
                    {
                        CurrentMapActionIndex -= 1;
                    }
                    break;
                case ListChangedType.Reset:
                    CurrentMapActionIndex = -1;
                    break;
            }
        }

        /// <summary>
        /// Can arrive from any thread and is re-posted to the UI thread. Changes outside the
        /// rotated view extent are ignored. Graphic changes redraw only the graphic overlay for the
        /// changed envelope, not the map layers.
        /// </summary>
        internal void OnMapGraphicLayerDataChanged(object sender, DataChangedEventArgs args)
        {
            if (args == null) { return; }

            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DataChangedEventArgs>(OnMapGraphicLayerDataChanged), new object[] { sender, args });
                return;
            }
            Envelope env = GetRotatedExtent();
            if (env == null) { return; }
            if (!env.Intersects(args.Envelope)) { return; }
            m_graphicUpdateEnvelope.Union(args.Envelope);
            Redraw(RedrawOptions.MapGraphicLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
        }

        internal void OnMapLayerVisibilityChanged()
        {
            ResetDrawnScale();
            Redraw(RedrawOptions.MapLayer | RedrawOptions.MapGraphicLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
        }

		/// <summary>
		/// Same thread and extent filtering as graphic data changes, then a full layer redraw. With
		/// threaded drawing, a change to a layer that is already on screen behind the current pass
		/// causes no redraw.
		/// </summary>
		internal void OnMapLayerDataChanged(object sender, DataChangedEventArgs args)
		{
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DataChangedEventArgs>(OnMapLayerDataChanged), new object[] { sender, args });
                return;
            }

            // The null check comes after the re-post, so a null args is dropped on the UI thread.
            if (args == null) { return; }
            Envelope env = GetRotatedExtent();
            if (env == null) { return; }
            if (!env.Intersects(args.Envelope)) { return; }
            MapLayer mapLayer = sender as MapLayer;
            if (mapLayer == null) { return; }
            if (UseThreadedDrawing && !StopDrawing(mapLayer)) { return; }
            Redraw(RedrawOptions.MapLayer | RedrawOptions.MapGraphicLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
		}

        /// <summary>
        /// Any layer list change resets the drawn state and label classes, which are rebuilt lazily
        /// by MapLabelClasses. The native partial redraw is enabled only if every layer supports
        /// it. The collection event is raised even when the map is not valid.
        /// </summary>
        internal void OnMapLayerListChanged(ListChangedEventArgs e)
        {
            OnMapLayerVisibilityChanged();

            m_mapLabelClasses = null;
            try
            {
                if (!IsValid)
                {
                    return;
                }

                bool supportPartialRedraw = true;
                foreach (MapLayer mapLayer in m_mapLayers)
                {
                    if (!mapLayer.SupportPartialRedraw)
                    {
                        supportPartialRedraw = false;
                        break;
                    }
                }
                MobileCoreApi.Map_SetOptimizedRedraw(NativeHandle, supportPartialRedraw);
            }
            finally
            {
                OnMapLayerCollectionChanged(e);
            }
        }

        private void OnMapLayerCollectionChanged(ListChangedEventArgs e)
        {
            if (MapLayerCollectionChanged != null)
            {
                MapLayerCollectionChanged(this, e);
            }
        }

        private void OnMapGraphicLayerCollectionChanged()
        {
            if (MapGraphicLayerCollectionChanged != null)
            {
                MapGraphicLayerCollectionChanged(this, EventArgs.Empty);
            }
        }

        private void OnLayersDrawingStarted()
        {
            if (LayersDrawingStarted != null)
            {
                LayersDrawingStarted(this, EventArgs.Empty);
            }
        }

        private void OnLayersDrawingCompleted()
        {
            if (LayersDrawingCompleted != null)
            {
                LayersDrawingCompleted(this, EventArgs.Empty);
            }
        }

        private void OnRotationAngleChanged()
        {
            // if we're flashing, stop & set is back to normal
            m_geometryFlasher.StopFlashing();
            ResetDrawnScale();
            m_viewPolygon = null;
            Redraw(RedrawOptions.MapLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
            if (RotationAngleChanged != null)
            {
                RotationAngleChanged(this, EventArgs.Empty);
            }
        }

        private void OnIsValidChanged()
        {
            if (IsValidChanged != null)
            {
                IsValidChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Every view change stops flashing, because flashed shapes would be drawn at old screen
        /// positions. It also reads back the native scale, because pan, resize and SetExtent change
        /// it indirectly, and it drops the cached view polygon.
        /// </summary>
        internal void OnExtentChanged()
        {
            // if we're flashing, then stop & set is back to normal
            m_geometryFlasher.StopFlashing();
            ResetDrawnScale();
            if (InternalIsValid)
            {
                MobileCoreApi.Map_QueryScale(m_nativeHandle, ref m_scale);
            }

            m_viewPolygon = null;
            Redraw(RedrawOptions.MapLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
            if (ExtentChanged != null && InternalIsValid)
            {
                ExtentChanged(this, EventArgs.Empty);
            } // if( ... )
        }


        /// <summary>
        /// Flashing turns off data-change refresh and keeps the previous setting in
        /// m_flashRefreshSave, so OnFlashingStopped can restore it. Only the refresh flag is turned
        /// off; the native image cache setting is left as it is.
        /// </summary>
        private void OnFlashingStarted(object sender, EventArgs eventArgs)
        {
            m_flashRefreshSave = RefreshOnDataChange;
            // Set the refresh option based on the flash
            m_refreshOnDataChange = false;
            MobileCoreApi.Map_SetRefreshEnabled(m_nativeHandle, m_refreshOnDataChange);
        }

        private void OnFlashingStopped(object sender, EventArgs eventArgs)
        {
            m_refreshOnDataChange = m_flashRefreshSave;
            MobileCoreApi.Map_SetRefreshEnabled(m_nativeHandle, m_refreshOnDataChange);
        }

        /// <summary>
        /// Stops and joins the drawing thread before the handle goes, because the thread posts
        /// AfterLayerDraw with BeginInvoke, which needs a window handle.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                UseThreadedDrawing = false;
            }
            finally
            {
                base.OnHandleDestroyed(e);
            }
        }

        #endregion

        #region Public Properties and Methods

        /// <summary>
        /// Gets or sets the background color for the map control.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                if (BackColor != value)
                {
                    if (m_nativeHandle != IntPtr.Zero)
                    {
						MobileCoreApi.Map_SetBackgroundColor(m_nativeHandle, new MobileCoreApi.CoreColor(value));
                    }

                    ResetDrawnScale();
                    base.BackColor = value;
                    Redraw(RedrawOptions.MapLayer | RedrawOptions.MapGraphicLayer | RedrawOptions.Invalidate | RedrawOptions.MarkAsDirty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the map action that is currently being used.
        /// </summary>
        public int CurrentMapActionIndex
        {
            get
            {
                return m_currentMapActionIndex;
            }
            // Order matters. Subscribers to CurrentMapActionChanging see the old action, the old
            // action is deactivated before the index moves, and the new action is active only
            // while the map is valid. Valid range is -1 (none) to MapActions.Count - 1.
            set
            {
                if (value == m_currentMapActionIndex)
                {
                    return;
                }

                // -1 means no current action; any other value must index into MapActions.
                if (value < -1 || value >= MapActions.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (CurrentMapActionChanging != null)
                {
                    CurrentMapActionChanging(this, EventArgs.Empty);
                }

                if (CurrentMapAction != null)
                {
                    CurrentMapAction.Active = false;
                }
                m_currentMapActionIndex = value;
                if (CurrentMapAction != null)
                {
                    CurrentMapAction.Active = IsValid;
                }

                if (CurrentMapActionChanged != null)
                {
                    CurrentMapActionChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the map action that is currently being used.
        /// </summary>
        public MapAction CurrentMapAction
        {
            get
            {
                if (m_currentMapActionIndex < 0 || m_currentMapActionIndex >= MapActions.Count)
                {
                    return null;
                }

                return MapActions[m_currentMapActionIndex];
            }
            set
            {
                //Clear the current map action
                if (value == null)
                {
                    CurrentMapActionIndex = -1;
                    return;
                }

                // An action can belong to only one map. An action with no map is added to this
                // map's MapActions and then selected.
                if (value != null && value.Map != null && value.Map != this)
                {
                    throw new InvalidOperationException(Properties.Resources.InvalidOperationException_MapActionAlreadyAttachedToMap);
                }

                //Set the map action based on the object
                int index = MapActions.IndexOf(value);
                if (index < 0)
                {
                    MapActions.Add(value);
                    index = MapActions.IndexOf(value);
                }
                CurrentMapActionIndex = index;
            }
        }

        /// <summary>
        /// Gets the spatial reference of the map.
        /// </summary>
        /// <returns>The spatial reference of the map.</returns>
        public SpatialReference SpatialReference
        {
            get { return m_spatialReference; }
        }

        /// <summary>
        /// Gets the unit of the map's spatial reference.
        /// </summary>
        /// <returns>The unit of the spatial reference, or null when there is none.</returns>
        public Unit Unit
        {
            get
            {
                if (m_spatialReference != null)
                {
                    return m_spatialReference.Unit;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the DataSourceCollection object.
        /// </summary>
        /// <returns>The DataSourceCollection object.</returns>
        public DataSourceCollection DataSources
        {
            get { return m_dataSources; }
        }

        /// <summary>
        /// Gets whether the map needs to be redrawn.
        /// </summary>
        internal bool Dirty
        {
            get { return m_isDirty; }
        }

        /// <summary>
        /// Gets the map extent.
        /// </summary>
        public Envelope GetExtent()
        {
            if (!InternalIsValid)
            {
                return null;
            }

            Envelope retVal = new Envelope();
            MobileCoreApi.Map_QueryCurrentExtent(m_nativeHandle, retVal);
            return retVal;
        }

        /// <summary>
        /// Pans the map a specified distance, in pixels.
        /// </summary>
        /// <param name="dx">The horizontal pan distance.</param>
        /// <param name="dy">The vertical pan distance.</param>
        public void Pan(int dx, int dy)
        {
            if (!InternalIsValid || (dx == 0 && dy == 0))
            {
                return;
            }

            // A false result means the view did not move, so only a repaint happens and no
            // extent-changed work is done.
            if (MobileCoreApi.Map_Pan(m_nativeHandle, dx, dy))
            {
                OnExtentChanged();
            }
            else
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Sets the extent of the current map view.
        /// </summary>
        /// <param name="extent">The extent of the current map view.</param>
        public void SetExtent(Envelope extent)
        {
            if (!InternalIsValid)
            {
                return;
            }

            if (extent == null)
            {
                throw new ArgumentNullException("extent");
            }

            if (MobileCoreApi.Map_SetCurrentExtent(m_nativeHandle, extent))
            {
                OnExtentChanged();
            }
            else
            {
                Invalidate();
            }
        } // SetExtent(Envelope)

        /// <summary>
        /// Gets the maximum extent, a combination of the extents of all map layers.
        /// </summary>
        public Envelope GetFullExtent()
        {
            if (m_mapLayers == null)
            {
                return null;
            }
            return m_mapLayers.GetFullExtent();
        }

        /// <summary>
        /// Sets the maximum extent, a combination of the extents of all map layers.
        /// </summary>
        /// <param name="extent">The new maximum extent.</param>
        /// <remarks>Use this overload if you wish to change the maximum extent
        /// of the map. For example, if you are using a DeferredMapDataTable as
        /// a map layer, you can call this overload to write the new extent for
        /// that DeferredMapDataTable.</remarks>
        public void SetFullExtent(Envelope extent)
        {
            if (!InternalIsValid)
            {
                return;
            }

            if (extent == null)
            {
                throw new ArgumentNullException("extent");
            }

            m_maximumExtent = extent;
            MobileCoreApi.Map_SetFullExtent(NativeHandle, m_maximumExtent);
        }

        internal bool DesignMode
        {
            get
            {
				return false;
            }
        }

        /// <summary>
        /// Determines whether the map is valid.
        /// </summary>
        /// <returns>True if the map is valid or false if the oppisite is true.</returns>
        internal bool InternalIsValid
        {
            // Used for drawing and conversions. It needs both a native map and a spatial
            // reference. IsValid differs: it follows the flag set in Initialize and cleared in
            // Reset.
            get { return m_nativeHandle != IntPtr.Zero && m_spatialReference != null; }
        }

        /// <summary>
        /// Determines whether the map is valid.
        /// </summary>
        /// <returns>True if the map is valid or false if the oppisite is true.</returns>
        public bool IsValid
        {
            get { return m_nativeHandle != IntPtr.Zero && m_isValid; }
            private set
            {
                if (m_isValid == value)
                {
                    return;
                }

                m_isValid = value;
                if (CurrentMapAction != null)
                {
                    CurrentMapAction.Active = m_isValid;
                }

                OnIsValidChanged();
            }
        }

        /// <summary>
        /// Gets the MapLayerCollection object.
        /// </summary>
        /// <returns>The MapLayerCollection object.</returns>
        public MapLayerCollection MapLayers
        {
            get { return m_mapLayers; }
        }


        /// <summary>
        /// Gets the MapLabelClassCollection object.
        /// </summary>
        /// <returns>The MapLabelClassCollection object.</returns>
        public ESRI.ArcGIS.Mobile.MapLabelClassCollection MapLabelClasses
        {
            get
            {
                if (m_mapLabelClasses == null)
                {
                    m_mapLabelClasses = new MapLabelClassCollection(this);
                }
                return m_mapLabelClasses;
            }
        }

        /// <summary>
        /// Gets the GraphicLayerCollection object.
        /// </summary>
        /// <returns>The GraphicLayerCollection object.</returns>
        public MapGraphicLayerCollection MapGraphicLayers
        {
            get { return m_mapGraphicLayers; }
        }

        /// <summary>
        /// Gets the MapActionCollection object.
        /// </summary>
        /// <returns>The MapActionCollection object.</returns>
        public MapActionCollection MapActions
        {
            get { return m_mapActions; }
        }

        /// <summary>
        /// Gets the native handle of C-API Map object. This access
        /// is only valid in managed code context.
        /// </summary> 
        /// <returns>The native handle of the Map object.</returns>
        internal IntPtr NativeHandle
        {
            get { return m_nativeHandle; }
        }

        /// <summary>
        /// Returns the map view extent as a polygon. 
        /// </summary> 
        /// <returns>The map view extent as a polygon.</returns>
        public Polygon GetViewExtent()
        {
            // Built lazily from the unrotated extent and cached until the next extent change. With
            // rotation, each corner is rotated about the view centre, then 0.5 is added in map
            // units.
            if (m_viewPolygon == null)
            {
                Envelope extent = GetExtent();

                CoordinateCollection cc = extent.GetCoordinateCollection();

                if (RotationAngle != 0)
                {
                    Coordinate viewCenter = extent.GetCenter();
                    // Degrees to radians, for example 90 degrees gives pi/2, with sin 1 and cos 0.
                    double dtheta = RotationAngle * System.Math.PI / 180.0;
                    double sinTheta = System.Math.Sin(dtheta);
                    double cosTheta = System.Math.Cos(dtheta);

                    for (int i = 0; i < cc.Count; i++)
                    {
                        double dx = (cc[i].X - viewCenter.X);
                        double dy = (cc[i].Y - viewCenter.Y);

                        cc[i].X = (double)(cosTheta * dx - sinTheta * dy + 0.5 + viewCenter.X);

                        cc[i].Y = (double)(cosTheta * dy + sinTheta * dx + 0.5 + viewCenter.Y);
                    }
                }
                m_viewPolygon = new Polygon(cc);
            }
            return m_viewPolygon;
        }

        /// <summary>
        /// Gets the box containing the current rotated map view extent.
        /// </summary>
        /// <returns>The box containing the current rotated map view extent.</returns>
        public Envelope GetRotatedExtent()
        {
            if (!InternalIsValid)
            {
                return null;
            }

            Envelope retVal = new Envelope();
            MobileCoreApi.Map_QueryRotatedExtent(m_nativeHandle, retVal);
            return retVal;
        }


        /// <summary>
        /// Gets or sets the rotation angle for the map.
        /// </summary>
        /// <returns>The value of the rotation angle for the map in degrees.</returns>
        public double RotationAngle
        {
            get { return m_rotationAngle; }
            set
            {
                // The new angle is stored even without a native map. Initialize applies
                // m_rotationAngle when the map is created.
                if (value != m_rotationAngle)
                {
                    m_rotationAngle = value;

                    if (InternalIsValid)
                    {
                        MobileCoreApi.Map_SetRotationAngle(m_nativeHandle, ref m_rotationAngle);
                    }

                    OnRotationAngleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visible text of the map.
        /// </summary>
        /// <returns>The visible text of the map.</returns>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Gets or sets the scale for the map.
        /// </summary>
        /// <returns>The value of the scale for the map.</returns>
        public double Scale
        {
            get { return m_scale; }
            set
            {
                if (value != m_scale)
                {
                    // Stored before a native map exists so that Initialize applies it, because
                    // only a positive m_scale is pushed there. OnExtentChanged then reads back the
                    // scale the native map actually uses, which may differ from the value set.
                    m_scale = value;
                    if (InternalIsValid)
                    {
                        MobileCoreApi.Map_SetScale(m_nativeHandle, ref m_scale);
                    }

                    OnExtentChanged();
                }
            }
        }


        /// <summary>
        /// Gets the maximum extent of the map control.
        /// </summary>
        /// <returns>The extent of the map control.</returns>
        public Envelope MaximumExtent
        {
            get { return m_maximumExtent; }
        }

        /// <summary>
        /// Specifies whether to draw the map on a separate thread.  If true, the map will be rendered in a seperate thread.
        /// </summary>
        public bool UseThreadedDrawing
        {
            get
            {
                return (m_drawingThread != null);
            }

            // Setting true starts one background thread that waits for DrawContents. Setting false
            // cancels the current pass, raises the thread's priority so it exits quickly, wakes it
            // so it sees m_exitDrawingThread, and joins it. Threaded mode is whether that thread
            // exists.
            set
            {
                if (value)
                {
                    if (m_drawingThread == null)
                    {
                        m_exitDrawingThread = false;
                        m_drawingThread = new Thread(new ThreadStart(this.DrawContentsThreadProc));
                        m_drawingThread.Name = "Map Drawing Thread";
                        m_drawingThread.Start();
                    }
                }
                else
                {
                    if (m_drawingThread != null)
                    {
                        StopDrawing();
                        m_exitDrawingThread = true;
                        m_drawingThread.Priority = ThreadPriority.Highest;
                        m_startThreadedDrawing.Set();
                        m_drawingThread.Join();
                        m_drawingThread = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether text will be drawn using rotated text characters in 
        /// the map.  When this value is set to true, text will be rotated
        /// character by character based on the text placement angle for each
        /// character.  This will allow text to follow curved feature text boundaries more closely.
        /// NOTE, if performance is crucial (or if you're not rotating your map) you can
        /// set this value to false which will draw NON-rotated text character-by-character
        /// instead of as a set of words and placed accordingly.
        /// </summary>
        public bool UseRotatedTextCharacters
        {
            get
            {
                return m_rotatedText;
            }
            set
            {
                if (m_nativeHandle != IntPtr.Zero)
                {
                    MobileCoreApi.Map_SetUseRotatedText(m_nativeHandle, value);
                    // The stored value is read back from the native map, so the property shows
                    // what the native side accepted. Before a native map exists, the value is only
                    // stored and applied in Initialize.
                    m_rotatedText = MobileCoreApi.Map_GetUseRotatedText(m_nativeHandle);
                } // if( ... )
                else
                {
                    m_rotatedText = value;
                } // else
            }
        }

        /// <summary>
        /// Gets or sets whether the map should refresh when its data changes.
        /// </summary>
        public bool RefreshOnDataChange
        {
            get
            {
                return m_refreshOnDataChange;
            }
            set
            {
                m_refreshOnDataChange = value;
                if (InternalIsValid)
                {
                    // The native image cache and the refresh flag are always turned on or off
                    // together here.
                    MobileCoreApi.Map_SetImageCacheEnabled(m_nativeHandle, m_refreshOnDataChange);
                    MobileCoreApi.Map_SetRefreshEnabled(m_nativeHandle, m_refreshOnDataChange);
                }
            }
        }

        /// <summary>
        /// Flashes the geometry with the given pen and brush
        ///
        /// </summary>
        /// <param name="pen">Pen used to draw polygon and polyline objects</param>
        /// <param name="brush">Brush used to fill polygon objects</param>
        /// <param name="pointSize">Size of the point *if the geometry is a point*</param>
        /// <param name="delay">delay (in milliseconds) between each flashing of the geometry</param>
        /// <param name="count">how many times should flashing happen (-1 = indefinitely)</param>
        /// <param name="geometry">the geometry to be flashed</param>
        public void FlashGeometry(
                    Pen pen,
                    SolidBrush brush,
                    int pointSize,
                    int delay,
                    int count,
                    ESRI.ArcGIS.Mobile.Geometries.IGeometry geometry)
        {
            IGeometry []geometryArray = new IGeometry[1] { geometry };
            FlashGeometry(pen, brush, pointSize, delay, count, geometryArray);
        }

        /// <summary>
        /// Flashes the geometry array with the given pen and brush
        /// </summary>
        /// <param name="brush">Brush used to fill polygon objects</param>
        /// <param name="count">how many times should flashing happen (-1 = indefinitely)</param>
        /// <param name="delay">delay (in milliseconds) between each flashing of the geometry</param>
        /// <param name="geometryArray">the geometry to be flashed</param>
        /// <param name="pen">Pen used to draw polygon and polyline objects</param>
        /// <param name="pointSize">Size of the point *if the geometry is a point*</param>
        public void FlashGeometry(Pen pen, SolidBrush brush, int pointSize, int delay, int count, IGeometry []geometryArray)
        {
            m_geometryFlasher.Flash(pen, brush, pointSize, delay, count, geometryArray);
        }


        /// <summary>
        /// Specify whether the Map should continue drawing asynchronously. The painting 
        /// occurs on the paint thread.  Set to true to suspend drawing to the map.  Set to false
        /// to resume drawing to the map.
        /// </summary>
        public bool SuspendDrawing
        {
            get { return m_suspendDrawing; }
            set
            {
                // Suspending only lowers the thread's priority and stops OnPaint; any pass already
                // running goes on drawing.
                if (m_drawingThread != null)
                {
                    m_drawingThread.Priority = value ? ThreadPriority.BelowNormal : ThreadPriority.Normal;
                }

                m_suspendDrawing = value;
            }
        }

        /// <summary>
        /// Specify the desired X and Y offset to the background image from the current position of the cache. 
        /// </summary>
        /// <param name="xOffset">The desired X offset, in pixels.</param>
        /// <param name="yOffset">The desired Y offset, in pixels.</param>
        public void OffsetBackgroundImage(int xOffset, int yOffset)
        {
            if (!InternalIsValid)
            {
                return;
            }

            // Copies the cached image straight to the window at an offset, skipping a render. This
            // gives quick visual feedback while panning.
            IntPtr dcHandle = WindowsApi.GetDC(Handle);
            if (dcHandle != IntPtr.Zero)
            {
                Point p = new Point(xOffset, yOffset);
                MobileCoreApi.Map_DrawOffscreenImage(m_nativeHandle, dcHandle, ref p, null);
                WindowsApi.ReleaseDC(Handle, dcHandle);
            }
        }

        /// <summary>
        /// Centers the map at the specified location.
        /// </summary>
        /// <param name="location">The location to be located in the center of the map.</param>
        public void CenterAt(Coordinate location)
        {
            if (location == null)
            {
                return;
            }

            if (!InternalIsValid)
            {
                return;
            }

            Envelope extent = GetExtent();
            extent.CenterAt(location.X, location.Y);
            SetExtent(extent);
        }

        /// <summary>
        /// Transforms a point from the screen coordinate system to the map coordinate system.
        /// </summary>
        /// <param name="x">X-coordinate to transform.</param>
        /// <param name="y">Y-coordinate to transform.</param>
        /// <returns>The transformed point.</returns>
        public Coordinate ToMap(int x, int y)
        {
            Point clientPoint = new Point(x, y);
            return ToMap(clientPoint);
        }

        /// <summary>
        /// Transforms a point from the screen coordinate system to the map coordinate system.
        /// </summary>
        /// <param name="screenPoint">The point to transform.</param>
        /// <returns>The transformed point.</returns>
        public Coordinate ToMap(Point screenPoint)
        {
            if (!InternalIsValid)
            {
                return null;
            }

            double mapX = 0d;
            double mapY = 0d;
            MobileCoreApi.Map_ConvertPointToMap(m_nativeHandle, ref mapX, ref mapY, ref screenPoint);

            Coordinate retVal = new Coordinate(mapX, mapY);
            return retVal;
        }

        /// <summary>
        /// Transforms a rectangle from the screen coordinate system to the map coordinate system.
        /// </summary>
        /// <param name="rectangle">The rectangle to transform.</param>
        /// <returns>The transformed rectangle.</returns>
        public Envelope ToMap(Rectangle rectangle)
        {
            if (!InternalIsValid)
            {
                return null;
            }

            Envelope mapRect = new Envelope();

            // An empty client rectangle gives an empty envelope with no native call.
            if (rectangle.IsEmpty)
            {
                return mapRect;
            }

            MobileCoreApi.Map_ConvertRectToMap(m_nativeHandle, mapRect, new CoreEnvelope(rectangle), true);
            return mapRect;
        }

        /// <summary>
        /// Transforms a distance from the screen coordinate system to the map coordinate system.
        /// </summary>
        /// <param name="screenDistance">The distance to transform.</param>
        /// <returns>The transformed distance.</returns>
        public double ToMap(int screenDistance)
        {
            // NaN marks an invalid map, because any real distance could be a valid result.
            if (!InternalIsValid)
            {
                return double.NaN;
            }

            double mapDistance = 0;
            MobileCoreApi.Map_ConvertDistanceToMap(m_nativeHandle, ref mapDistance, screenDistance);
            return mapDistance;
        }

        /// <summary>
        /// Converts a Coordinate to a Point
        /// </summary>
        /// <param name="mapCoordinate">Coordinate to convert to client dimensions.</param>
        /// <returns>Client dimensions of point.</returns>
        public Point ToClient(Coordinate mapCoordinate)
        {
            if (mapCoordinate == null)
            {
                return Point.Empty;
            }

            if (!InternalIsValid || mapCoordinate.IsEmpty)
            {
                return Point.Empty;
            }

            double mapX = mapCoordinate.X;
            double mapY = mapCoordinate.Y;
            Point retVal = new Point();
            MobileCoreApi.Map_ConvertPointToScreen(m_nativeHandle, ref retVal, ref mapX, ref mapY);
            return retVal;
        }

        /// <summary>
        /// Converts an Envelope to a rectangle.
        /// </summary>
        /// <param name="extent">Envelope to convert to client dimensions.</param>
        /// <returns>Client dimensions of rectangle.</returns>
        public Rectangle ToClient(Envelope extent)
        {
            if (extent == null)
            {
                throw new ArgumentNullException("extent");
            }

            if ((!InternalIsValid) || (extent.IsEmpty))
            {
                return Rectangle.Empty;
            }

            CoreEnvelope retVal = new CoreEnvelope();
            //Default behavior is to roundout the rectangle.
            MobileCoreApi.Map_ConvertRectToScreen(m_nativeHandle, retVal, extent, true);
            return (new Rectangle(retVal.MinX, retVal.MinY, retVal.Width, retVal.Height));
        }

        /// <summary>
        /// Converts a distance of Map units to Client units.
        /// </summary>
        /// <param name="mapDistance">Coordinate to convert to client dimensions.</param>
        /// <returns>Client dimensions of distance.</returns>
        public int ToClient(double mapDistance)
        {
            // -1 marks an invalid map, because a screen distance is never negative.
            if (!InternalIsValid)
            {
                return -1;
            }

            return MobileCoreApi.Map_ConvertDistanceToScreen(m_nativeHandle, ref mapDistance);
        }

        /// <summary>
        /// Returns the Dots-Per-Inch of the display.
        /// </summary>
        public int Dpi
        {
            get
            {
                // A fixed 96 DPI is used when the designer site is in design mode, so the native
                // DPI query is never reached there.
                if (this.Site != null && this.Site.DesignMode)
                {
                    return 96; //Desktop DPI
				}
				return MobileCoreApi.GetDPI();
			}
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Initializes the map with the spatial data specified.
        /// </summary>
        /// <param name="spatialData">The ISpatialData object that, when specified, intializes the map.</param>
        /// <returns>True when successfully initialized the map control.</returns>
        internal bool Initialize(ISpatialData spatialData)
        {
            if (m_nativeHandle != IntPtr.Zero)
            {
                ValidateSpatialReference(spatialData);
                return false;
            }

            //if we don't have any data to put in this map, just leave it in limbo
            if (spatialData == null)
            {
                return false;
            }

            if (spatialData.SpatialReference == null)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidSpatialDataSpatialReference);
            }

            try
            {
                // Load maximum extent from the spatial data.
                this.m_maximumExtent = spatialData.GetExtent();
                this.m_spatialReference = spatialData.SpatialReference;

                double inchUnitFactor = m_spatialReference.Unit.InchUnitFactor;
                Size clientSize = ClientSize;

				m_nativeHandle = MobileCoreApi.Map_Create(ref clientSize, m_maximumExtent, ref inchUnitFactor);

                MobileCoreApi.Map_SetRotationAngle(m_nativeHandle, ref m_rotationAngle);
                MobileCoreApi.Map_SetImageCacheEnabled(m_nativeHandle, m_refreshOnDataChange);
                MobileCoreApi.Map_SetRefreshEnabled(m_nativeHandle, m_refreshOnDataChange);

				MobileCoreApi.Map_SetBackgroundColor(m_nativeHandle, new MobileCoreApi.CoreColor(BackColor));

                MobileCoreApi.Map_SetCurrentExtent(m_nativeHandle, spatialData.GetInitialExtent());
                if (m_scale > 0.0)
                {
                    MobileCoreApi.Map_SetScale(m_nativeHandle, ref m_scale);
                }
                else
                {
                    MobileCoreApi.Map_QueryScale(m_nativeHandle, ref m_scale);
                }

                ClearBackingStoreBitmap();

                UseRotatedTextCharacters = m_rotatedText;

                IsValid = true;

            }
            catch (Exception)
            {
                throw;
            }
            return true;

        }

        /// <summary>
        /// Validates the spatial reference of the specified spatial data.
        /// </summary>
        /// <param name="spatialData">The ISpatialData whose spatial reference is being validated.</param>
        private void ValidateSpatialReference(ISpatialData spatialData)
        {
            if (spatialData == null)
            {
                throw new ArgumentNullException("spatialData");
            }

            if (spatialData.SpatialReference == null)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidSpatialDataSpatialReference);
            }
            if (!spatialData.SpatialReference.Equals(SpatialReference))
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_MapSpatialReferenceMismatch);
            }


            // If the spatial references are equal, then at least grow the maximum extent
            // so that every subsequently loaded Map Data source will have a chance of
            // actually being drawn.
            m_maximumExtent.Union(spatialData.GetExtent());

            SetFullExtent(m_maximumExtent);
        }

        /// <summary>
        /// Resets the previously created map.
        /// </summary>
        internal void Reset()
        {
            if (m_nativeHandle == IntPtr.Zero)
            {
                return;
            }

            StopDrawing();
            IsValid = false;
            // Clearing the spatial reference makes InternalIsValid false before the native map is
            // deleted.
            m_spatialReference = null;
            m_maximumExtent = null;
            m_rotationAngle = 0.0;
            m_scale = -1;

            MobileCoreApi.Map_Delete(m_nativeHandle);
            m_nativeHandle = IntPtr.Zero;
            return;
        }

        #endregion

        #region Private Utitily Functions

        /// <summary>
        /// Translates a Color to a native color value (BGR)
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        static internal int TranslateColor(Color color)
        {
            // Packs red into the low byte, then green, then blue. For example, pure red (255, 0,
            // 0) gives 0x0000FF and pure blue gives 0xFF0000.
            return (Convert.ToInt32(color.R) | (Convert.ToInt32(color.G) << 8) | (Convert.ToInt32(color.B) << 16));
        }

        #endregion

        #region IDisposable Overrided Members

        /// <summary>
        /// Disposes of the resources (other than memory) used by the Map.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Compares 1 with 1, so this only reads m_disposed. Once the flag is set, a repeat
            // call only passes through to the base class.
            if (Interlocked.CompareExchange(ref m_disposed, 1, 1) == 1)
            {
                base.Dispose( disposing );
                return;
            }

            try
            {
                if (disposing)
                {
                    // make sure the flasher goes away properly
                    if (m_geometryFlasher != null)
                    {
                        m_geometryFlasher.FlashingStarted -= OnFlashingStarted;
                        m_geometryFlasher.FlashingStopped -= OnFlashingStopped;
                        m_geometryFlasher.Dispose();
                        m_geometryFlasher = null;
                    }
                    // The thread is stopped before layers are cleared and the wait handles closed,
                    // because the thread uses all of them.
                    UseThreadedDrawing = false;
                    if (m_mapLayers != null)
                    {
                        m_mapLayers.Clear();
                    }

                    m_startThreadedDrawing.Close();
                    m_drawingCompleted.Close();
                }
                if (m_nativeHandle != IntPtr.Zero)
                {
                    MobileCoreApi.Map_Delete(m_nativeHandle);
                }

                m_nativeHandle = IntPtr.Zero;
                Interlocked.Exchange(ref m_disposed, 1);
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
