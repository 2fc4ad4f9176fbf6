using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Represents a sketching tool with a sketch.<para />
    /// This abstract class draws both feedback elements - crosshair or point symbol -, and creates sketch
    /// annotations - segment length and snapping tips.
    /// </summary>
    public abstract class SketchTool : MapAction
    {
        /// <summary>
        /// Transparency values run from Opaque (0) through SemiTransparency (50) to
        /// TotalTransparency (100).
        /// </summary>
        private const int DefaultLineWidth = 2;
        private const int SemiTransparency = 50;
        private const int TotalTransparency = 100;
        private const int Opaque = 0;
        /// <summary>
        /// DefaultTolerance is in pixels. It sets the snap radius when no active snapping
        /// environment exists, and it sets the crosshair arm length.
        /// </summary>
        private const int DefaultTolerance = 10;

        private string m_name;
        private bool m_canDrawFeedback;
        private bool m_usingSnappingEnvironment;
        private SketchGraphicLayer m_sketchGraphicLayer;
        private Geometry m_sketchGeometry;
        private Envelope m_previousFeedbackEnvelope;
        private Coordinate m_feedbackCoordinate;
        private SnappingResult m_snappingResult;
        private Symbol m_feedbackPointSymbol;
        private Symbol m_feedbackLineSymbol;
        private Color m_feedbackTextColor = Color.Black;
        private Font m_feedbackFont;
        private SolidBrush m_feedbackTextBrush;
        private SolidBrush m_feedbackHaloBrush;
        private Color m_feedbackHaloColor = Color.Transparent;
        private int m_lastTick = 0;

        /// <summary>
        /// Initializes a new instance of the SketchTool class.
        /// </summary>
        /// <param name="name"></param>
        protected SketchTool(string name)
            : base(true)
        {
            m_name = name;
            m_snappingResult = new SnappingResult();

            Font = new Font("Tahoma", 8f, FontStyle.Regular);

            // The line symbol is a single square operation with a 2-pixel black outline and a gray
            // fill at SemiTransparency.
            PaintOperation op = new PointPaintOperation(
                Color.Black,
                DefaultLineWidth,
                Opaque,
                Color.Gray,
                SemiTransparency,
                DefaultTolerance,
                PointPaintStyle.Square);

            m_feedbackLineSymbol = new Symbol(op);

            // The point symbol stacks two circles. The first is white and twice the default width
            // (2 << 1 = 4 px). The black 2-pixel circle added after it sits on that white band.
            op = new PointPaintOperation(
                Color.White,
                DefaultLineWidth << 1,
                Opaque,
                Color.White,
                TotalTransparency,
                DefaultTolerance,
                PointPaintStyle.Circle);

            m_feedbackPointSymbol = new Symbol(op);

            op = new PointPaintOperation(
                Color.Black,
                DefaultLineWidth,
                Opaque,
                Color.Black,
                TotalTransparency,
                DefaultTolerance,
                PointPaintStyle.Circle);

            m_feedbackPointSymbol.Add(op);

            // These assignments are what create the text and halo brushes. The colors equal the
            // field initializers, so only the null-brush branch in each setter runs.
            FeedbackTextColor = Color.Black;
            FeedbackHaloColor = Color.Transparent;
        }

        /// <summary>
        /// Gets the first anchor coordinate the feedback line is drawn from.
        /// </summary>
        protected abstract Coordinate GetFirstAnchorCoordinate();

        /// <summary>
        /// Gets the second anchor coordinate the feedback line is drawn from.
        /// </summary>
        protected abstract Coordinate GetSecondAnchorCoordinate();

        #region Dispose pattern

        /// <summary>
        /// Disposes this SketchTool.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose always runs, even if disposing one of the resources throws.
            try
            {
                if (disposing)
                {
                    if (m_feedbackLineSymbol != null)
                    {
                        m_feedbackLineSymbol.Dispose();
                    }
                    m_feedbackLineSymbol = null;

                    if (m_feedbackPointSymbol != null)
                    {
                        m_feedbackPointSymbol.Dispose();
                    }
                    m_feedbackPointSymbol = null;

                    if (m_feedbackTextBrush != null)
                    {
                        m_feedbackTextBrush.Dispose();
                    }
                    m_feedbackTextBrush = null;

                    if (m_feedbackHaloBrush != null)
                    {
                        m_feedbackHaloBrush.Dispose();
                    }
                    m_feedbackHaloBrush = null;

                    if (m_feedbackFont != null)
                    {
                        m_feedbackFont.Dispose();
                    }
                    m_feedbackFont = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        /// <summary>
        /// Gets the name of the current sketch tool that may be displayed as a tooltip by UI components.
        /// </summary>
        public string SketchToolName
        {
            get
            {
                return m_name;
            }
        }

        #region Public Sketch Tool Feedback Properties

        /// <summary>
        /// Gets the symbol used to draw the feedback lines to the anchor coordinates.
        /// </summary>
        public Symbol FeedbackLineSymbol
        {
            get
            {
                return m_feedbackLineSymbol;
            }
        }

        /// <summary>
        /// Gets the symbol used to draw the tolerance feedback circle.
        /// </summary>
        public Symbol FeedbackPointSymbol
        {
            get
            {
                return m_feedbackPointSymbol;
            }
        }

        /// <summary>
        /// Gets or sets the font used for the feedback measurement and description.
        /// </summary>
        public Font Font
        {
            get
            {
                return m_feedbackFont;
            }
            set
            {
                // Assigning the font already held is a no-op. Otherwise the setter would dispose
                // the font it is about to keep.
                if (m_feedbackFont == value)
                {
                    return;
                }

                // The tool owns its font and disposes the previous one on replacement. A font
                // passed in must not be disposed or shared elsewhere.
                if (m_feedbackFont != null)
                {
                    m_feedbackFont.Dispose();
                }

                m_feedbackFont = value;
            }
        }

        /// <summary>
        /// ResetX and ShouldSerializeX are the Windows Forms designer conventions for restoring and
        /// persisting a property's default.
        /// </summary>
        private void ResetFont()
        {
            if (m_feedbackFont != null)
            {
                m_feedbackFont.Dispose();
            }

            m_feedbackFont = new Font("Tahoma", 8f, FontStyle.Regular);
        }

        private bool ShouldSerializeFont()
        {
            Font defaultFont = new Font("Tahoma", 8f, FontStyle.Regular);
            bool result = (m_feedbackFont != defaultFont);
            defaultFont.Dispose();
            return result;
        }

        /// <summary>
        /// Gets or sets the color of the font used for the feedback measurement and description.
        /// </summary>
        public Color FeedbackTextColor
        {
            get
            {
                return m_feedbackTextColor;
            }
            set
            {
                // The brush is created on the first set even when the color is unchanged. This is
                // how the constructor gets a brush for the default black.
                if (m_feedbackTextBrush == null)
                {
                    m_feedbackTextBrush = new SolidBrush(m_feedbackTextColor);
                }

                if (m_feedbackTextColor == value)
                {
                    return;
                }

                m_feedbackTextColor = value;

                // Each real color change replaces and disposes the brush, so drawing never reads a
                // brush with a stale color.
                if (m_feedbackTextBrush != null)
                {
                    m_feedbackTextBrush.Dispose();
                }

                m_feedbackTextBrush = new SolidBrush(m_feedbackTextColor);
            }
        }

        private void ResetFeedbackTextColor()
        {
            FeedbackTextColor = Color.Black;
        }

        private bool ShouldSerializeFeedbackTextColor()
        {
            return (m_feedbackTextColor != Color.Black);
        }

        /// <summary>
        /// Gets or sets the color of the halo around the font used for the feedback measurement and description.
        /// </summary>
        public Color FeedbackHaloColor
        {
            get
            {
                return m_feedbackHaloColor;
            }
            set
            {
                // This is the same first-set brush creation as the text color. The default here is
                // Transparent.
                if (m_feedbackHaloBrush == null)
                {
                    m_feedbackHaloBrush = new SolidBrush(m_feedbackHaloColor);
                }

                if (m_feedbackHaloColor == value)
                {
                    return;
                }

                m_feedbackHaloColor = value;

                if (m_feedbackHaloBrush != null)
                {
                    m_feedbackHaloBrush.Dispose();
                }

                m_feedbackHaloBrush = new SolidBrush(m_feedbackHaloColor);
            }
        }

        private void ResetFeedbackHaloColor()
        {
            FeedbackHaloColor = Color.Transparent;
        }

        private bool ShouldSerializeFeedbackHaloColor()
        {
            return (m_feedbackHaloColor != Color.Transparent);
        }

        #endregion

        #region Tool 's main properties related to the Map and the Sketch

        #region Protected properties specific to descendents

        /// <summary>
        /// Gets or sets a value indicating if the sketch should obey to feedback snapping.
        /// </summary>
        protected bool UseSnappingEnvironment
        {
            get
            {
                return m_usingSnappingEnvironment;
            }
            set
            {
                m_usingSnappingEnvironment = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if the the current location is valid.
        /// </summary>
        protected bool IsValid
        {
            get
            {
                // A valid state needs a map, a sketch layer and a geometry on that layer. Most
                // handlers return early without these.
                return (this.Map != null && this.Map.IsValid && this.SketchGraphicLayer != null
                    && this.SketchGraphicLayer.Geometry != null);
            }
        }

        /// <summary>
        /// Gets the current SketchGraphicLayer.
        /// </summary>
        /// <remarks>
        /// A Map can have one and only one SketchGraphicLayer. If there is more than one
        /// SketchGraphicLayer in the Map.MapGraphicLayers collection, the first
        /// SketchGraphicLayer is returned.
        /// </remarks>
        public SketchGraphicLayer SketchGraphicLayer
        {
            get
            {
                // With no map attached, the cached layer is not reported.
                if (this.Map == null)
                {
                    return null;
                }

                return m_sketchGraphicLayer;
            }
        }

        /// <summary>
        /// Gets the current sketch geometry.
        /// </summary>
        protected Geometry Geometry
        {
            get
            {
                return m_sketchGeometry;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating if the sketch tool feedback may be drawn.
        /// </summary>
        /// <remarks>Typically, the sketching feedback - crosshair, point symbol and segment annotations 
        /// - are only drawn when the sketch tool is active and a SketchGraphicLayer is available.</remarks> 
        protected virtual bool CanDrawFeedback
        {
            get
            {
                return m_canDrawFeedback;
            }
            set
            {
                m_canDrawFeedback = value;
            }
        }

        #endregion

        private void UpdateFeedbackStatus()
        {
            // The flag must be set before invalidating, because InvalidateFeedback returns at once
            // while it is false.
            CanDrawFeedback = (Active && SketchGraphicLayer != null && Map != null);

            // The old feedback area is invalidated first, then the coordinate is recentred, and
            // that step invalidates the new area.
            InvalidateFeedback();
            ResetFeedbackCoordinate();
        }

        /// <summary>
        /// Resets the feedback to the center of the current view - from the control - unless
        /// it cannot be drawn at that location.
        /// </summary>
        protected void ResetFeedbackCoordinate()
        {
            if (!IsValid)
            {
                return;
            }

            if (Active)
            {
                System.Drawing.Point point;
                System.Drawing.Rectangle clientRectangle = this.Map.ClientRectangle;
                // This is the client centre in pixels. For example, a 240 x 320 client gives (120,
                // 160).
                point = new System.Drawing.Point(clientRectangle.Width >> 1, Map.ClientRectangle.Height >> 1);
                FeedbackCoordinate = Map.ToMap(point);
            }
            else
            {
                // An inactive tool drops its coordinate, so no feedback is drawn until it is
                // recentred.
                FeedbackCoordinate = null;
            }
            InvalidateFeedback();
        }

        private void OnSketchGeometrySet(Object sender, EventArgs e)
        {
            // The handler is removed from the old geometry before the new one is taken. Otherwise
            // the old geometry would still trigger repaints.
            if (!ReferenceEquals(m_sketchGeometry, this.SketchGraphicLayer.Geometry) && m_sketchGeometry != null)
            {
                m_sketchGeometry.CurrentCoordinateIndexChanged -= new EventHandler(OnSketchGeometryCurrentCoordinateChanged);
                m_sketchGeometry = null;
            }
            // When the same geometry instance is set again, it keeps its single subscription.
            if (m_sketchGeometry == null)
            {
                m_sketchGeometry = this.SketchGraphicLayer.Geometry;
                if (m_sketchGeometry != null)
                {
                    m_sketchGeometry.CurrentCoordinateIndexChanged += new EventHandler(OnSketchGeometryCurrentCoordinateChanged);
                }
            }
            UpdateFeedbackStatus();
        }

        private void OnSketchGeometryCurrentCoordinateChanged(Object sender, EventArgs e)
        {
            InvalidateFeedback();
        }

        #region Private Event Helper Methods

        /// <summary>
        /// Updates the feedback status when the active state changes.
        /// </summary>
        protected override void OnActiveChanged(bool active)
        {
            // Feedback is updated before the base class raises its own notification.
            UpdateFeedbackStatus();
            base.OnActiveChanged(active);
        }

        /// <summary>
        /// Raises the SetMap event.
        /// </summary>
        /// <param name="map"></param>
        protected override void OnSetMap(Map map)
        {
            // Handlers are removed from the map the tool currently holds before it subscribes to
            // the incoming one. A map switch therefore never leaves two subscriptions.
            if (Map != null)
            {
                Map.MapGraphicLayerCollectionChanged -= new EventHandler(MapGraphicLayersListChanged);
                DetachFromSketchGraphicLayer();
            }

            if (map != null)
            {
                AttachToSketchGraphicLayer(map);

                map.MapGraphicLayerCollectionChanged += new EventHandler(MapGraphicLayersListChanged);
            }

            UpdateFeedbackStatus();
            base.OnSetMap(map);
        }

        private void AttachToSketchGraphicLayer(Map map)
        {
            if (map == null)
            {
                return;
            }
            // Only the first SketchGraphicLayer in the collection is used. When there is none, the
            // tool stays detached and IsValid is false.
            m_sketchGraphicLayer = (SketchGraphicLayer)map.MapGraphicLayers.GetFirstLayerOfType(typeof(SketchGraphicLayer));
            if (m_sketchGraphicLayer == null)
            {
                return;
            }
            m_sketchGeometry = m_sketchGraphicLayer.Geometry;

            m_sketchGraphicLayer.GeometrySet += new EventHandler(OnSketchGeometrySet);
            OnSketchSet(m_sketchGraphicLayer);

            InvalidateFeedback();
        }

        private void DetachFromSketchGraphicLayer()
        {
            if (m_sketchGraphicLayer == null)
            {
                return;
            }

            m_sketchGraphicLayer.GeometrySet -= new EventHandler(OnSketchGeometrySet);
            m_sketchGeometry = null;
            m_sketchGraphicLayer = null;
        }

        private void MapGraphicLayersListChanged(Object sender, EventArgs e)
        {
            // A layer still present in the collection is kept. Only when it was removed does the
            // tool move to the first sketch layer remaining, if any.
            if (m_sketchGraphicLayer != null)
            {
                if (this.Map.MapGraphicLayers.Contains(m_sketchGraphicLayer))
                {
                    return;
                }

                DetachFromSketchGraphicLayer();
            }

            AttachToSketchGraphicLayer(this.Map);
        }

        #endregion

        #region Geometry Helper Methods

        internal void SnapToNearestCoordinate(Coordinate coordinate, ref int partIndex,
            ref int vertexIndex)
        {
            // On an empty or missing geometry the indices are left as the caller passed them and
            // the coordinate is unchanged.
            if (Geometry == null || Geometry.IsEmpty)
            {
                return;
            }
            
            // Calculates the tolerance environment.
            double tolerace;
            // Tolerance is in map units. Without an active snapping environment it is
            // DefaultTolerance pixels converted to map units.
            if (this.Map.SnappingEnvironment == null)
            {
                tolerace = this.Map.ToMap(DefaultTolerance);
            }
            else
            {
                tolerace = this.Map.SnappingEnvironment.Active ? this.Map.SnappingEnvironment.ToleranceInMapUnits : this.Map.ToMap(DefaultTolerance);
            }
            // The threshold is half the squared tolerance. For example, a tolerance of 4 map units
            // gives 8.
            double halfInfiniteTolerance = (Math.Pow(tolerace, 2) * 0.5);

            Coordinate closestPoint = new Coordinate();
            partIndex = -1;
            vertexIndex = -1;
            
            double distance = 0;

            Geometry.GetNearestCoordinate(coordinate, closestPoint, ref partIndex, ref vertexIndex, ref distance);

            // A hit moves the caller's coordinate in place onto the nearest point. A miss resets
            // both indices to -1.
            if (distance <= halfInfiniteTolerance)
            {
                coordinate.Assign(closestPoint);
            }
            else
            {
                partIndex = vertexIndex = -1;
            }
        }

        /// <summary>
        /// Method that snaps the sketch feedback coordinate to its nearest vertex.
        /// </summary>
        protected void SnapToNearestVertex(Coordinate coordinate, ref int partIndex,
            ref int vertexIndex)
        {
            // A null coordinate or empty geometry returns with the indices untouched. Callers
            // should set them to -1 beforehand if they rely on that.
            if (coordinate == null)
            {
                return;
            }

            if (Geometry == null || Geometry.IsEmpty)
            {
                return;
            }

            // Calculates the tolerance environment.
            double tolerance;
            // This uses the same tolerance rule as SnapToNearestCoordinate.
            if (this.Map.SnappingEnvironment == null)
            {
                tolerance = this.Map.ToMap(DefaultTolerance);
            }
            else
            {
                tolerance = this.Map.SnappingEnvironment.Active ? this.Map.SnappingEnvironment.ToleranceInMapUnits : this.Map.ToMap(DefaultTolerance);
            }
            double halfInfiniteToleance = (Math.Pow(tolerance, 2) * 0.5);

            Coordinate point = new Coordinate();
            partIndex = -1;
            vertexIndex = -1;
            // The distance starts at double.MaxValue. A false return from GetNearestVertex leaves
            // both indices at -1 and the coordinate unchanged.
            double distance = double.MaxValue;
            if (!Geometry.GetNearestVertex(coordinate, point, ref partIndex, ref vertexIndex, ref distance))
            {
                return;
            }

            // The threshold is half the squared tolerance. A hit overwrites the coordinate in
            // place.
            if (distance <= halfInfiniteToleance)
            {
                coordinate.Assign(point);
            }
            else
            {
                partIndex = vertexIndex = -1;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the sketching feedback coordinate in map units calculating its
        /// snapping location if there is a SnappingEnvironment.
        /// </summary>
        /// <remarks>
        /// By default, the feedback is located in the center of the
        /// MapControl.
        /// </remarks>
        protected Coordinate FeedbackCoordinate
        {
            get
            {
                return m_feedbackCoordinate;
            }
            set
            {
                // The reference is stored before snapping, so snapping works on the stored
                // instance.
                m_feedbackCoordinate = value;
                if (value == null)
                {
                    return;
                }
                // Snapping runs only when the tool opts in and the environment is active. The
                // result object is shared and later read for the snap tip.
                if (m_usingSnappingEnvironment)
                {
                    SnapFeedbackCoordinate();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the snapping environment is active.
        /// </summary>
        protected bool SnappingEnvironmentActive
        {
            get
            {
                return SnappingEnvironment != null && SnappingEnvironment.Active;
            }
        }

        /// <summary>
        /// Gets the snapping environment.
        /// </summary>
        /// <remarks>This is a convenience method.</remarks>
        protected SnappingEnvironment SnappingEnvironment
        {
            get
            {
                if (Map == null)
                {
                    return null;
                }
                return Map.SnappingEnvironment;
            }
        }

        #region Drawing and Sketch Tool Overrides

        /// <summary>
        /// Performs any additional operations any time the sketch is set or canceled.
        /// </summary>
        /// <param name="sketch"></param>
        /// <remarks>Typically this method is used to add sketching particularities.</remarks>
        protected virtual void OnSketchSet(@SketchGraphicLayer sketch)
        {
            //placeholder to subclass
        }

        /// <summary>
        /// Draws the sketch feedback on the given display.
        /// </summary>
        /// <param name='display'>The display where the feedback and the geometry are drawn.</param>
        /// <param name='useToleranceFeedback'>If true, the tolerance feedback is drawn.</param>
        /// <param name='lineFeedback'>If true, the sketch lines are drawn.</param>
        /// <remarks>Subclasses determine the feedback lines by providing the anchor coordinates.</remarks>
        protected void DrawFeedback(Display display, bool useToleranceFeedback, bool lineFeedback)
        {
            // Validate whether the sketch tool must draw the feedback.
            if (!CanDrawFeedback)
            {
                // The draw flag is checked before the argument, so a null display is ignored while
                // feedback is disabled.
                return;
            }

            // Validate the act parameters.
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }

            // Validate the feedback coordinates.
            if (FeedbackCoordinate == null || FeedbackCoordinate.IsEmpty)
            {
                return;
            }

            // Draw the sketch tool feedback.
            DrawPositionFeedback(display, useToleranceFeedback);

            if (!lineFeedback)
            {
                return;
            }

            if (Geometry == null)
            {
                return;
            }
            // Either anchor may be null. A line is drawn only for each anchor the subclass
            // supplies.
            Coordinate firstAnchorPoint = GetFirstAnchorCoordinate();
            Coordinate secondAnchorPoint = GetSecondAnchorCoordinate();

            if (firstAnchorPoint != null)
            {
                FeedbackLineSymbol.DrawLine(display, firstAnchorPoint, FeedbackCoordinate);
            }

            if (secondAnchorPoint != null)
            {
                FeedbackLineSymbol.DrawLine(display, secondAnchorPoint, FeedbackCoordinate);
            }

            // Draw the sketch tool annotations
            if (Map.SnappingEnvironment.ShowSegmentLength)
            {
                DrawSegmentLength(display);
            }

            if (Map.SnappingEnvironment.ShowTips)
            {
                DrawSnappedTips(display);
            }
        }

        /// <summary>
        /// Invalidates the area of the underlying map control affected by the feedback to trigger the
        /// reconstruction and redrawing of the graphics.
        /// </summary>
        protected void InvalidateFeedback()
        {

            // The early returns inside the try still pass through the finally block. This keeps
            // the previously drawn feedback area invalidated so stale graphics are erased.
            if (!CanDrawFeedback)
            {
                return;
            }
            Envelope updateEnvelope = null;
            try
            {
                // Validate the feedback coordinates.
                if (FeedbackCoordinate == null || FeedbackCoordinate.IsEmpty)
                {
                    return;
                }

                // Calculate the area to update.
                updateEnvelope = GetFeedbackCoordinateEnvelope();

                if (Geometry == null)
                {
                    return;
                }

                // We won't support implicit definition of the last vertex for a multipoint.
                if (Geometry.GeometryType == GeometryType.Multipoint || Geometry.GeometryType == GeometryType.Point)
                {
                    return;
                }

                if (Geometry.CurrentPart == null)
                {
                    return;
                }

                Coordinate firstAnchorPoint = GetFirstAnchorCoordinate();
                Coordinate secondAnchorPoint = GetSecondAnchorCoordinate();

                // The update area is grown to cover the anchor lines drawn to the cursor.
                if (firstAnchorPoint != null)
                {
                    updateEnvelope.Union(firstAnchorPoint);
                }

                if (secondAnchorPoint != null)
                {
                    updateEnvelope.Union(secondAnchorPoint);
                }
            }
            finally
            {

                // Calculates the maximum area affected by the operation.
                Envelope temp;
                // The invalidated area is the union of the previous and current feedback areas, so
                // both the old and new positions repaint.
                if (m_previousFeedbackEnvelope != null)
                {
                    temp = m_previousFeedbackEnvelope;
                }
                else
                {
                    temp = new Envelope();
                }
                temp.Union(updateEnvelope); // a naive implementation, but it works

                // Invalidate the affected area of the Map forcing the map graphic layers to draw their graphics.
                Map.Invalidate(temp);

                // The previous envelope instance is reused and set to the current area, ready for
                // erasing on the next call.
                if (m_previousFeedbackEnvelope != null)
                {
                    m_previousFeedbackEnvelope.Initialize(updateEnvelope);
                }
                else
                {
                    m_previousFeedbackEnvelope = updateEnvelope;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raises the Keydown event.
        /// </summary>
        /// <param name='e'>Key event arguments</param>
        protected override void OnMapKeyDown(System.Windows.Forms.KeyEventArgs e)
        {

            try
            {
                // Determines the acceleration based on the speed with which the user
                // holds the key.
                int speed = System.Environment.TickCount - m_lastTick;
                m_lastTick = System.Environment.TickCount;
                int offset = 1;
                // Key repeats arriving within 150 ms move the cursor 8 pixels instead of 1.
                if (speed < 150)
                {
                    offset = 8;
                }

                // Calculates the current client and Envelope.
                System.Drawing.Rectangle clientRect = Map.ClientRectangle;
                Envelope extent = Map.GetExtent();

                // Set the current client location.
                System.Drawing.Point pt = GetCurrentLocation();

                // Defines the behavior of the arrowkeys based on the key that was pressed.
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        pt.X -= offset;
                        if (pt.X <= clientRect.Left)
                        {
                            // Past the left edge, the view recentres on the old left edge. The
                            // cursor shifts by half the client width to stay over the same map
                            // spot. For example, with width 240 the cursor goes from 0 to 120.
                            extent.CenterAt(extent.MinX, extent.YCenter);
                            Map.SetExtent(extent);
                            pt.X += clientRect.Width >> 1;
                        }
                        break;
                    case Keys.Right:
                        pt.X += offset;
                        if (pt.X >= clientRect.Right)
                        {
                            extent.CenterAt(extent.MaxX, extent.YCenter);
                            Map.SetExtent(extent);
                            pt.X -= clientRect.Width >> 1;
                        }
                        break;
                    case Keys.Up:
                        pt.Y -= offset;
                        if (pt.Y <= clientRect.Top)
                        {
                            extent.CenterAt(extent.XCenter, extent.MaxY);
                            Map.SetExtent(extent);
                            pt.Y += clientRect.Height >> 1;
                        }
                        break;
                    case Keys.Down:
                        pt.Y += offset;
                        if (pt.Y >= clientRect.Bottom)
                        {
                            extent.CenterAt(extent.XCenter, extent.MinY);
                            Map.SetExtent(extent);
                            pt.Y -= clientRect.Height >> 1;
                        }
                        break;
                    default:
                        // Keys other than arrows do nothing here, but the finally block still
                        // passes them to the base class.
                        return;
                }

                // Refresh the image and set the new current location.
                InvalidateFeedback();
                SetCurrentLocation(pt);
                InvalidateFeedback();
            }
            catch (Exception)
            {
            }
            finally
            {
                base.OnMapKeyDown(e);
            }
        }

        #region Snapping Helper Methods

        private void SnapFeedbackCoordinate()
        {
            if (!SnappingEnvironmentActive)
            {
                return;
            }
            SnappingEnvironment.Snap(FeedbackCoordinate, m_snappingResult);
        }

        private System.Drawing.Point GetCurrentLocation()
        {
            if (FeedbackCoordinate == null)
            {
                System.Drawing.Rectangle clientRectangle = this.Map.ClientRectangle;
                return new System.Drawing.Point(clientRectangle.Width >> 1, Map.ClientRectangle.Height >> 1);
            }
            return Map.ToClient(FeedbackCoordinate);
        }

        private void SetCurrentLocation(System.Drawing.Point location)
        {
            FeedbackCoordinate = Map.ToMap(location);
        }

        #endregion

        #region Draw Helper Methods

        private Envelope GetFeedbackCoordinateEnvelope()
        {
            // Shape the Envelope in which the changes take place.
            Envelope updateEnvelope = new Envelope(FeedbackCoordinate);

            // Determine the offset on each side of the point as the max of all symbol sizes.
            int screenDelta = 7;

            // Get the maximum width of the feedback symbols.
            if (Map.SnappingEnvironment.Active)
            {
                if (Map.SnappingEnvironment.ShowToleranceRadius)
                {
                    screenDelta = Map.SnappingEnvironment.ToleranceInClientUnits;
                }
            }

            // Each paint operation adds its fringe and its point size.
            foreach (PaintOperation op in FeedbackPointSymbol)
            {
                screenDelta += op.FringeSize;
                PointPaintOperation pointOp = op as PointPaintOperation;
                if (pointOp != null)
                {
                    screenDelta += pointOp.PointSize;
                }
            }

            // Recalculate the Envelope in map units using half of the max sketch feedback point width.
            double deltaInMapCoordinates = Map.ToMap(screenDelta) * 0.5;
            return updateEnvelope.Resize(deltaInMapCoordinates, deltaInMapCoordinates);
        }

        private void DrawPositionFeedback(Display display, bool useToleranceFeedback)
        {
            // && binds tighter than ||. The tolerance circle is drawn when the active environment
            // shows its radius, or whenever the caller asks for it.
            if (Map.SnappingEnvironment.Active && Map.SnappingEnvironment.ShowToleranceRadius || useToleranceFeedback)
            {
                m_feedbackPointSymbol.DrawPoint(display, FeedbackCoordinate,
                    Map.SnappingEnvironment.ToleranceInClientUnits);
            }
            else
            {
                DrawCrosshairFeedback(display);
            }
        }

        private void DrawCrosshairFeedback(Display display)
        {
            System.Drawing.Graphics graphics = display.Graphics;
            System.Drawing.Point pt = Map.ToClient(FeedbackCoordinate);

            // The 3-pixel white pass goes first and the 1-pixel black line on top. This keeps the
            // crosshair visible on both dark and light backgrounds.
            using (Pen thickPen = new Pen(Color.White, DefaultLineWidth + 1))
            {
                using (Pen regularPen = new Pen(Color.Black, 1))
                {
                    //white outline of the crosshair with a break at the center
                    graphics.DrawLine(thickPen, pt.X - DefaultTolerance, pt.Y, pt.X - 2, pt.Y);
                    graphics.DrawLine(thickPen, pt.X + DefaultTolerance, pt.Y, pt.X + 2, pt.Y);
                    graphics.DrawLine(thickPen, pt.X, pt.Y - DefaultTolerance, pt.X, pt.Y - 2);
                    graphics.DrawLine(thickPen, pt.X, pt.Y + DefaultTolerance, pt.X, pt.Y + 2);

                    //black crosshair drawn on top of the outline
                    graphics.DrawLine(regularPen, pt.X - DefaultTolerance, pt.Y, pt.X - 2, pt.Y);
                    graphics.DrawLine(regularPen, pt.X + DefaultTolerance, pt.Y, pt.X + 2, pt.Y);
                    graphics.DrawLine(regularPen, pt.X, pt.Y - DefaultTolerance, pt.X, pt.Y - 2);
                    graphics.DrawLine(regularPen, pt.X, pt.Y + DefaultTolerance, pt.X, pt.Y + 2);
                }
            }
        }

        /// <summary>
        /// This returns the last vertex of the current part, regardless of CurrentCoordinateIndex.
        /// It returns null for an empty or missing part.
        /// </summary>
        private ESRI.ArcGIS.Mobile.Geometries.Point GetLastCoordinate()
        {
            if (Geometry.CurrentPart == null)
            {
                return null;
            }

            int partCount = Geometry.CurrentPart.Count;
            if (partCount == 0)
            {
                return null;
            }
            return new ESRI.ArcGIS.Mobile.Geometries.Point(Geometry.CurrentPart[partCount - 1]);
        }

        private void DrawSegmentLength(Display display)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }

            // Retrieve the last vertex in the point collection, not the sketch being drawn.
            ESRI.ArcGIS.Mobile.Geometries.Point lastVertex = GetLastCoordinate();
            if (lastVertex == null)
            {
                return;
            }

            // Calculate the distance between the last vertex and the current location.
            ESRI.ArcGIS.Mobile.Geometries.Point point = new ESRI.ArcGIS.Mobile.Geometries.Point(FeedbackCoordinate);

            double distance = lastVertex.Distance(point);

            // Return if the distance is zero.
            if (distance <= 0)
            {
                return;
            }

            // Format the distance string.
            string s = (Map.SnappingEnvironment.SignificantDigits == 0) ?
                distance.ToString("#,##0", NumberFormatInfo.CurrentInfo) :
                distance.ToString("#,##0." + new string('0', Map.SnappingEnvironment.SignificantDigits), NumberFormatInfo.CurrentInfo);

            // Append map unit abbreviation to the distance string.
            s = s + " " + Map.Unit.ToString();

            // Calculate the text location which is a small offset below the current location.
            double delta = Map.SnappingEnvironment.ToleranceInMapUnits * 0.5; // This assumes you're measuring in a planar unit...
            // The label sits half a tolerance below the cursor and is bottom-aligned.
            Coordinate coord = new Coordinate(FeedbackCoordinate.X, FeedbackCoordinate.Y - delta);
            // One pixel in map units is the halo offset.
            delta = Map.ToMap(1);
            // The halo is the text drawn four times, shifted one pixel left, down, right and up,
            // before the main text is drawn over it.
            if (m_feedbackHaloColor != Color.Transparent)
            {
                Coordinate tempCoordinate = new Coordinate();
                tempCoordinate.X = coord.X - delta;
                tempCoordinate.Y = coord.Y;
                display.DrawText(s, m_feedbackFont, m_feedbackHaloBrush, tempCoordinate, TextAlignment.BottomCenter);

                tempCoordinate.X = coord.X;
                tempCoordinate.Y = coord.Y - delta;

                display.DrawText(s, m_feedbackFont, m_feedbackHaloBrush, tempCoordinate, TextAlignment.BottomCenter);

                tempCoordinate.X = coord.X + delta;
                tempCoordinate.Y = coord.Y;

                display.DrawText(s, m_feedbackFont, m_feedbackHaloBrush, tempCoordinate, TextAlignment.BottomCenter);

                tempCoordinate.X = coord.X;
                tempCoordinate.Y = coord.Y + delta;

                display.DrawText(s, m_feedbackFont, m_feedbackHaloBrush, tempCoordinate, TextAlignment.BottomCenter);
            }
            display.DrawText(s, m_feedbackFont, m_feedbackTextBrush, coord, TextAlignment.BottomCenter);
        }

        private void DrawSnappedTips(Display display)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }
            if (m_snappingResult.SnappingType == SnappingType.NoSnap)
            {
                return;
            }

            string tip = GetSnappingTip();
            if (string.IsNullOrEmpty(tip))
            {
                return;
            }

            // The tip goes above the cursor, half a tolerance plus one pixel away and top-aligned,
            // so it does not collide with the length label below.
            double delta = Map.SnappingEnvironment.ToleranceInMapUnits * 0.5 + Map.ToMap(1);
            Coordinate coord = new Coordinate(FeedbackCoordinate.X, FeedbackCoordinate.Y + delta);
            display.DrawText(tip, m_feedbackFont, m_feedbackTextBrush, coord, TextAlignment.TopCenter);
        }

        private string GetSnappingTip()
        {
            if (m_snappingResult.SnappingType == SnappingType.NoSnap)
            {
                return string.Empty;
            }
            IDataSourceMapLayer dataSource = m_snappingResult.SnappingAgent as IDataSourceMapLayer;
            // A snap agent that is not a data source layer gets no tip.
            if (dataSource == null)
            {
                return string.Empty;
            }

            string snapType;
            switch (m_snappingResult.SnappingType)
            {
                case SnappingType.Vertex:
                    snapType = "vertex";
                    break;
                case SnappingType.Edge:
                    snapType = "edge";
                    break;
                // Snap types other than vertex and edge produce the name followed by a trailing
                // space.
                default:
                    snapType = string.Empty;
                    break;
            }
            string delimiter = " ";
            // The agent's own name takes precedence, and the layer name is the fallback.
            if (!string.IsNullOrEmpty(m_snappingResult.SnappingAgent.Name))
            {
                return m_snappingResult.SnappingAgent.Name + delimiter + snapType;
            }
            return dataSource.Layer.Name + delimiter + snapType;
        }

        #endregion // Drawing Helper Methods
    }
}
