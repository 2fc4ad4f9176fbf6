/*
 * Hosts the map screen: it wires the map control, widgets, zoom and pan map actions, GPS display
 * and soft-key menus, and arbitrates which map action the map runs. Three layers decide the
 * current action: a stack of base actions (pan at the bottom), an optional MapPageMode that takes
 * over the map while active, and a single temporary action that displaces either one until it
 * reports one of status ids 1004 or 1005, after which the cached mode or the top of the action
 * stack is restored. A separate stack of MapPageContext objects drives the title, left soft key,
 * right menu and icon, and the rocker zoom pushes and pops its own context through the status
 * handler. Methods that touch controls marshal themselves onto the UI thread first, so callers on
 * other threads may use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.Native;
using ESRI.ArcGIS.Mobile.Sketch;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using Bitmap = System.Drawing.Bitmap;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  public partial class MapPage : PageBase, ITask
  {
    #region Private data members (24)

    /// <summary>
    /// Right soft-key items from the first one up to and including NavigationSeparator, captured
    /// once in the constructor.
    /// </summary>
    private List<MenuItem> m_navigationMenuItems;
    /// <summary>
    /// Right soft-key items after NavigationSeparator up to and including SecondarySeparator;
    /// m_gpsMenuItem is not in either list.
    /// </summary>
    private List<MenuItem> m_secondaryMenuItems;
    /// <summary>
    /// Icon returned by SmallIcon; starts as the default context's image and is replaced whenever a
    /// shown context carries an image.
    /// </summary>
    private Bitmap m_image;
    private MapPageContext m_defaultContext;
    /// <summary>
    /// Bottom entry is always m_defaultContext, because PopContext refuses to pop the last entry.
    /// </summary>
    private Stack<MapPageContext> m_contextStack = new Stack<MapPageContext>();
    private MapAction m_defaultMapAction;
    /// <summary>
    /// Base map actions; the current action falls back to its top whenever a mode or temporary
    /// action ends.
    /// </summary>
    private Stack<MapAction> m_mapActionStack = new Stack<MapAction>();
    private MapPageMode m_mapPageMode;
    /// <summary>
    /// Mode set aside by SetTemporaryMapAction so TempMapActionStatusChanged can reinstate it when
    /// the temporary action ends.
    /// </summary>
    private MapPageMode m_cachedMapPageMode;
    /// <summary>
    /// At most one temporary action at a time; non-null only while it is subscribed to
    /// TempMapActionStatusChanged.
    /// </summary>
    private MapAction m_tempMapAction;
    private List<BrowseMode> m_browseModes;
    private AddVertexSketchTool m_identifySketchTool;
    /// <summary>
    /// Single Point instance shared by the identify sketch layer geometry and the
    /// IdentifyResultsPage created from it.
    /// </summary>
    private Point m_identifyPoint;
    private MapPageMode m_identifyMode;
    private InfoWidget m_infoWidget;
    /// <summary>
    /// Zoom widgets exist only on touch-screen devices; elsewhere these two fields stay null.
    /// </summary>
    private ZoomWidget m_zoomInWidget;
    private ZoomWidget m_zoomOutWidget;
    private DragZoomInMapAction m_dragZoomInMapAction;
    private DragZoomOutMapAction m_dragZoomOutMapAction;
    private PanMapAction m_panMapAction;
    private ZoomMenuWidget m_zoomMenuWidget;
    private RockerPanZoomMapAction m_rockerPanZoomMapAction;
    private MapPageContext m_rockerZoomContext;
    /// <summary>
    /// Map coordinate of the most recent mouse-up, used by MapDoubleClick to pick the centre point.
    /// </summary>
    private Coordinate m_lastMapMouseUp;

    #endregion Private data members
    #region Instance members  (24)

    #region Public instance members  (20)

    #region Constructors (1)

    /// <summary>
    /// Initializes a new instance of the MapPage class.
    /// </summary>
    public MapPage()
    {
      // Must run first: every control and menu item used below is created by InitializeComponent.
      InitializeComponent();
      ScaleBar.MobileService = ProjectManager.Project.MobileService;
      Description = "View Map";

      // Filled by AddBrowseMode and consulted by SetBrowseMode and OnClosed.
      m_browseModes = new List<BrowseMode>();

      // Intialize the right soft key menu items.
      m_navigationMenuItems = new List<MenuItem>();
      m_secondaryMenuItems = new List<MenuItem>();
      // Items are split by walking the right menu in designer order. With ZoomIn, ZoomOut,
      // ZoomFullExtent, Browse, NavigationSeparator, LayerVisibility, Identify,
      // SecondarySeparator, Gps, the first five go to the navigation list, the next three to the
      // secondary list, and the loop stops before Gps.
      List<MenuItem> currentMenuList = m_navigationMenuItems;

      foreach (MenuItem menuItem in RightSoftKey.MenuItems)
      {
        currentMenuList.Add(menuItem);
        // The separator is added to the current list before switching, so each list ends with its
        // own separator.
        if (menuItem == NavigationSeparator)
          currentMenuList = m_secondaryMenuItems;
        else if (menuItem == SecondarySeparator)
          break;
      }

      // Initialize the default context
      m_defaultContext = new MapPageContext();
      // The default context records the designer-built menus and title so that PopContext can
      // restore them after any pushed context.
      m_defaultContext.LeftMenuItem = LeftSoftKey;
      m_defaultContext.Title = TitlePanel.Text;
      m_defaultContext.RightMenuItems.AddRange(m_navigationMenuItems);
      m_defaultContext.RightMenuItems.AddRange(m_secondaryMenuItems);
      // The GPS menu is appended separately because the split loop stops before reaching it.
      m_defaultContext.RightMenuItems.Add(m_gpsMenuItem);
      m_defaultContext.Image = ApplicationManager.GetResourceIcon("ViewMap", IconSize.Small);

      // Pushed first so it sits at the bottom of the context stack.
      m_contextStack.Push(m_defaultContext);

      m_image = m_defaultContext.Image;

      // Setup the simple info widget
      m_infoWidget = new InfoWidget();
      m_infoWidget.Map = Map;
      Map.Widgets.Add(m_infoWidget);

      // If the device is touch screen, set up the zoom widgets.
      if (WindowsApi.IsTouchScreen)
      {
        // The alpha widget is created only alongside the zoom widgets on touch screens.
        AlphaWidget alphaWiget = new AlphaWidget();
        alphaWiget.Map = Map;
        Map.Widgets.Add(alphaWiget);

        m_zoomInWidget = new ZoomWidget(ZoomWidget.ZoomWidgetType.ZoomIn);
        m_zoomInWidget.Map = Map;
        Map.Widgets.Add(m_zoomInWidget);
        // A press on a zoom widget starts a drag-zoom as a temporary action; see
        // ZoomInWidgetMouseDown.
        m_zoomInWidget.MouseDown += new EventHandler<MouseEventArgs>(ZoomInWidgetMouseDown);

        m_zoomOutWidget = new ZoomWidget(ZoomWidget.ZoomWidgetType.ZoomOut);
        m_zoomOutWidget.Map = Map;
        Map.Widgets.Add(m_zoomOutWidget);
        m_zoomOutWidget.MouseDown += new EventHandler<MouseEventArgs>(ZoomOutWidgetMouseDown);
      }

      // Set up the pan action
      m_panMapAction = new PanMapAction();
      Map.MapActions.Add(m_panMapAction);
      m_panMapAction.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChanged);

      // Set the pan action as the default action and push it onto the stack
      m_defaultMapAction = m_panMapAction;
      // Pushing pan here guarantees the action stack is non-empty, which ClearMode and
      // TempMapActionStatusChanged rely on when they call Peek.
      PushMapAction(m_defaultMapAction);

      // Set up the drag zoom actions
      m_dragZoomInMapAction = new DragZoomInMapAction();
      Map.MapActions.Add(m_dragZoomInMapAction);
      m_dragZoomInMapAction.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChanged);

      m_dragZoomOutMapAction = new DragZoomOutMapAction();
      Map.MapActions.Add(m_dragZoomOutMapAction);
      m_dragZoomOutMapAction.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChanged);

      // Set up the zoom menu widget
      m_zoomMenuWidget = new ZoomMenuWidget();
      // Hidden until Enter is pressed during panning; losing focus, deactivation and module
      // activation hide it again.
      m_zoomMenuWidget.Visible = false;
      m_zoomMenuWidget.Map = Map;
      m_zoomMenuWidget.LostFocus += new EventHandler(ZoomMenuWidgetLostFocus);
      m_zoomMenuWidget.ItemActivated += new EventHandler(ZoomMenuWidgetItemActivated);
      Map.Widgets.Add(m_zoomMenuWidget);

      // Setup rocker zoom map action
      m_rockerPanZoomMapAction = new RockerPanZoomMapAction();
      Map.MapActions.Add(m_rockerPanZoomMapAction);
      m_rockerPanZoomMapAction.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChanged);

      // Setup rocker zoom page context
      m_rockerZoomContext = new MapPageContext();
      // The rocker context only sets a left "Done" item, so SetContextUI leaves the current title,
      // right menu and icon in place while it is shown.
      m_rockerZoomContext.LeftMenuItem = new MenuItem();
      m_rockerZoomContext.LeftMenuItem.Text = Properties.Resources.Done;
      m_rockerZoomContext.LeftMenuItem.Click += new EventHandler(RockerZoomDoneClick);

      // Set up map events
      Map.KeyDown += new KeyEventHandler(MapKeyDown);
      // MouseDown lets a rocker zoom hand over to a drag zoom; MouseUp records the coordinate that
      // a double-click recentres on.
      Map.MouseDown += new EventHandler<MapMouseEventArgs>(MapMouseDown);
      Map.MouseUp += new EventHandler<MapMouseEventArgs>(MapMouseUp);
      Map.DoubleClick += new EventHandler(MapDoubleClick);

      // Setup the identify sketch tool and mode
      m_identifySketchTool = new AddVertexSketchTool();
      // The identify tool is not added to Map.MapActions here; it only becomes current when
      // m_identifyMode is set as the mode.
      m_identifySketchTool.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChanged);

      m_identifyPoint = new Point();
      // The identify mode checks IdentifyMenuItem while active.
      m_identifyMode = new MapPageMode(m_identifySketchTool, IdentifyMenuItem);

      // These two handlers toggle a "..." suffix on the title while layers draw.
      Map.LayersDrawingStarted += new EventHandler(MapLayersDrawingStarted);
      Map.LayersDrawingCompleted += new EventHandler(MapLayersDrawingCompleted);

      // Setup GPS
      GpsPositionMenuItem.Checked = ApplicationManager.Gps.Connection.IsOpen;
      // Binds the GPS display to the shared connection; the open and close handlers below keep the
      // position menu item in step.
      GpsDisplay.GpsConnection = ApplicationManager.Gps.Connection;
      ApplicationManager.Gps.Connection.GpsOpened += new EventHandler(GpsConnectionOpenedOrClosed);
      ApplicationManager.Gps.Connection.GpsClosed += new EventHandler(GpsConnectionOpenedOrClosed);
      // Called once directly so the menu item reflects the connection state at construction.
      GpsConnectionOpenedOrClosed(null, EventArgs.Empty);
    }

    #endregion Constructors
    #region Methods (19)

    /// <summary>
    /// When the module is activated, hide the zoom menu widget.
    /// </summary>
    public override void ActivateModule()
    {
      // Hides the zoom menu in case it was left open when the page was last shown.
      m_zoomMenuWidget.Visible = false;
      base.ActivateModule();
    }

    /// <summary>
    /// Removes the "..." suffix added by MapLayersDrawingStarted, marshalling to the title panel's
    /// thread when called from elsewhere. For example "View Map..." becomes "View Map" by removing
    /// the last three characters.
    /// </summary>
    private void MapLayersDrawingCompleted(object sender, EventArgs e)
    {
      if (TitlePanel.InvokeRequired)
      {
        TitlePanel.BeginInvoke((ThreadStart)delegate()
        {
          if (TitlePanel.Text.EndsWith("..."))
          {
            TitlePanel.Text = TitlePanel.Text.Remove(TitlePanel.Text.Length - 3, 3);
          }
        });
      }
      else
      {
        if (TitlePanel.Text.EndsWith("..."))
        {
          TitlePanel.Text = TitlePanel.Text.Remove(TitlePanel.Text.Length - 3, 3);
        }
      }
    }

    /// <summary>
    /// Appends "..." at most once, so overlapping draw starts do not stack suffixes; "View Map"
    /// becomes "View Map...".
    /// </summary>
    private void MapLayersDrawingStarted(object sender, EventArgs e)
    {
      if (TitlePanel.InvokeRequired)
      {
        TitlePanel.BeginInvoke((ThreadStart)delegate()
        {
          if (!TitlePanel.Text.EndsWith("..."))
          {
            TitlePanel.Text += "...";
          }
        });
      }
      else
      {
        if (!TitlePanel.Text.EndsWith("..."))
        {
          TitlePanel.Text += "...";
        }
      }

    }
    /// <summary>
    /// Hides the zoom menu so it is not still open when the page returns.
    /// </summary>
    protected override void OnDeactivate(EventArgs e)
    {
      m_zoomMenuWidget.Visible = false;
      base.OnDeactivate(e);
    }

    private void MapMouseUp(object sender, MapMouseEventArgs e)
    {
      // In order to track the mouse position between mouse events, but prevent additional renders,
      // use the MouseUp event and 'store' the last coordinate.
      m_lastMapMouseUp = e.MapCoordinate;
    }

    /// <summary>
    /// Recentres only while panning, so double-clicks under other actions are left to those
    /// actions.
    /// </summary>
    private void MapDoubleClick(object sender, EventArgs e)
    {
      if (Map.CurrentMapAction == m_panMapAction)
      {
        Map.CenterAt(m_lastMapMouseUp);
      }
    }

    /// <summary>
    /// While the rocker zoom is current, a touch on the map switches to the matching drag-zoom
    /// action and starts its drag from this same event, so the press is not lost.
    /// </summary>
    private void MapMouseDown(object sender, MapMouseEventArgs e)
    {
      if (Map.CurrentMapAction == m_rockerPanZoomMapAction)
      {
        if (m_rockerPanZoomMapAction.ZoomAction == RockerZoomType.ZoomIn)
        {
          SetTemporaryMapAction(m_dragZoomInMapAction);
          m_dragZoomInMapAction.StartDrag(e);
        }
        else if (m_rockerPanZoomMapAction.ZoomAction == RockerZoomType.ZoomOut)
        {
          SetTemporaryMapAction(m_dragZoomOutMapAction);
          m_dragZoomOutMapAction.StartDrag(e);
        }
      }
    }

    /// <summary>
    /// The rocker action runs as a temporary action, so any active mode is cached and restored when
    /// it ends.
    /// </summary>
    private void ZoomInMenuItemClick(object sender, EventArgs e)
    {
      SetTemporaryMapAction(m_rockerPanZoomMapAction);
      m_rockerPanZoomMapAction.StartZoomAction(RockerZoomType.ZoomIn);
    }

    private void ZoomOutMenuItemClick(object sender, EventArgs e)
    {
      SetTemporaryMapAction(m_rockerPanZoomMapAction);
      m_rockerPanZoomMapAction.StartZoomAction(RockerZoomType.ZoomOut);
    }

    /// <summary>
    /// FinishZoom is reached from the rocker context's "Done" left soft key.
    /// </summary>
    private void RockerZoomDoneClick(object sender, EventArgs e)
    {
      m_rockerPanZoomMapAction.FinishZoom();
    }

    /// <summary>
    /// Activating an item in the zoom menu starts the same rocker zoom as the matching right-menu
    /// command; other selections do nothing.
    /// </summary>
    private void ZoomMenuWidgetItemActivated(object sender, EventArgs e)
    {
      if (m_zoomMenuWidget.SelectedItem == ZoomMenuWidget.ZoomMenuItem.ZoomIn)
      {
        SetTemporaryMapAction(m_rockerPanZoomMapAction);
        m_rockerPanZoomMapAction.StartZoomAction(RockerZoomType.ZoomIn);
      }
      else if (m_zoomMenuWidget.SelectedItem == ZoomMenuWidget.ZoomMenuItem.ZoomOut)
      {
        SetTemporaryMapAction(m_rockerPanZoomMapAction);
        m_rockerPanZoomMapAction.StartZoomAction(RockerZoomType.ZoomOut);
      }
    }

    private void ZoomMenuWidgetLostFocus(object sender, EventArgs e)
    {
      m_zoomMenuWidget.Visible = false;
    }

    /// <summary>
    /// Enter while panning opens the zoom menu with Zoom In preselected and gives it focus so later
    /// keys go to the widget.
    /// </summary>
    private void MapKeyDown(object sender, KeyEventArgs e)
    {
      if (Map.CurrentMapAction == m_panMapAction)
      {
        if (e.KeyCode == Keys.Enter)
        {
          m_zoomMenuWidget.SelectedItem = ZoomMenuWidget.ZoomMenuItem.ZoomIn;
          m_zoomMenuWidget.Visible = true;
          m_zoomMenuWidget.Focus();
        }
      }
    }

    /// <summary>
    /// The widget is focused while its drag zoom is running (status 1000), so a second press while
    /// focused cancels that drag instead of starting another.
    /// </summary>
    private void ZoomInWidgetMouseDown(object sender, MouseEventArgs e)
    {
      // If the widget is currently focused, cancel the action, because we are just trying to unfocused
      // the widget.
      if (m_zoomInWidget.Focused)
      {
        m_dragZoomInMapAction.Cancel();
        return;
      }

      // Set the temporary map action.
      SetTemporaryMapAction(m_dragZoomInMapAction);
    }

    /// <summary>
    /// Same focus toggle as ZoomInWidgetMouseDown, for the zoom-out widget and action.
    /// </summary>
    private void ZoomOutWidgetMouseDown(object sender, MouseEventArgs e)
    {
      // If the widget is currently focused, cancel the action, because we are just trying to unfocused
      // the widget.
      if (m_zoomOutWidget.Focused)
      {
        m_dragZoomOutMapAction.Cancel();
        return;
      }

      // Set the temporary map action.
      SetTemporaryMapAction(m_dragZoomOutMapAction);
    }

    /// <summary>
    /// Every map action and the identify tool report here, and the handler branches on the sender.
    /// It updates help text in the info widget, widget focus, the rocker context and the identify
    /// sketch according to the status id each sender raises.
    /// </summary>
    private void MapActionStatusChanged(object sender, MapActionStatusChangedEventArgs e)
    {
      if (sender == m_panMapAction)
      {
        switch (e.StatusId)
        {
          case 1000:
            // Smartphones get a different help string from touch devices.
            if (WindowsApi.IsSmartphone)
            {
              SetInfoPanelText(Properties.Resources.PanMapActionHelpStringSmartphone);
            }
            else
            {
              SetInfoPanelText(Properties.Resources.PanMapActionHelpString);
            }

          break;
        }
      }
      else if (sender == m_dragZoomInMapAction)
      {
        switch (e.StatusId)
        {
          // Status ids 1004 and 1005 both release the widget focus set by status 1000.
          case 1004:
          case 1005:
            m_zoomInWidget.Focused = false;
            break;
          case 1000:
            m_zoomInWidget.Focus();
            SetInfoPanelText(Properties.Resources.DragZoomInMapActionHelpString);
            break;
        }
      }
      else if (sender == m_dragZoomOutMapAction)
      {
        switch (e.StatusId)
        {
          case 1004:
          case 1005:
            m_zoomOutWidget.Focused = false;
            break;
          case 1000:
            m_zoomOutWidget.Focus();
            SetInfoPanelText(Properties.Resources.DragZoomOutMapActionHelpString);
            break;
        }
      }
      else if (sender == m_rockerPanZoomMapAction)
      {
        switch (e.StatusId)
        {
          // On status 1300 the help text follows the rocker direction, and the rocker context is
          // pushed so its "Done" key appears.
          case 1300:
            {
              if (m_rockerPanZoomMapAction.ZoomAction == RockerZoomType.ZoomIn)
              {
                if (WindowsApi.IsSmartphone)
                {
                  SetInfoPanelText(Properties.Resources.RockerPanZoomInMapActionHelpStringSmartphone);
                }
                else
                {
                  SetInfoPanelText(Properties.Resources.RockerPanZoomInMapActionHelpString);
                }
              }
              else if (m_rockerPanZoomMapAction.ZoomAction == RockerZoomType.ZoomOut)
              {
                if (WindowsApi.IsSmartphone)
                {
                  SetInfoPanelText(Properties.Resources.RockerZoomOutMapActionHelpStringSmartphone);
                }
                else
                {
                  SetInfoPanelText(Properties.Resources.RockerZoomOutMapActionHelpString);
                }
              }

              // Prevent re-pushing the context.
              if (CurrentContext != m_rockerZoomContext)
              {
                // Without this check each repeated 1300 status would push another copy, and a
                // single later pop would not restore the previous context.
                PushContext(m_rockerZoomContext);
              }
            }
            break;
          case 1004:
          case 1005:
            // Status ids 1004 and 1005 pop the rocker context; PopContext ignores the request when
            // only the default context remains.
            PopContext();
            break;
        }
      }
      else if (sender == m_identifySketchTool)
      {
        switch (e.StatusId)
        {
          case 1000:
            // Shows the shared identify point on the sketch layer while the tool is active.
            SketchGraphicLayer.Geometry = m_identifyPoint;
            SetInfoPanelText(Properties.Resources.ClickOnMapToIdentify);
            break;
          case 1005:
            // With status 1005 the page navigates to IdentifyResultsPage with the shared point,
            // showing a wait cursor meanwhile.
            Cursor.Current = Cursors.WaitCursor;
            Flow.GoForward(new IdentifyResultsPage(m_identifyPoint));
            break;
          case 1003:
            // Status 1003 removes the identify point from the sketch layer.
            SketchGraphicLayer.Geometry = null;
            break;
        }
      }
    }

    /// <summary>
    /// When the form is loaded, initialize the sketch symbols and the scale bar units.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      // Initialize the SketchGraphicLayer symbols.
      SketchGraphicLayer.PartSymbol = new Symbol();
      // Each sketch symbol stacks a wider white operation and a narrower coloured one; part
      // strokes are widths 6 and 3 and the inner stroke also fills with LightSalmon at
      // transparency 50.
      PaintOperation part = new StrokePaintOperation(System.Drawing.Color.White, 6, 0);
      SketchGraphicLayer.PartSymbol.Add(part);
      part = new StrokeFillPaintOperation(System.Drawing.Color.Red, 3, 0, System.Drawing.Color.LightSalmon, 50);
      SketchGraphicLayer.PartSymbol.Add(part);

      SketchGraphicLayer.VertexSymbol = new Symbol();
      // Vertex symbols use size-10 diamonds: a white one with line width 5, then a green one with
      // line width 3 and a LimeGreen fill.
      PaintOperation vertex = new PointPaintOperation(System.Drawing.Color.White, 5, 0, System.Drawing.Color.White, 0, 10, PointPaintStyle.Diamond);
      SketchGraphicLayer.VertexSymbol.Add(vertex);
      vertex = new PointPaintOperation(System.Drawing.Color.Green, 3, 0, System.Drawing.Color.LimeGreen, 50, 10, PointPaintStyle.Diamond);
      SketchGraphicLayer.VertexSymbol.Add(vertex);

      SketchGraphicLayer.SelectedVertexSymbol = new Symbol();
      // The selected-vertex symbol differs from the normal vertex only in using red for the inner
      // diamond.
      PaintOperation selectedVertex = new PointPaintOperation(System.Drawing.Color.White, 5, 0, System.Drawing.Color.White, 0, 10, PointPaintStyle.Diamond);
      SketchGraphicLayer.SelectedVertexSymbol.Add(selectedVertex);
      selectedVertex = new PointPaintOperation(System.Drawing.Color.Red, 3, 0, System.Drawing.Color.Red, 50, 10, PointPaintStyle.Diamond);
      SketchGraphicLayer.SelectedVertexSymbol.Add(selectedVertex);

      // Set the size of the map control
      m_map.Dock = DockStyle.Fill;

      // ScaleBar
      if (Map.Unit.IsAngular)
      {
        // Angular map units carry no length system, so the device region picks metric or US units.
        if (System.Globalization.RegionInfo.CurrentRegion.IsMetric)
        {
          SetScalebarMetric();
        }
        else
        {
          SetScalebarUS();
        }
      }
      else if (Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Centimeters) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Meters) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Millimeters) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Kilometers))
      {
        // Metric linear units select the metric scale bar, for example a map in meters.
        SetScalebarMetric();
      }
      else if (Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Feet) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Inches) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Miles) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.NauticalMiles) ||
               Map.Unit.Equals(ESRI.ArcGIS.Mobile.SpatialReferences.Unit.Yards))
      {
        // Imperial linear units, including nautical miles, select the US scale bar.
        SetScalebarUS();
      }
      else
      {
        // Do regional default
        if (System.Globalization.RegionInfo.CurrentRegion.IsMetric)
        {
          // Any other unit falls back to the region, as for angular units.
          SetScalebarMetric();
        }
        else
        {
          SetScalebarUS();
        }
      }
      // Runs after the scale bar is configured so it is ready before the base class finishes
      // loading.
      base.OnLoad(e);
    }

    private void SetScalebarMetric()
    {
      ScaleBar.UnitSystem = ScaleBarUnitSystem.Metric;
      ScaleBar.UnitLabels = new MetricUnitLabels();
    }

    private void SetScalebarUS()
    {
      ScaleBar.UnitSystem = ScaleBarUnitSystem.US;
      ScaleBar.UnitLabels = new USCustomaryUnitLabels();
    }

    protected override void OnActivated(EventArgs e)
    {
      // Focus the map when the page is activated.
      m_map.Focus();

      base.OnActivated(e);
    }

    #endregion Public Methods

    #region Private Methods (1) 

    /// <summary>
    /// Marshals itself to the UI thread with the same arguments. It only ever unchecks the GPS
    /// position item when the connection is closed; opening the connection does not check it.
    /// </summary>
    private void GpsConnectionOpenedOrClosed(object sender, EventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new EventHandler(GpsConnectionOpenedOrClosed), new object[] { sender, e });
        return;
      }

      if (!ApplicationManager.Gps.Connection.IsOpen)
      {
        GpsPositionMenuItem.Checked = false;
      }
    }

    #endregion Private Methods

    #endregion Public instance members
    #region Internal instance members  (3)

    #region Methods (3)

    // Public Methods (3) 

    public void SetBrowseMode(BrowseLayer browseLayer)
    {
      // A null layer clears the active mode, and so does a layer with no registered browse mode.
      if (browseLayer == null)
      {
        ClearMode();
        return;
      }

      bool foundMode = false;
      // Matches by reference and takes the first mode found, so a duplicate registration for the
      // same layer is never reached.
      foreach (BrowseMode mode in m_browseModes)
      {
        if (mode.BrowseLayer == browseLayer)
        {
          SetMode(mode);
          foundMode = true;
          break;
        }
      }

      if (!foundMode)
      {
        ClearMode();
      }
    }

    /// <summary>
    /// Adding a mode adds its item under the Browse menu and enables the menu.
    /// </summary>
    public void AddBrowseMode(BrowseMode browseMode)
    {
      m_browseModes.Add(browseMode);
      BrowseMenuItem.MenuItems.Add(browseMode.MenuItem);
      BrowseMenuItem.Enabled = true;
    }

    /// <summary>
    /// Removing the mode that is active also clears the active mode, and the Browse menu is
    /// disabled once no items remain under it.
    /// </summary>
    public void RemoveBrowseMode(BrowseMode browseMode)
    {
      m_browseModes.Remove(browseMode);
      // Mono: Remove throws for an item the menu no longer holds (the page's menus go when it is disposed).
      if (browseMode.MenuItem.Parent == BrowseMenuItem)
        BrowseMenuItem.MenuItems.Remove(browseMode.MenuItem);
      if (m_mapPageMode == browseMode)
      {
        ClearMode();
      }
      BrowseMenuItem.Enabled = (BrowseMenuItem.MenuItems.Count > 0);
    }

    #endregion Methods
    #endregion Internal instance members
    #region Data-bound instance members  (12)

    #region Public instance members  (1)

    #region Properties (1)

    /// <summary>
    /// Gets the SketchGraphicLayer in the map control.
    /// </summary>
    public SketchGraphicLayer SketchGraphicLayer
    {
      get
      {
        // Returns the first sketch layer found on the map, which is the one added by the designer.
        return (SketchGraphicLayer)m_map.MapGraphicLayers.GetFirstLayerOfType(typeof(SketchGraphicLayer));
      }
    }

    #endregion Properties
    #endregion Public instance members
    #region Private instance members  (11)

    #region Properties (8)

    public Gps.GpsDisplay GpsDisplay
    {
      get { return gpsDisplay; }
    }

    /// <summary>
    /// Reattaches the GPS display to the map only if HideGpsDisplay detached it.
    /// </summary>
    public void ShowGpsDisplay()
    {
      if (GpsDisplay.Map == null)
        GpsDisplay.Map = m_map;
    }

    public void HideGpsDisplay()
    {
      GpsDisplay.Map = null;
    }



    /// <summary>
    /// Reads the checked state of the position menu item. Setting true starts GPS and enables
    /// auto-pan only if StartGps reports success; setting false unchecks and stops auto-pan without
    /// closing the connection.
    /// </summary>
    public bool CenterOnGps
    {
      get
      {
        return GpsPositionMenuItem.Checked;
      }
      set
      {
        if (value == false)
        {
          GpsPositionMenuItem.Checked = false;
          GpsDisplay.AutoPan = false;
        }
        else if (value == true)
        {
          bool gpsStartResult = ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.GpsStatusPage.StartGps();
          GpsPositionMenuItem.Checked = gpsStartResult;
          GpsDisplay.AutoPan = gpsStartResult;
        }
      }
    }

    /// <summary>
    /// Toggles the check, and when the toggle turns it on replaces it with the StartGps result. For
    /// example unchecked, then checked, then StartGps returns false, ending unchecked with auto-pan
    /// off. Auto-pan always ends matching the final check state.
    /// </summary>
    private void GpsPositionMenuItemClick(object sender, EventArgs e)
    {
      GpsPositionMenuItem.Checked = !GpsPositionMenuItem.Checked;

      if (GpsPositionMenuItem.Checked)
      {
        GpsPositionMenuItem.Checked = ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.GpsStatusPage.StartGps();
      }
      GpsDisplay.AutoPan = GpsPositionMenuItem.Checked;
    }

    #endregion Properties
    #region UI/Active Mode/Action Properties (8)


    /// <summary>
    /// A null mode is rejected before any thread marshalling. The previous mode is cleared first so
    /// its menu item is unchecked and its UI pulled before the new mode's action becomes current
    /// and its UI is pushed.
    /// </summary>
    public void SetMode(MapPageMode mode)
    {
      if (mode == null)
        throw new ArgumentNullException("mode");

      if (this.InvokeRequired)
      {
        this.Invoke((ThreadStart)delegate()
        {
          SetMode(mode);
        });
        return;
      }

      ClearMode();
      m_mapPageMode = mode;
      // The mode's action replaces whatever action was current; the action stack itself is left
      // unchanged.
      m_map.CurrentMapAction = m_mapPageMode.MapAction;
      m_mapPageMode.PushUI();
      m_mapPageMode.MenuItem.Checked = true;
    }

    /// <summary>
    /// Does nothing when no mode is active. Invoke is synchronous, so callers on other threads
    /// return only after the mode is cleared.
    /// </summary>
    public void ClearMode()
    {
      if (this.InvokeRequired)
      {
        this.Invoke((ThreadStart)delegate()
        {
          ClearMode();
        });
        return;
      }

      if (m_mapPageMode != null)
      {
        // The map falls back to the top of the action stack only if the mode's action is still
        // current, so a temporary action that displaced it stays in place.
        if (m_map.CurrentMapAction == m_mapPageMode.MapAction)
          m_map.CurrentMapAction = m_mapActionStack.Peek();

        m_mapPageMode.MenuItem.Checked = false;
        m_mapPageMode.PullUI();
        m_mapPageMode = null;
      }
    }

    /// <summary>
    /// Pushing a base action first clears any temporary action and any active mode, so the new
    /// action becomes current immediately.
    /// </summary>
    public void PushMapAction(MapAction mapAction)
    {
      if (mapAction == null)
        throw new ArgumentNullException("mapAction");

      if (this.InvokeRequired)
      {
        this.Invoke((ThreadStart)delegate()
        {
          PushMapAction(mapAction);
        });
        return;
      }

      if (m_tempMapAction != null)
        ClearTemporaryMapAction();
      if (m_mapPageMode != null)
        ClearMode();

      m_mapActionStack.Push(mapAction);
      Map.CurrentMapAction = mapAction;
    }

    /// <summary>
    /// Clears any temporary action, removes the top action and makes the one beneath it current.
    /// </summary>
    public void PopMapAction()
    {
      if (this.InvokeRequired)
      {
        this.Invoke((ThreadStart)delegate()
        {
          PopMapAction();
        });
        return;
      }

      if (m_tempMapAction != null)
        ClearTemporaryMapAction();

      m_mapActionStack.Pop();
      Map.CurrentMapAction = m_mapActionStack.Peek();
    }

    /// <summary>
    /// Cancels the current temporary action. Unsubscribing before Cancel means a status raised by
    /// Cancel no longer reaches TempMapActionStatusChanged, so no cached mode or stack action is
    /// restored here; the caller installs what comes next.
    /// </summary>
    private void ClearTemporaryMapAction()
    {
      if (this.InvokeRequired)
      {
        this.Invoke((ThreadStart)delegate()
        {
          ClearTemporaryMapAction();
        });
        return;
      }

      if (m_tempMapAction == null)
        return;

      m_tempMapAction.StatusChanged -= new EventHandler<MapActionStatusChangedEventArgs>(TempMapActionStatusChanged);

      m_tempMapAction.Cancel();
    }

    /// <summary>
    /// A temporary action displaces either an earlier temporary action, which is cancelled, or the
    /// active mode, which is cached and cleared. If a temporary action is already running, the mode
    /// cached when it started stays cached, so the original mode comes back after the last
    /// temporary action ends.
    /// </summary>
    public void SetTemporaryMapAction(MapAction mapAction)
    {
      if (this.InvokeRequired)
      {
        this.Invoke((ThreadStart)delegate()
        {
          SetTemporaryMapAction(mapAction);
        });

        return;
      }

      if (mapAction == null)
        throw new ArgumentNullException("mapAction");

      if (m_tempMapAction != null)
      {
        ClearTemporaryMapAction();
      }
      else if (m_mapPageMode != null)
      {
        m_cachedMapPageMode = m_mapPageMode;
        ClearMode();
      }

      // Subscribing here means the end of this action reaches TempMapActionStatusChanged, which
      // restores the previous state.
      m_tempMapAction = mapAction;
      m_tempMapAction.StatusChanged += new EventHandler<MapActionStatusChangedEventArgs>(TempMapActionStatusChanged);
      m_map.CurrentMapAction = m_tempMapAction;
    }

    /// <summary>
    /// Runs only while subscribed to the current temporary action. On status 1004 or 1005 it drops
    /// the temporary action and restores the cached mode if there is one, otherwise the top of the
    /// action stack.
    /// </summary>
    private void TempMapActionStatusChanged(object sender, MapActionStatusChangedEventArgs e)
    {
      if (e.StatusId == 1005 || e.StatusId == 1004)
      {
        m_tempMapAction.StatusChanged -= new EventHandler<MapActionStatusChangedEventArgs>(TempMapActionStatusChanged);
        m_tempMapAction = null;

        if (m_cachedMapPageMode != null)
        {
          // SetMode marshals to the UI thread itself, so only the stack branch below needs its own
          // Invoke.
          SetMode(m_cachedMapPageMode);
          m_cachedMapPageMode = null;
        }
        else
        {
          if (this.InvokeRequired)
          {
            this.Invoke((ThreadStart)delegate()
            {
              m_map.CurrentMapAction = m_mapActionStack.Peek();
            });
          }
          else
          {
            m_map.CurrentMapAction = m_mapActionStack.Peek();
          }
        }
      }
    }

    #endregion UI/Active Mode/Action Properties
    #region Miscellaneous Properties (3)

    /// <summary>
    /// Appends items to the visible right menu without recording them in any context, so
    /// SetContextUI drops them when it next replaces the right menu.
    /// </summary>
    public void AddRightMenuItems(ICollection<MenuItem> menuItems)
    {
      if (menuItems == null)
        return;

      foreach (MenuItem menuItem in menuItems)
        RightSoftKey.MenuItems.Add(menuItem);
    }

    public void AddRightMenuItem(MenuItem menuItem)
    {
      if (menuItem == null)
        return;

      RightSoftKey.MenuItems.Add(menuItem);
    }

    /// <summary>
    /// Returns null instead of throwing when the stack is empty.
    /// </summary>
    private MapPageContext CurrentContext
    {
      get
      {
        if (m_contextStack.Count == 0)
          return null;

        return m_contextStack.Peek();
      }
    }

    /// <summary>
    /// The context is pushed before its UI is applied, so CurrentContext already returns it while
    /// SetContextUI may still be queued for the UI thread.
    /// </summary>
    public void PushContext(MapPageContext context)
    {
      if (context == null)
        throw new ArgumentNullException("context");

      m_contextStack.Push(context);
      SetContextUI(context);
    }

    public void PopContext()
    {
      // The bottom entry, the default context, is never popped.
      if (m_contextStack.Count == 1)
        return;

      m_contextStack.Pop();
      SetContextUI(m_contextStack.Peek());
      // Popping a context also clears the active mode of the project's map page.
      ProjectManager.Project.MapPage.ClearMode();
    }

    /// <summary>
    /// Applies only the parts a context supplies: an empty title, null left item, empty right list
    /// or null image leaves the current one showing. It uses BeginInvoke, so callers on other
    /// threads return before the UI changes.
    /// </summary>
    private void SetContextUI(MapPageContext context)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke((ThreadStart)delegate()
        {
          SetContextUI(context);
        });
        return;
      }

      if (!String.IsNullOrEmpty(context.Title))
      {
        TitlePanel.Text = context.Title;
      }
      if (context.LeftMenuItem != null)
      {
        // Replace context
        IList leftSoftKeyMenu = SoftKeyMenu.MenuItems;
        // Only the first entry of the left soft-key menu is swapped; any other entries stay.
        leftSoftKeyMenu.RemoveAt(0);
        leftSoftKeyMenu.Insert(0, context.LeftMenuItem);
      }
      if (context.RightMenuItems.Count > 0)
      {
        // Replace context right menu items with new right menu items
        RightSoftKey.MenuItems.Clear();

        foreach (MenuItem item in context.RightMenuItems)
        {
          RightSoftKey.MenuItems.Add(item);
        }
      }
      // The new image shows through SmallIcon, and the title panel is invalidated below so it is
      // redrawn with it.
      if (context.Image != null)
      {
        m_image = context.Image;
      }

      // Invalidate the title panel so it will redraw the image.
      TitlePanel.Invalidate();
    }

    /// <summary>
    /// The info widget text is updated asynchronously when called off the UI thread.
    /// </summary>
    public void SetInfoPanelText(string text)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke((ThreadStart)delegate()
        {
          SetInfoPanelText(text);
        });
        return;
      }

      m_infoWidget.Text = text;
    }

    public void SetInfoPanelImage(Bitmap bitmap)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke((ThreadStart)delegate()
        {
          SetInfoPanelImage(bitmap);
        });
        return;
      }

      m_infoWidget.Bitmap = bitmap;
    }

    /// <summary>
    /// Exposes the live list, so changes made by callers also affect the list the constructor
    /// captured.
    /// </summary>
    public IList<MenuItem> NavigationMenuItems
    {
      get
      {
        return m_navigationMenuItems;
      }
    }

    public IList<MenuItem> SecondaryMenuItems
    {
      get
      {
        return m_secondaryMenuItems;
      }
    }

    public MenuItem GpsMenuItem
    {
      get
      {
        return m_gpsMenuItem;
      }
    }

    #endregion Miscellaneous Properties
    #region Template Properties (2)

    /// <summary>
    /// Internal accessor for the map control used throughout this class.
    /// </summary>
    internal MyMap Map
    {
      get { return m_map; }
    }

    public SpatialReference SpatialReference
    {
      get
      {
        return m_map.SpatialReference;
      }
    }

    /// <summary>
    /// The left soft key goes home unless this page is the home page, in which case it opens the
    /// tasks page.
    /// </summary>
    protected override void LeftSoftKeyClick(object sender, EventArgs e)
    {
      if (ProjectManager.Project.HomePage != this)
      {
        Flow.GoHome();
      }
      else
      {
        Flow.GoForward(ProjectManager.Project.TasksPage);
      }
    }

    /// <summary>
    /// Follows the image of the most recently shown context that had one.
    /// </summary>
    public override Bitmap SmallIcon
    {
      get { return m_image; }
    }

    public override Bitmap LargeIcon
    {
      get { return ApplicationManager.GetResourceIcon("ViewMap", IconSize.Large); }
    }

    #endregion Template Properties
    #endregion Private instance members
    #endregion Data-bound instance members
    #endregion Instance members

    private void GpsStatusMenuItemClick(object sender, EventArgs e)
    {
      Flow.GoForward(new ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.GpsStatusPage());
    }

    #region ITask Members

    /// <summary>
    /// LoadState and SaveState do nothing for this task.
    /// </summary>
    public void LoadState()
    {
      return;
    }

    public void SaveState()
    {
      return;
    }

    /// <summary>
    /// The getter stores the default "View Map" the first time it is read while no name is set.
    /// </summary>
    public string TaskName
    {
      get
      {
        if (m_taskName == null)
          m_taskName = "View Map";

        return m_taskName;
      }
      protected set
      {
        m_taskName = value;
      }
    }

    /// <summary>
    /// The default is returned without being stored, so a null value keeps yielding it.
    /// </summary>
    public string Description
    {
      get
      {
        if (m_description == null)
          return "View and navigate map";

        return m_description;
      }
      protected set
      {
        m_description = value;
      }
    }

    #endregion
    #region IXmlSerializable

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// XmlReader.GetAttribute returns null for a missing attribute, so a missing name or
    /// description falls back to the getters' defaults.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");

      TaskName = reader.GetAttribute("name");
      Description = reader.GetAttribute("description");

      // Skip moves the reader past the whole current element, including any children.
      reader.Skip();// read to end of 'data' tag
    }

    /// <summary>
    /// Writes the values from the getters, so defaults are written when nothing was read.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");

      writer.WriteAttributeString("name", TaskName);
      writer.WriteAttributeString("description", Description);
    }

    #endregion IXmlSerializable

    private string m_taskName;
    private string m_description;

    /// <summary>
    /// Detaches the map action and the GPS connection handlers, since the connection belongs to
    /// ApplicationManager and can outlive this page, then disposes every registered browse mode.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      m_map.CurrentMapAction = null;
      ApplicationManager.Gps.Connection.GpsOpened -= new EventHandler(GpsConnectionOpenedOrClosed);
      ApplicationManager.Gps.Connection.GpsClosed -= new EventHandler(GpsConnectionOpenedOrClosed);

      foreach (BrowseMode mode in m_browseModes)
      {
        mode.Dispose();
      }
      base.OnClosed(e);
    }

    /// <summary>
    /// Cancels a running rocker zoom before jumping to the full extent.
    /// </summary>
    private void ZoomFullExtentMenuItemClick(object sender, EventArgs e)
    {
      if (Map.CurrentMapAction == m_rockerPanZoomMapAction)
        m_rockerPanZoomMapAction.Cancel();

      Map.SetExtent(Map.GetFullExtent());
    }

    /// <summary>
    /// Opens the layer-visibility page as a dialog, passing this page to its constructor.
    /// </summary>
    private void LayerVisibilityMenuItem_Click(object sender, EventArgs e)
    {
      Editor.VisibleLayerListPage visibleLayerPage = new ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.VisibleLayerListPage(this);
      visibleLayerPage.ActivateModuleDialog();
    }
  }
}
