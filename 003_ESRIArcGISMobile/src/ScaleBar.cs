/*
 * Draws a scale bar onto a Map control's surface and, while a MobileService synchronizes, animates
 * a progress block inside that bar. The component subscribes to the map's Paint and ExtentChanged
 * events. From the map's scale and units it computes a rounded ground distance (m_roundScale) and
 * the matching pixel width (m_roundedWidth). It then lays out the bar rectangle, captures the map
 * pixels beneath it, and draws the bar, halo, outline and label. The service's
 * SynchronizationStarted and SynchronizationFinished events start and stop a thread-pool timer.
 * Each timer tick slides the progress block and redraws over the captured background on the map's
 * UI thread. The timer redraw depends on m_bitmap and m_drawRectangle, so at least one map paint
 * must happen first. Setting m_mapScale to 0 is the shared signal that forces the width to be
 * recalculated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;

using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Properties;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile
{
  /// <summary>
  /// It is a Component with no window of its own. All of its drawing goes onto the Map assigned to
  /// it.
  /// </summary>
  [DesignerCategory("code")]
  [Designer("ESRI.ArcGIS.Mobile.Designer.ScaleBarDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86")]
  public class ScaleBar : Component
  {
    /// <summary>
    /// These are pixel layout constants used by the layout and drawing code. RoundScale also uses
    /// DefaultProgressPercentageWidth as the step for values below 1.
    /// </summary>
    private const int DefaultMargin = 5;
    private const int DefaultOpaque = 255;
    private const int DefaultPenWidth = 1;
    private const int DefaultHaloPenWidth = 3;
    private const int DefaultBarHeight = 5;
    private const int DefaultProgressPercentageWidth = 25;
    /// <summary>
    /// This is the timer period in milliseconds, handed to System.Threading.Timer in
    /// StartProgressTimer.
    /// </summary>
    private const int DefaultProgressSpeed = 250;
    private const int DefaultWidth = 96;

    private delegate void TimerHandler(Object state);
    /// <summary>
    /// The constructor creates these once so that BeginInvoke from the timer thread can reuse the
    /// same instances.
    /// </summary>
    private delegate void NoArgDelegate();

    /// <summary>
    /// This is the rounded distance, in m_spatialUnit, that the label prints and that sets
    /// m_roundedWidth.
    /// </summary>
    private double m_roundScale;
    /// <summary>
    /// This is a writable clone of the current culture. FormatScaleToString changes its
    /// NumberDecimalDigits without touching the thread's culture.
    /// </summary>
    private CultureInfo m_culturalInfo;
    /// <summary>
    /// This separator is captured once and used by the string-based digit counting helpers.
    /// </summary>
    private String m_decimalSeparator;

    #region Color, Brush, Collection, Pen, Font private members

    private Color m_barColor;
    private SolidBrush m_barBrush;
    private bool m_fixedWidth;
    private Font m_font;
    private Color m_textColor;
    private SolidBrush m_foreBrush;
    private StringBuilder m_scaleText;
    private StringBuilder m_scaleUnitString;
    /// <summary>
    /// This is the last value formatted into m_scaleText. It lets FormatScaleToString skip
    /// rebuilding when nothing has changed.
    /// </summary>
    private double m_currentScaleBarScale;
    private Color m_haloColor;
    private Pen m_haloPen;
    private SolidBrush m_haloBrush;

    #endregion

    /// <summary>
    /// This is the height of the bar plus its label, set by ScaleBarBoundsHeight during layout.
    /// </summary>
    private int m_drawHeight;

    private Map m_map;
    private MobileService m_mobileService;
    private Unit m_mapUnit;
    /// <summary>
    /// This is the map scale from the last width calculation. Setting it to 0 makes the next
    /// CalculateScaleBarWidth recompute, unless the map scale itself is 0.
    /// </summary>
    private double m_mapScale;
    private int m_mapWidth;
    private int m_mapHeight;
    private Color m_outlineBarColor;
    private Pen m_barOutLinePen;
    /// <summary>
    /// This alpha applies to every pen and brush. The value 255 is fully opaque.
    /// </summary>
    private int m_drawAlpha;
    /// <summary>
    /// This is a System.Threading.Timer, so its callbacks run on thread-pool threads rather than
    /// the UI thread.
    /// </summary>
    private Timer m_timer;
    /// <summary>
    /// This rectangle holds the progress block's current bounds in map client coordinates. The
    /// field below it stores the X position it resets to when synchronization finishes.
    /// </summary>
    private Rectangle m_progressRectangle;
    private int m_progressRectangleInitialX;
    /// <summary>
    /// These are the bar bounds in map client coordinates, computed on the last paint.
    /// </summary>
    private Rectangle m_drawRectangle;
    private int m_progressWidthPercentage;
    private int m_progressWidth;
    private int m_progressSpeed;
    private Color m_progressColor;
    private SolidBrush m_progressBrush;
    /// <summary>
    /// This flag sets the bounce direction. True moves the progress block left, false moves it
    /// right.
    /// </summary>
    private bool m_maxProgress;
    /// <summary>
    /// This is the unit system used in the last width calculation. When it differs from
    /// m_unitSystem, the calculation is forced to run even if the scale is unchanged.
    /// </summary>
    private ScaleBarUnitSystem m_drawUnitSystem;
    private ScaleBarUnitSystem m_unitSystem;
    private ScaleBarUnitLabels m_unitLabels;
    private int m_roundedWidth;
    private bool m_drawRectangleChanged;
    /// <summary>
    /// This is true between SynchronizationStarted and SynchronizationFinished. It gates both the
    /// timer work and the drawing of the progress block.
    /// </summary>
    private bool m_requestStartedTriggered;
    /// <summary>
    /// This is the bar rectangle grown by the halo or outline pen. It is the area captured into
    /// m_bitmap.
    /// </summary>
    private Rectangle m_overallRectangle;
    /// <summary>
    /// This holds a copy of the map pixels under m_overallRectangle, taken before the bar is drawn.
    /// Each redraw starts from it.
    /// </summary>
    private Bitmap m_bitmap;
    private NoArgDelegate m_drawScaleBarRectangleDelegate;
    private NoArgDelegate m_clearProgressDelegate;

    #region Property-backing members

    private ScaleBarDisplayPosition m_position = ScaleBarDisplayPosition.TopLeft;
    private int m_barHeight = DefaultBarHeight;
    private Unit m_spatialUnit = Unit.Unknown;
    private bool m_showNumericSeparator = true;
    private bool m_showProgress = true;
    private Unit m_displayScaleBarUnit = Unit.Unknown;
    private ScaleBarUnitLabelPosition m_unitLabelPosition = ScaleBarUnitLabelPosition.Below;
    private int m_barWidth = DefaultWidth;

    #endregion

    /// <summary>
    /// The order here matters. m_drawAlpha must be set before the Reset calls, because those
    /// setters create the brushes and pens lazily from it. Property setters call InvalidateMap,
    /// which does nothing while no map is attached.
    /// </summary>
    public ScaleBar()
    {
      m_font = new Font("Tahoma", 8, FontStyle.Regular);

      // The unit labels are picked from the current region so they match the unit system chosen a
      // few lines below.
      if (RegionInfo.CurrentRegion.IsMetric)
        UnitLabels = new MetricUnitLabels();
      else
        UnitLabels = new USCustomaryUnitLabels();

      m_culturalInfo = CultureInfo.CurrentCulture.Clone() as CultureInfo;
      m_decimalSeparator = m_culturalInfo.NumberFormat.NumberDecimalSeparator;

      // The UnitSystem setter keeps an existing label instance when its type already matches the
      // system, so the labels chosen above survive.
      UnitSystem = RegionInfo.CurrentRegion.IsMetric ? ScaleBarUnitSystem.Metric : ScaleBarUnitSystem.USCustomary;
      m_drawAlpha = DefaultOpaque;

      ResetBarColor();
      ResetOutlineBarColor();
      ResetTextColor();
      ResetHaloColor();
      ResetProgressColor();

      m_scaleText = new StringBuilder();
      m_scaleUnitString = new StringBuilder();
      // The Font setter disposes the font created at the start of the constructor, because this is
      // a different instance.
      Font = new Font("Tahoma", 8, FontStyle.Regular);

      DisplayPosition = ScaleBarDisplayPosition.TopLeft;
      UnitLabelPosition = ScaleBarUnitLabelPosition.Below;

      m_mapUnit = Unit.Unknown;

      Width = DefaultWidth;

      ProgressSpeed = DefaultProgressSpeed;
      ProgressWidth = DefaultProgressPercentageWidth;

      m_drawScaleBarRectangleDelegate = new NoArgDelegate(DrawScaleBarRectangle);
      m_clearProgressDelegate = new NoArgDelegate(ClearProgress);
    }

    #region Bitmap and brush helpers

    /// <summary>
    /// Each of these lazy getters creates its pen or brush on first use, with m_drawAlpha and the
    /// current color field. The color setters afterwards only change the Color of the existing
    /// object.
    /// </summary>
    private Pen HaloPen
    {
      get
      {
        if (m_haloPen == null)
          m_haloPen = PaintOperation.CreatePen(m_drawAlpha, m_haloColor, DefaultHaloPenWidth);

        return m_haloPen;
      }
    }

    private Pen BarOutlinePen
    {
      get
      {
        if (m_barOutLinePen == null)
          m_barOutLinePen = PaintOperation.CreatePen(m_drawAlpha, m_outlineBarColor, DefaultPenWidth);

        return m_barOutLinePen;
      }
    }

    private SolidBrush ProgressBrush
    {
      get
      {
        if (m_progressBrush == null)
          m_progressBrush = PaintOperation.CreateBrush(m_drawAlpha, m_progressColor);

        return m_progressBrush;
      }
    }

    private SolidBrush BarBrush
    {
      get
      {
        if (m_barBrush == null)
          m_barBrush = PaintOperation.CreateBrush(m_drawAlpha, m_barColor);

        return m_barBrush;
      }
    }

    private SolidBrush ForeBrush
    {
      get
      {
        if (m_foreBrush == null)
          m_foreBrush = PaintOperation.CreateBrush(m_drawAlpha, m_textColor);

        return m_foreBrush;
      }
    }

    private SolidBrush HaloBrush
    {
      get
      {
        if (m_haloBrush == null)
          m_haloBrush = PaintOperation.CreateBrush(m_drawAlpha, m_haloColor);

        return m_haloBrush;
      }
    }

    #endregion Bitmap and brush helpers

    /// <summary>
    /// Constructor for Scalebar component
    /// </summary>
    /// <param name="container">Container</param>
    public ScaleBar(IContainer container)
      : this()
    {
      // Adding the component to the container lets the container dispose it along with its other
      // components.
      if (container == null) throw new ArgumentNullException("container");
      container.Add(this);
    }    

    /// <summary>
    /// Bar color.
    /// </summary>
    public Color BarColor
    {
      get { return m_barColor; }
      set
      {
        m_barColor = value;
        BarBrush.Color = PaintOperation.FromArgb(m_drawAlpha, m_barColor);
        InvalidateMap();
      }
    }

    private void ResetBarColor()
    {
      BarColor = SystemColors.ActiveCaption;
    }

    /// <summary>
    /// This Reset and ShouldSerialize pair follows the designer naming convention, which the
    /// property grid and code serializer discover by name. The other pairs below follow the same
    /// pattern.
    /// </summary>
    private bool ShouldSerializeBarColor()
    {
      return m_barColor != SystemColors.ActiveCaption;
    }

    /// <summary>
    /// Indicates where will display the scalebar in the map.
    /// </summary>
    public ScaleBarDisplayPosition DisplayPosition
    {
      get { return m_position; }
      set
      {
        m_position = value;
        InvalidateMap();
      }
    }

    private void ResetDisplayPosition()
    {
      m_position = ScaleBarDisplayPosition.TopLeft;
    }

    private bool ShouldSerializeDisplayPosition()
    {
      return m_position != ScaleBarDisplayPosition.TopLeft;
    }

    /// <summary>
    /// Returns the scalebar width.
    /// </summary>
    public int RoundedWidth
    {
      // This is the pixel length actually drawn. It is 0 until CalculateScaleBarWidth has run
      // against a map, and it is reset to 0 when the map changes.
      get { return m_roundedWidth; }
    }

    /// <summary>
    /// FixedWidth.
    /// </summary>
    [DefaultValue(false)]
    public bool FixedWidth
    {
      get
      {
        return m_fixedWidth;
      }
      set
      {
        // Clearing the cached scale forces the next calculation to run, so switching between
        // rounded and fixed width takes effect without a scale change.
        m_fixedWidth = value;
        m_mapScale = 0;
        InvalidateMap();
      }
    }

    /// <summary>
    /// Font.
    /// </summary>
    public Font Font
    {
      get { return m_font; }
      set
      {
        // Assigning the same instance returns early. Otherwise the dispose below would destroy the
        // font being assigned. Any previous font is disposed because the component owns the font
        // it holds.
        if (m_font == value) return;

        if (m_font != null) m_font.Dispose();
        m_font = value;
        InvalidateMap();
      }
    }

    private void ResetFont()
    {
      if (m_font != null) m_font.Dispose();
      m_font = new Font("Tahoma", 8, System.Drawing.FontStyle.Regular);
    }

    /// <summary>
    /// This builds a temporary default font for the comparison and disposes it in the finally
    /// block, whatever the result.
    /// </summary>
    private bool ShouldSerializeFont()
    {
      Font fontToCompare = new Font("Tahoma", 8, System.Drawing.FontStyle.Regular);
      try
      {
        return (m_font != fontToCompare);
      }
      finally
      {
        fontToCompare.Dispose();
      }
    }

    /// <summary>
    /// Text color.
    /// </summary>
    public Color TextColor
    {
      get { return m_textColor; }
      set
      {
        m_textColor = value;
        ForeBrush.Color = PaintOperation.FromArgb(m_drawAlpha, m_textColor);

        InvalidateMap();
      }
    }

    private void ResetTextColor()
    {
      TextColor = SystemColors.ControlText;
    }

    private bool ShouldSerializeTextColor()
    {
      return m_textColor != SystemColors.ControlText;
    }

    /// <summary>
    /// Halo color.
    /// </summary>
    public Color HaloColor
    {
      get { return m_haloColor; }
      set
      {
        m_haloColor = value;
        HaloPen.Color = PaintOperation.FromArgb(m_drawAlpha, m_haloColor);
        HaloBrush.Color = PaintOperation.FromArgb(m_drawAlpha, m_haloColor);
        InvalidateMap();
      }
    }

    private void ResetHaloColor()
    {
      HaloColor = SystemColors.Control;
    }

    private bool ShouldSerializeHaloColor()
    {
      return m_haloColor != SystemColors.Control;
    }

    /// <summary>
    /// Bar height.
    /// </summary>
    [DefaultValue(DefaultBarHeight)]
    public int Height
    {
      get { return m_barHeight; }
      set
      {
        int height = value;
        // The range check only runs when a map is attached. Without a map, any value is stored,
        // including negative ones.
        if (m_map != null)
        {
          if (height < 0 || height > m_map.Height)
            throw new ArgumentOutOfRangeException("value", Resources.ArgumentOutOfRangeException_InvalidControlHeight);
        }

        m_barHeight = height;
        InvalidateMap();
      }
    }

    #region Map support

    /// <summary>
    /// Paint drives the drawing and ExtentChanged keeps the rounded width current. DetachFromMap
    /// must remove exactly these handlers.
    /// </summary>
    private void AttachToMap()
    {
      if (m_map != null)
      {
        m_map.Paint += OnMapPaint;
        m_map.ExtentChanged += OnExtentChanged;
      }
    }

    private void DetachFromMap()
    {
      if (m_map != null)
      {
        m_map.Paint -= OnMapPaint;
        m_map.ExtentChanged -= OnExtentChanged;
      }
    }

    public Map Map
    {
      get { return m_map; }
      set
      {
        // The cached values are cleared and the old map is invalidated before detaching. The old
        // map then repaints without the bar, and the new map starts from a fresh calculation.
        if (m_map == value) return;

        if (m_map != null)
        {
          m_roundedWidth = 0;
          m_drawUnitSystem = ScaleBarUnitSystem.Metric;
          m_roundScale = 0;
          m_mapScale = 0;
          InvalidateMap();
        }

        // Handlers are removed from the old map before the field changes, so the old map no longer
        // calls into this component.
        DetachFromMap();
        m_map = value;
        AttachToMap();

        if (m_map == null) return;

        InvalidateMap();
      }
    }
    
    #endregion

    #region MobileService Support
    private void AttachToMobileService()
    {
      if (m_mobileService != null)
      {
        m_mobileService.SynchronizationStarted += OnRequestsProcessingStarted;
        m_mobileService.SynchronizationFinished += OnRequestsProcessingFinished;
      }
    }

    private void DetachFromMobileService()
    {
      if (m_mobileService != null)
      {
        m_mobileService.SynchronizationStarted -= OnRequestsProcessingStarted;
        m_mobileService.SynchronizationFinished -= OnRequestsProcessingFinished;
      }
    }

    /// <summary>
    /// Only the service's two synchronization events are used. Without a service, the progress
    /// block never animates.
    /// </summary>
    public MobileService MobileService
    {
      get { return m_mobileService; }
      set
      {
        if (m_mobileService == value) return;

        DetachFromMobileService();
        m_mobileService = value;
        AttachToMobileService();
      }
    }
    #endregion

    /// <summary>
    /// Outline bar border color.
    /// </summary>
    public Color OutlineBarColor
    {
      get { return m_outlineBarColor; }
      set
      {
        m_outlineBarColor = value;
        BarOutlinePen.Color = PaintOperation.FromArgb(m_drawAlpha, m_outlineBarColor);
        InvalidateMap();
      }
    }

    private void ResetOutlineBarColor()
    {
      OutlineBarColor = SystemColors.ActiveBorder;
    }

    private bool ShouldSerializeOutlineBarColor()
    {
      return m_outlineBarColor != SystemColors.ActiveBorder;
    }

    /// <summary>
    /// Enable/disable progress. Default value is true.
    /// </summary>
    [DefaultValue(true)]
    public bool ShowProgress
    {
      get { return m_showProgress; }
      set
      {
        m_showProgress = value;

        // With no service or no valid map, only the flag is stored. It takes effect on the next
        // paint or synchronization.
        if (m_mobileService == null || m_map == null || !m_map.IsValid)
          return;

        if (m_showProgress)
        {
          // If no progress rectangle exists yet but the bar has been laid out, it is built from
          // the last draw rectangle before the timer starts.
          if (m_progressRectangle.IsEmpty && !m_drawRectangle.IsEmpty)
            ProgressRectangle(m_drawRectangle);

          StartProgressTimer();
        }
        else
        {
          // Stopping the timer and invalidating the whole map lets the next paint redraw the bar
          // without the progress block.
          StopProgressTimer();
          m_map.Invalidate();
        }
      }
    }

    /// <summary>
    /// Progress width percentage. Default value is 25.
    /// </summary>
    [DefaultValue(DefaultProgressPercentageWidth)]
    public int ProgressWidth
    {
      get { return m_progressWidthPercentage; }
      set
      {
        // This is a percentage of the bar width with no range check. It is used the next time
        // ProgressRectangle runs. For example, a 96 px bar at 25 gives 96 * 25 / 100 = 24 px.
        int width = value;
        m_progressWidthPercentage = width;
      }
    }

    /// <summary>
    /// Progress Speed. Default value is 250.
    /// </summary>
    [DefaultValue(DefaultProgressSpeed)]
    public int ProgressSpeed
    {
      get { return m_progressSpeed; }
      set
      {
        // Values below 1 are clamped to 1 ms. A running timer keeps its old period, because
        // StartProgressTimer reuses an existing timer.
        m_progressSpeed = value;
        if (m_progressSpeed < 1)
          m_progressSpeed = 1;
      }
    }

    /// <summary>
    /// Progress color.
    /// </summary>
    public Color ProgressColor
    {
      get { return m_progressColor; }
      set
      {
        m_progressColor = value;
        ProgressBrush.Color = PaintOperation.FromArgb(m_drawAlpha, m_progressColor);
        InvalidateMap();
      }
    }

    private void ResetProgressColor()
    {
      ProgressColor = SystemColors.Info;
    }

    private bool ShouldSerializeProgressColor()
    {
      return m_progressColor != SystemColors.Info;
    }

    /// <summary>
    /// SpatialUnit.
    /// </summary>
    public Unit SpatialUnit
    {
      // This is the display unit chosen by the last width calculation, such as kilometres or feet.
      // It is Unknown until then.
      get { return m_spatialUnit; }
    }

    /// <summary>
    /// ShowNumericSeparator.
    /// </summary>
    [DefaultValue(true)]
    public bool ShowNumericSeparator
    {
      get { return m_showNumericSeparator; }
      set
      {
        m_showNumericSeparator = value;
        InvalidateMap();
      }
    }

    /// <summary>
    /// Types of unit system as Centimeters or Inches.
    /// </summary>
    public ScaleBarUnitSystem UnitSystem
    {
      get { return m_unitSystem; }
      set
      {
        if (m_unitSystem == value)
          return;

        m_unitSystem = value;
        if (m_unitSystem == ScaleBarUnitSystem.USCustomary)
        {
          // The existing label object is kept when its exact runtime type matches the new system.
          // A subclass, or a label set of the other system, is replaced by a new default instance.
          if (m_unitLabels == null || m_unitLabels.GetType() != typeof(USCustomaryUnitLabels))
            m_unitLabels = new USCustomaryUnitLabels();
          UnitLabels = m_unitLabels as USCustomaryUnitLabels;
        }
        else
        {
          if (m_unitLabels == null || m_unitLabels.GetType() != typeof(MetricUnitLabels))
            m_unitLabels = new MetricUnitLabels();
          UnitLabels = m_unitLabels as MetricUnitLabels;
        }
        InvalidateMap();
      }
    }

    private void ResetUnitSystem()
    {
      UnitSystem = RegionInfo.CurrentRegion.IsMetric ? ScaleBarUnitSystem.Metric : ScaleBarUnitSystem.USCustomary;
    }

    private bool ShouldSerializeUnitSystem()
    {
      return !(m_unitSystem == (RegionInfo.CurrentRegion.IsMetric ? ScaleBarUnitSystem.Metric : ScaleBarUnitSystem.USCustomary));
    }

    /// <summary>
    /// Determines where will display the unit label; above the bar, below the bar or inside the bar.
    /// </summary>
    public ScaleBarUnitLabelPosition UnitLabelPosition
    {
      get { return m_unitLabelPosition; }
      set
      {
        m_unitLabelPosition = value;
        InvalidateMap();
      }
    }

    private void ResetUnitLabelPosition()
    {
      m_unitLabelPosition = ScaleBarUnitLabelPosition.Below;
    }

    private bool ShouldSerializeUnitLabelPosition()
    {
      return m_unitLabelPosition != ScaleBarUnitLabelPosition.Below;
    }

    /// <summary>
    /// Unit labels.
    /// </summary>
    public ScaleBarUnitLabels UnitLabels
    {
      get { return m_unitLabels; }
      set
      {
        // This only replaces the labels. It does not change UnitSystem, so the label set and the
        // chosen units can disagree.
        m_unitLabels = value;
        InvalidateMap();
      }
    }

    /// <summary>
    /// Width of the bar in pixels. Default value is 96.
    /// </summary>
    [DefaultValue(DefaultWidth)]
    public int Width
    {
      get { return m_barWidth; }
      set
      {
        int width = value;
        // Like Height, the width is only range-checked when a map is attached. Changing it clears
        // the cached scale so the rounded width is recomputed.
        if (m_map != null)
        {
          if (width < 0 || width > m_map.Width)
            throw new ArgumentOutOfRangeException("value", Resources.ArgumentOutOfRangeException_InvalidControlWidth);
        }

        m_barWidth = width;
        m_mapScale = 0;
        InvalidateMap();
      }
    }

    /// <summary>
    /// Timer callbacks use the map, so the timer is disposed before the map and service handlers
    /// are detached. Each pen, brush and the font is disposed and its field cleared.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (disposing)
        {
          #region clean-up for Timer object

          if (m_timer != null)
            m_timer.Dispose();
          #endregion

          DetachFromMap();
          m_map = null;

          DetachFromMobileService();
          m_mobileService = null;

          if (m_barBrush != null) m_barBrush.Dispose(); m_barBrush = null;
          if (m_barOutLinePen != null) m_barOutLinePen.Dispose(); m_barOutLinePen = null;
          if (m_haloPen != null) m_haloPen.Dispose(); m_haloPen = null;
          if (m_foreBrush != null) m_foreBrush.Dispose(); m_foreBrush = null;
          if (m_progressBrush != null) m_progressBrush.Dispose(); m_progressBrush = null;
          if (m_haloBrush != null) m_haloBrush.Dispose(); m_haloBrush = null;

          if (m_font != null) m_font.Dispose(); m_font = null;
        }
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    private void InvalidateMap()
    {
      if (m_map != null) m_map.Invalidate();
    }

    /// <summary>
    /// The paint path runs in this order: recompute the width, skip very small scales, lay out the
    /// bar, replace the captured background, then draw the bar and the text. The background capture
    /// must come before any drawing, so that later progress redraws have an image without the bar.
    /// </summary>
    private void OnMapPaint(object sender, MapPaintEventArgs e)
    {
      if (m_map == null || !m_map.InternalIsValid || e.Display == null)
        return;

      //this will also set m_mapScale
      CalculateScaleBarWidth();

      // Scales below 0.1 are not drawn. The timer and the synchronization handlers use the same
      // cutoff.
      if (m_map.Scale < 0.1)
        return;

      m_drawRectangle = ScaleBarRectangle(e.Graphics);

      // The previous background copy is disposed before a new one is taken on every paint.
      if (m_bitmap != null)
      {
        m_bitmap.Dispose();
      }

      // The halo pen is 3 px wide, and 3 / 2 = 1 in integer division. For example, a bar at
      // (6,20,80,5) gives an overall area of (5,19,83,8) with a halo, or (6,20,81,6) without one.
      if (m_haloColor != Color.Transparent)
        m_overallRectangle = new Rectangle(m_drawRectangle.Left - DefaultHaloPenWidth / 2, m_drawRectangle.Top - DefaultHaloPenWidth / 2, m_drawRectangle.Width + DefaultHaloPenWidth, m_drawRectangle.Height + DefaultHaloPenWidth);
      else
        m_overallRectangle = new Rectangle(m_drawRectangle.Left, m_drawRectangle.Top, m_drawRectangle.Width + DefaultPenWidth, m_drawRectangle.Height + DefaultPenWidth);

      // The display pixels are taken before the bar is drawn on this paint, so the bitmap holds
      // the bare map beneath the bar.
      m_bitmap = e.Display.GetBitmap(m_overallRectangle);

      DrawScaleBarRectangle(e.Graphics);
      DrawScaleBarText(e.Graphics);
    }

    /// <summary>
    /// Recalculating here keeps RoundedWidth and SpatialUnit current after a pan or zoom, even
    /// before the next paint.
    /// </summary>
    private void OnExtentChanged(object sender, EventArgs e)
    {
      if (m_map == null || !m_map.IsValid)
        return;

      CalculateScaleBarWidth();
    }

    /// <summary>
    /// Calculates the length in feet or meters for a length in pixels using the current spatial unit.
    /// </summary>
    private void CalculateScaleBarWidth()
    {
      // A zero width, or a width wider than the map, leaves all previous results unchanged.
      // Callers must already have checked that m_map is not null.
      if (m_barWidth == 0 || m_barWidth > m_map.Width)
        return;

      double oldMapScale = m_mapScale;
      m_mapScale = m_map.Scale;

      // Nothing changed since the last run, so the rounded width and label value are still valid.
      if ((oldMapScale == m_mapScale) && (m_drawUnitSystem == m_unitSystem))
      {
        return;
      }

      m_mapUnit = m_map.Unit;

      #region set intermediary unit

      // Angular map units always measure through centimetres. Linear units use centimetres for
      // Metric and inches for USCustomary, which match the thresholds in DisplayScalebarUnit.
      Unit intermediaryUnit = m_mapUnit;
      if (intermediaryUnit.IsAngular)
      {
        intermediaryUnit = Unit.Centimeters;
      }
      else
      {
        intermediaryUnit = m_unitSystem == ScaleBarUnitSystem.Metric ? Unit.Centimeters : Unit.Inches;
      }

      #endregion

      // The bar's pixel width becomes a map distance, then a distance in the intermediary unit,
      // and that magnitude selects the display unit.
      double currentDistance = m_map.ToMap(m_barWidth);
      currentDistance = Unit.FromUnitToUnit(currentDistance, m_mapUnit, intermediaryUnit);
      m_displayScaleBarUnit = DisplayScalebarUnit(currentDistance);

      double currentDistWithUnit = Unit.FromUnitToUnit(currentDistance, intermediaryUnit, m_displayScaleBarUnit);

      #region set round scale and width

      // Without a fixed width, the distance is rounded down to a tidy value and converted back to
      // pixels, so the bar shrinks to fit. For example, 96 px worth 1.37 km rounds to 1 km, and
      // m_roundedWidth becomes the pixel length of 1 km.
      if (m_fixedWidth == false)
      {
        m_roundScale = RoundScale(currentDistWithUnit);

        currentDistance = Unit.FromUnitToUnit(m_roundScale, m_displayScaleBarUnit, m_mapUnit);
        m_roundedWidth = m_map.ToClient(currentDistance);
      }
      else
      {
        // With a fixed width, the label shows the unrounded distance and the bar keeps its
        // configured width.
        m_roundScale = currentDistWithUnit;
        m_roundedWidth = m_barWidth;
      }
      #endregion rounding

      // Recording the unit system here makes the early return above work on the next call.
      m_drawUnitSystem = m_unitSystem;
      m_spatialUnit = m_displayScaleBarUnit;
    }

    /// <summary>
    /// Gets the scale bar unit.
    /// </summary>
    /// <param name="distance">Distance in ...</param>
    /// <returns>Unit.</returns>
    private Unit DisplayScalebarUnit(double distance)
    {
      switch(m_unitSystem)
      {
        case ScaleBarUnitSystem.Metric:
          // Convert.ToInt64 rounds the centimetre distance to the nearest whole number before the
          // digits are counted (a bar across a world map is more centimetres than an Int32 holds).
          // Example: 1234.6 cm becomes 1235, which has four digits, so kilometres are used; 8 cm
          // has one digit, so centimetres are used.
          int numberOfDigits = Convert.ToInt64(distance).ToString().Length;
          if (numberOfDigits >= 4)
            return Unit.Kilometers;
          else if (numberOfDigits >= 2 && numberOfDigits < 4)
            return Unit.Meters;
          else
            return Unit.Centimeters;
        // Distances arrive in inches. 63360 in is one mile, 3600 in is 100 yards and 120 in is 10
        // feet, so each unit is chosen once the distance reaches that size.
        case ScaleBarUnitSystem.USCustomary:
          if (distance >= 63360)
            return Unit.Miles;
          else if (distance >= 3600 && distance < 63360)
            return Unit.Yards;
          else if (distance >= 120 && distance < 3600)
            return Unit.Feet;
          else
            return Unit.Inches;
      }
      // This is reached only for a unit system value other than the two handled above.
      return Unit.Unknown;
    }

    /// <summary>
    /// Rounds a distance down to the start of the bucket that contains it, giving a tidy label
    /// value. Values of 1 or more use buckets half a power of ten wide. Values below 1 use buckets
    /// a quarter of a power of ten wide.
    /// </summary>
    private double RoundScale(double mapDistance)
    {
      int firstSignificantDigits = 0;
      int roundValue = 0;

      double scaleBegin = 0;
      double scaleEnd = 0;
      double divisionFactor = 0;
      double sectionWidth = 0;

      // If the spatial unit is smaller than 1 unit 
      // e.g. 12cm, 12 inches, 12ft or 0,12m.

      if (mapDistance < 1)
      {
        // For 0.37, the first nonzero decimal is at position 0, so firstSignificantDigits is 1,
        // divisionFactor is 0.1 and the bucket step is 25 * 0.01 = 0.25.
        firstSignificantDigits = FindFirstSignificantDigitsInDecimal(mapDistance) + 1;

        divisionFactor = 1 / (Math.Pow(10, firstSignificantDigits));
        double divFactor = 1 / (Math.Pow(10, firstSignificantDigits + 1));

        // For 0.37, the buckets are [0,0.25) and then [0.25,0.5), which contains 0.37, so 0.25 is
        // returned.
        for (int i = 0; i < 5; i++)
        {
          scaleBegin = DefaultProgressPercentageWidth * i * divFactor;
          scaleEnd = (DefaultProgressPercentageWidth * (i + 1)) * divFactor;
          if (mapDistance >= scaleBegin && mapDistance < scaleEnd)
            break;
        }

        // A value in the first bucket would round to 0. The function uses one unit of that power
        // of ten instead, so 0.12 becomes 0.1.
        if (scaleBegin == 0)
          scaleBegin += divisionFactor;

        return scaleBegin;
      }
      else
      {

        // Does not count any decimal separator, so if its 1.5, it's gonna return 2 as result.
        // I'm using a string just because it's easier to read the actual digit, instead of dividing
        // a double number by 10(0), or a int type. I tried to use double and even Math.Ceiling and round
        // to the next one but its too slow and I had to write an algorithm which does if fast enough.

        int numberOfDigits = Convert.ToInt32(mapDistance).ToString().Length;

        // For 1234.6, the rounded integer 1235 has 4 digits, giving divisionFactor 1000,
        // sectionWidth 500 and roundValue 1. The bucket [1000,1500) contains it, so 1000 is
        // returned.
        firstSignificantDigits = numberOfDigits - 1;
        divisionFactor = Math.Pow(10, firstSignificantDigits);
        sectionWidth = divisionFactor * 0.5;
        // Because the digit count comes from the rounded integer, 9.7 counts as 2 digits, giving
        // roundValue 0 and sections of 5. The bucket [5,10) then yields 5.
        roundValue = Convert.ToInt32(Math.Floor(mapDistance / Math.Pow(10, firstSignificantDigits)));

        //provide at the end 3 or 5 parts to the scalebar
        int i;
        for (i = 0; i < 5; ++i)
        {
          scaleBegin = (roundValue * divisionFactor) + (sectionWidth * i);
          scaleEnd = (roundValue * divisionFactor) + (sectionWidth * (i + 1));
          if (mapDistance >= scaleBegin && mapDistance < scaleEnd)
            break;
        }
      }
      return scaleBegin;
    }

    /// <summary>
    /// Counts characters after the decimal separator in the value's default string form. For
    /// example, "0.125" gives 5 - (1 + 1) = 3. A string without the separator, such as a whole
    /// number, gives 0.
    /// </summary>
    private int NumberOfDigitsAfterDecimalSeparator(double value)
    {
      int decimalSeperatorIndex = value.ToString().IndexOf(m_decimalSeparator);

      if (decimalSeperatorIndex == -1)
        return 0;
   
      return value.ToString().Length -(decimalSeperatorIndex + m_decimalSeparator.Length);
    }

    /// <summary>
    /// Returns the zero-based position of the first nonzero digit after the separator. For example,
    /// "0.05" gives 1. Strings shorter than three characters, or strings without a separator, give
    /// 0. If every decimal digit is zero, the last position is returned.
    /// </summary>
    private int FindFirstSignificantDigitsInDecimal(double value)
    {
      int decimalDigits = NumberOfDigitsAfterDecimalSeparator(value);
      String stringValue = value.ToString();

      if (stringValue.Length < 3)
        return 0;

      int indexOfDecimalSeparator = stringValue.IndexOf(m_decimalSeparator);
      if (indexOfDecimalSeparator == -1)
        return 0;

      stringValue = stringValue.Substring(stringValue.IndexOf(m_decimalSeparator) + 1);
      String charDigit = String.Empty;
      int[] digits = new int[decimalDigits];
      int digit = 0;
      int significant = 0;

      // Each decimal character is parsed on its own, and the loop stops at the first digit above
      // zero.
      for (int pos = 0; pos < decimalDigits; ++pos)
      {
        charDigit = stringValue.Substring(pos, 1);
        digit = Convert.ToInt32(charDigit);
        digits[pos] = digit;
        significant = pos;

        if (digit > 0)
          break;
      }

      // return index of the first significant digit
      return significant;
    }

    /// <summary>
    /// Rebuilds m_scaleText only when the rounded value or the unit label has changed. This keeps
    /// repeated paints and progress redraws from reformatting the label.
    /// </summary>
    private void FormatScaleToString()
    {
      bool changedScaleBarUnitLabel = m_scaleUnitString.ToString() != m_spatialUnit.UnitName;
      if (m_roundScale == m_currentScaleBarScale && changedScaleBarUnitLabel == false)
        return;

      if (m_scaleText.Length != 0) m_scaleText.Length = 0;

      if (changedScaleBarUnitLabel == true)
      {           
        m_scaleUnitString.Length = 0;
        m_scaleUnitString.Append(m_unitLabels.ToString(m_spatialUnit));
      }
     
      // The decimal places follow the rounded value, so 0.25 shows two places and 1000 shows none.
      // Map scales below 1 always force two places.
      int currentDigits = NumberOfDigitsAfterDecimalSeparator(m_roundScale);
      if (m_map.Scale < 1.0)
        currentDigits = 2;
      // This changes only the cloned culture, which is why the constructor clones it. The N format
      // then picks up this digit count.
      m_culturalInfo.NumberFormat.NumberDecimalDigits = currentDigits;
 
      // With the separator option on, the cloned culture is used. Otherwise the number is
      // formatted with the thread's current culture and an explicit N digit count.
      if (m_showNumericSeparator)
        m_scaleText.Append(m_roundScale.ToString("N", m_culturalInfo));
      else
        m_scaleText.Append(m_roundScale.ToString("N" + currentDigits));

      m_scaleText.Append(" " + m_scaleUnitString);
      m_currentScaleBarScale = m_roundScale;
    }

    private Size MeasureText(Graphics graphics, String text)
    {            
      return graphics.MeasureString(text, m_font).ToSize();
    }

    /// <summary>
    /// Lays out the bar in map client coordinates for the chosen corner or center, and refreshes
    /// the progress rectangle when the layout moves. ScaleBarBoundsHeight is called first because
    /// the vertical position depends on it.
    /// </summary>
    private Rectangle ScaleBarRectangle(Graphics graphics)
    {
      m_drawHeight = ScaleBarBoundsHeight(graphics);
      m_mapWidth = m_map.Width;
      m_mapHeight = m_map.Height;
      // This is the horizontal space left over. For a 240 px map and a 70 px bar it is 170, so a
      // centered bar gets X = 170 >> 1 = 85.
      int length = m_mapWidth - m_roundedWidth;

      Rectangle barRectangle = new Rectangle();
      barRectangle.Width = m_roundedWidth;
      barRectangle.Height = m_barHeight;

      // calculating display position of scale bar
      if (m_position == ScaleBarDisplayPosition.BottomCenter || m_position == ScaleBarDisplayPosition.TopCenter)
        barRectangle.X = length >> 1;

      // With the same numbers, a right-aligned bar gets X = 170 - 7 = 163.
      if (m_position == ScaleBarDisplayPosition.BottomRight || m_position == ScaleBarDisplayPosition.TopRight)
        barRectangle.X = length - 7;

      // A bottom position with the label below reserves the bar and label height plus the margin.
      // Otherwise it reserves only the bar height.
      if (m_position == ScaleBarDisplayPosition.BottomLeft || m_position == ScaleBarDisplayPosition.BottomCenter || m_position == ScaleBarDisplayPosition.BottomRight)
        barRectangle.Y = m_unitLabelPosition == ScaleBarUnitLabelPosition.Below ? m_mapHeight - m_drawHeight - DefaultMargin - 3 : m_mapHeight - m_barHeight - DefaultMargin - 2;

      if (m_position == ScaleBarDisplayPosition.TopLeft || m_position == ScaleBarDisplayPosition.TopCenter || m_position == ScaleBarDisplayPosition.TopRight)
        barRectangle.Y = m_unitLabelPosition== ScaleBarUnitLabelPosition.Below ? m_drawHeight - m_barHeight + DefaultMargin : DefaultMargin + 1;

      // Left positions never set X, so an X of 0 becomes the 6 px left margin.
      if (barRectangle.X == 0)
        barRectangle.X = DefaultMargin+ 1;

      // The progress rectangle is rebuilt only when the layout moves. Rebuilding resets its X, so
      // doing it on every paint would restart the animation.
      m_drawRectangleChanged = !barRectangle.Equals(m_drawRectangle);

      if (m_showProgress)
      {
        if (m_drawRectangleChanged)
        {
          ProgressRectangle(barRectangle);
        }
      }

      return barRectangle;
    }

    /// <summary>
    /// The block is inset 2 px from the top of the bar and is 3 px shorter than it. Its width is a
    /// percentage of the bar width. The reset X is recorded only when no progress rectangle exists
    /// yet.
    /// </summary>
    private void ProgressRectangle(Rectangle rectangle)
    {
      m_progressWidth = (rectangle.Width * m_progressWidthPercentage) / 100;
      if (m_progressRectangle.IsEmpty)
        m_progressRectangleInitialX = rectangle.X;
      m_progressRectangle = new Rectangle(rectangle.X, rectangle.Y + 2, m_progressWidth, rectangle.Height - 3);
    }

    /// <summary>
    /// This overload is the path used off the paint event, by the timer and ClearProgress. It draws
    /// straight onto the map through CreateGraphics.
    /// </summary>
    private void DrawScaleBarRectangle()
    {
      using (Graphics g = m_map.CreateGraphics())
      {
        DrawScaleBarRectangle(g);
      }
    }

    private void DrawScaleBarRectangle(Graphics graphics)
    {
      // Nothing is drawn before the first paint has captured a background, or while the map
      // suspends drawing.
      if (m_map.SuspendDrawing || m_bitmap == null)
        return;

      using (Bitmap bmp = new Bitmap(m_bitmap)) // this is nececessary because this bmp will be locked for a time, and only can draw to it with a Graphics object.
      {
        using (Graphics g = Graphics.FromImage(bmp))
        {
          // Drawing happens in bitmap coordinates, offset from the overall rectangle. For example,
          // a bar at (6,20) with an overall area at (5,19) is drawn at (1,1).
          Rectangle drawrect = new Rectangle(m_drawRectangle.Left - m_overallRectangle.Left, m_drawRectangle.Top - m_overallRectangle.Top, m_drawRectangle.Width, m_drawRectangle.Height);
          // Draw rectangle of bar components
          //  No bar, outline, and progress...
          if (m_barColor != Color.Transparent || m_barColor != Color.Empty) //Since nothing fills a rectangle in transparent color!
            g.FillRectangle(BarBrush, drawrect);


          // The halo is an outline around the whole captured area, pulled in by one pen width so
          // that it stays inside the bitmap.
          if (m_haloColor != Color.Transparent)
            g.DrawRectangle(HaloPen, new Rectangle(0, 0, m_overallRectangle.Width - DefaultPenWidth, m_overallRectangle.Height - DefaultPenWidth));

          if (m_outlineBarColor != Color.Transparent)
            g.DrawRectangle(BarOutlinePen, drawrect);

          // The progress block is drawn only while a synchronization is in progress. Once the flag
          // clears, a redraw shows the bar without it.
          if (m_showProgress)
          {
            if (m_requestStartedTriggered)
            {
              Rectangle drawprogress = new Rectangle(m_progressRectangle.Left - m_overallRectangle.Left, m_progressRectangle.Top - m_overallRectangle.Top, m_progressRectangle.Width, m_progressRectangle.Height);
              g.FillRectangle(ProgressBrush, drawprogress);
            }
          }
        }

        // The composed copy is drawn onto the target surface, and the captured background stays
        // untouched for the next redraw.
        graphics.DrawImage(bmp, m_drawRectangle.Left, m_drawRectangle.Top);
      }
    }

    /// <summary>
    /// Adds the height of the measured map unit name to the bar height. For a 5 px bar and 13 px
    /// text, this gives 19 for Above, 18 for Below and 9 for Center. Any other label position gives
    /// only the bar height.
    /// </summary>
    private int ScaleBarBoundsHeight(Graphics graphics)
    {
      switch (m_unitLabelPosition)
      {
        case ScaleBarUnitLabelPosition.Above:
          return m_barHeight + MeasureText(graphics, m_mapUnit.ToString()).Height + 1;
        case ScaleBarUnitLabelPosition.Below:
          return m_barHeight + MeasureText(graphics, m_mapUnit.ToString()).Height;
        case ScaleBarUnitLabelPosition.Center:
          return (m_barHeight + MeasureText(graphics, m_mapUnit.ToString()).Height) >> 1;
      }
      return m_barHeight;
    }

    private void DrawScaleBarText(Graphics graphics)
    {
      ///Scale text number format
      FormatScaleToString();

      string scaleText = m_scaleText.ToString();
      Size size = MeasureText(graphics, scaleText);
      // This is the map height minus the bar and label height. Bottom positions measure the text's
      // vertical offset from it. The text is centered horizontally at bar X + (rounded width -
      // text width) / 2 + 5, so X 6, width 70 and text 40 give 26.
      int drawHeight = m_mapHeight - m_drawHeight;

      ///Scale text vertical coordinate
      float height = 0f;
      switch (m_unitLabelPosition)
      {
        case ScaleBarUnitLabelPosition.Above:
          height = (m_position == ScaleBarDisplayPosition.TopLeft || m_position == ScaleBarDisplayPosition.TopCenter || m_position == ScaleBarDisplayPosition.TopRight) ? DefaultMargin - 1 : drawHeight - (DefaultMargin + 3);
          break;
        case ScaleBarUnitLabelPosition.Below:
          height = (m_position == ScaleBarDisplayPosition.BottomLeft || m_position == ScaleBarDisplayPosition.BottomCenter || m_position == ScaleBarDisplayPosition.BottomRight) ? drawHeight + m_barHeight - (DefaultMargin + 1) : m_barHeight + (DefaultMargin + 3);
          break;
        case ScaleBarUnitLabelPosition.Center:
          // The Center position places the text vertically centered on the bar itself, offset by
          // one pen width.
          height = m_drawRectangle.Y + ((m_barHeight - size.Height) >> 1) + DefaultPenWidth;
          break;
        default: //no measure unit text 
          height = m_drawHeight;
          break;
      }

      // Scale text horizontal coordinate
      float width = m_drawRectangle.X + ((m_roundedWidth - size.Width) >> 1) + DefaultMargin;

      // draw scale text
      // first halo
      if (m_haloColor != Color.Transparent)
      {
        // The text is drawn four times in the halo color, shifted one pixel left, up, right and
        // down, which forms an outline. The foreground text then goes on top.
        graphics.DrawString(scaleText, m_font, HaloBrush, width - 1, height);
        graphics.DrawString(scaleText, m_font, HaloBrush, width, height - 1);
        graphics.DrawString(scaleText, m_font, HaloBrush, width + 1, height);
        graphics.DrawString(scaleText, m_font, HaloBrush, width, height + 1);
      }

      // second text 
      graphics.DrawString(scaleText, m_font, ForeBrush, width, height);
    }

    /// <summary>
    /// This runs on a thread-pool thread every ProgressSpeed ms. It moves the progress block, then
    /// sends the drawing to the map's UI thread with BeginInvoke.
    /// </summary>
    private void OnTimer(Object state)
    {
      if (m_map == null || !m_map.IsValid || !m_map.IsHandleCreated)
      {
        return;
      }

      // The timer stops itself once the map zooms below the drawing cutoff, because OnMapPaint no
      // longer lays the bar out there.
      if (m_map.Scale < 0.1)
      {
        StopProgressTimer();
        return;
      }

      // The timer can be running while no synchronization is active, for example after
      // ShowProgress is set to true. In that case the tick does nothing.
      if (m_requestStartedTriggered == false)     // We dont want any progress...
        return;

      if (m_showProgress)
        CalculateProgressPosition();

      // Drawing with a Graphics from the map must happen on the map's thread. Timer ticks
      // therefore queue the cached delegate and return.
      if (m_map.InvokeRequired)
      {
        m_map.BeginInvoke(m_drawScaleBarRectangleDelegate);
        return;
      }

      DrawScaleBarRectangle();
    }

    /// <summary>
    /// Disposing the timer and clearing the field lets StartProgressTimer create a fresh timer with
    /// the current ProgressSpeed.
    /// </summary>
    private void StopProgressTimer()
    {
      if (m_timer != null)
      {
        m_timer.Dispose();
        m_timer = null;
      }
    }

    /// <summary>
    /// Bounces the block 3 px per tick between the bar's ends. For example, with a bar at X 6 that
    /// is 96 px wide and a 24 px block, it turns left once X exceeds 74 and turns right once X is 9
    /// or less. At 250 ms per tick, it moves 12 px per second.
    /// </summary>
    private void CalculateProgressPosition()
    {
      if (((m_progressRectangle.X + m_progressRectangle.Width) - m_drawRectangle.X) > (m_drawRectangle.Width - DefaultPenWidth*4))
        m_maxProgress = true;

      if (m_progressRectangle.X <= (m_drawRectangle.X + DefaultPenWidth * 3))
        m_maxProgress = false;

      if (m_maxProgress)
        m_progressRectangle.X -= 3;
      else
        m_progressRectangle.X += 3;
    }

    private void OnRequestsProcessingStarted(object sender, EventArgs eventArgs)
    {
      if (m_map == null || !m_map.IsValid)
        return;

      // The flag is set before the visibility checks, so turning ShowProgress on during a
      // synchronization still animates.
      m_requestStartedTriggered = true;

      // don't start timer if scale is to small or we dont want to show progress.
      if (!m_showProgress || m_map.Scale < 0.1)
        return;

      StartProgressTimer();
    }

    /// <summary>
    /// A dueTime of 0 makes the first tick run at once. An existing timer is left running.
    /// </summary>
    private void StartProgressTimer()
    {
      if (m_timer == null)
        m_timer = new Timer(OnTimer, this, 0, m_progressSpeed);
    }

    /// <summary>
    /// Clears the synchronization flag, stops the timer, moves the block back to its start, and
    /// redraws the bar without it on the UI thread.
    /// </summary>
    private void OnRequestsProcessingFinished(object sender, EventArgs eventArgs)
    {
      if (m_map == null || !m_map.IsValid)
        return;

      m_requestStartedTriggered = false;

      // if we are not in progress mode neither in minimal scale dont do anything.
      if (!m_showProgress || m_map.Scale < 0.1)
        return;

      StopProgressTimer();

      // here we put back the rectangle in the original coordinates for the next time the progress needs to be shown.
      if (!m_progressRectangle.IsEmpty)
        m_progressRectangle.X = m_progressRectangleInitialX;

      // The call may come from a non-UI thread, so the redraw is queued onto the map's thread in
      // the same way as timer ticks.
      if (m_map.InvokeRequired)
      {
        m_map.BeginInvoke(m_clearProgressDelegate);
        return;
      }
      ClearProgress();
    }

    /// <summary>
    /// Redraws the bar from the captured background and then redraws the label, overwriting the
    /// last progress frame without a full map repaint.
    /// </summary>
    private void ClearProgress()
    {
      using (Graphics g = m_map.CreateGraphics())
      {
        DrawScaleBarRectangle(g);
        DrawScaleBarText(g);
      }
    }
  }
}
