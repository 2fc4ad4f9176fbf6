namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  partial class MapPage
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      PointPaintOperation pointPaintOperation1 = new PointPaintOperation();
      PointPaintOperation pointPaintOperation2 = new PointPaintOperation();
      PointPaintOperation pointPaintOperation3 = new PointPaintOperation();
      USCustomaryUnitLabels usCustomaryUnitLabels1 = new USCustomaryUnitLabels();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapPage));
      this.sketchGraphicLayer1 = new ESRI.ArcGIS.Mobile.Sketch.SketchGraphicLayer();
      this.m_map = new MyMap();
      this.ScaleBar = new ScaleBar(this.components);
      this.GpsPositionMenuItem = new System.Windows.Forms.MenuItem();
      this.BrowseMenuItem = new System.Windows.Forms.MenuItem();
      this.MapPanel = new System.Windows.Forms.Panel();
      this.gpsDisplay = new ESRI.ArcGIS.Mobile.Gps.GpsDisplay(this.components);
      this.GpsStatusMenuItem = new System.Windows.Forms.MenuItem();
      this.m_gpsMenuItem = new System.Windows.Forms.MenuItem();
      this.ZoomFullExtentMenuItem = new System.Windows.Forms.MenuItem();
      this.ZoomInMenuItem = new System.Windows.Forms.MenuItem();
      this.ZoomOutMenuItem = new System.Windows.Forms.MenuItem();
      this.LayerVisibilityMenuItem = new System.Windows.Forms.MenuItem();
      this.IdentifyMenuItem = new System.Windows.Forms.MenuItem();
      this.SecondarySeparator = new System.Windows.Forms.MenuItem();
      this.NavigationSeparator = new System.Windows.Forms.MenuItem();
      this.MapPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // RightSoftKey
      // 
      this.RightSoftKey.MenuItems.Add(this.ZoomInMenuItem);
      this.RightSoftKey.MenuItems.Add(this.ZoomOutMenuItem);
      this.RightSoftKey.MenuItems.Add(this.ZoomFullExtentMenuItem);
      this.RightSoftKey.MenuItems.Add(this.BrowseMenuItem);
      this.RightSoftKey.MenuItems.Add(this.NavigationSeparator);
      this.RightSoftKey.MenuItems.Add(this.LayerVisibilityMenuItem);
      this.RightSoftKey.MenuItems.Add(this.IdentifyMenuItem);
      this.RightSoftKey.MenuItems.Add(this.SecondarySeparator);
      this.RightSoftKey.MenuItems.Add(this.m_gpsMenuItem);
      resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
      // 
      // LeftSoftKey
      // 
      resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
      // 
      // TitlePanel
      // 
      resources.ApplyResources(this.TitlePanel, "TitlePanel");
      // 
      // sketchGraphicLayer1
      // 
      this.sketchGraphicLayer1.Geometry = null;
      this.sketchGraphicLayer1.LayerName = "Sketch Editing";
      pointPaintOperation1.DeltaX = 0;
      pointPaintOperation1.DeltaY = 0;
      pointPaintOperation1.FillColor = System.Drawing.Color.LightGreen;
      pointPaintOperation1.FillTransparency = 75;
      pointPaintOperation1.LineColor = System.Drawing.Color.LightGreen;
      pointPaintOperation1.LineWidth = 2;
      pointPaintOperation1.PointSize = 10;
      pointPaintOperation1.PointStyle = PointPaintStyle.Diamond;
      Symbol symbol1 = new Symbol();
      symbol1.Add(pointPaintOperation1);
      pointPaintOperation2.DeltaX = 0;
      pointPaintOperation2.DeltaY = 0;
      pointPaintOperation2.FillColor = System.Drawing.Color.Red;
      pointPaintOperation2.FillTransparency = 50;
      pointPaintOperation2.LineColor = System.Drawing.Color.Red;
      pointPaintOperation2.LineWidth = 2;
      pointPaintOperation2.PointSize = 10;
      pointPaintOperation2.PointStyle = PointPaintStyle.Diamond;
      Symbol symbol2 = new Symbol();
      symbol2.Add(pointPaintOperation2);
      pointPaintOperation3.DeltaX = 0;
      pointPaintOperation3.DeltaY = 0;
      pointPaintOperation3.FillColor = System.Drawing.Color.LightGreen;
      pointPaintOperation3.FillTransparency = 50;
      pointPaintOperation3.LineColor = System.Drawing.Color.LightGreen;
      pointPaintOperation3.LineWidth = 2;
      pointPaintOperation3.PointSize = 10;
      pointPaintOperation3.PointStyle = PointPaintStyle.Diamond;
      Symbol symbol3 = new Symbol();
      symbol3.Add(pointPaintOperation3);
      this.sketchGraphicLayer1.Visible = true;
      // 
      // m_map
      // 
      this.m_map.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.m_map, "m_map");
      this.m_map.MapGraphicLayers.Add(this.sketchGraphicLayer1);
      this.m_map.Name = "m_map";
      this.m_map.SnappingEnvironment.Active = true;
      this.m_map.SnappingEnvironment.ShowSegmentLength = false;
      this.m_map.SnappingEnvironment.ShowTips = false;
      this.m_map.SnappingEnvironment.ShowToleranceRadius = true;
      this.m_map.SnappingEnvironment.SignificantDigits = 2;
      this.m_map.SnappingEnvironment.Tolerance = 10D;
      // 
      // ScaleBar
      // 
      this.ScaleBar.BarColor = System.Drawing.SystemColors.ControlDarkDark;
      this.ScaleBar.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
      this.ScaleBar.HaloColor = System.Drawing.SystemColors.Control;
      this.ScaleBar.Map = this.m_map;
      this.ScaleBar.MobileService = null;
      this.ScaleBar.OutlineBarColor = System.Drawing.SystemColors.ControlLight;
      this.ScaleBar.ProgressColor = System.Drawing.SystemColors.Info;
      this.ScaleBar.TextColor = System.Drawing.SystemColors.ControlText;
      this.ScaleBar.UnitLabels = usCustomaryUnitLabels1;
      // 
      // GpsPositionMenuItem
      // 
      resources.ApplyResources(this.GpsPositionMenuItem, "GpsPositionMenuItem");
      this.GpsPositionMenuItem.Click += new System.EventHandler(this.GpsPositionMenuItemClick);
      // 
      // BrowseMenuItem
      // 
      resources.ApplyResources(this.BrowseMenuItem, "BrowseMenuItem");
      // 
      // MapPanel
      // 
      this.MapPanel.Controls.Add(this.m_map);
      resources.ApplyResources(this.MapPanel, "MapPanel");
      this.MapPanel.Name = "MapPanel";
      // 
      // gpsDisplay
      // 
      this.gpsDisplay.AutoPan = true;
      this.gpsDisplay.GpsConnection = null;
      this.gpsDisplay.Map = this.m_map;
      // 
      // GpsStatusMenuItem
      // 
      resources.ApplyResources(this.GpsStatusMenuItem, "GpsStatusMenuItem");
      this.GpsStatusMenuItem.Click += new System.EventHandler(this.GpsStatusMenuItemClick);
      // 
      // m_gpsMenuItem
      // 
      this.m_gpsMenuItem.MenuItems.Add(this.GpsPositionMenuItem);
      this.m_gpsMenuItem.MenuItems.Add(this.GpsStatusMenuItem);
      resources.ApplyResources(this.m_gpsMenuItem, "m_gpsMenuItem");
      // 
      // ZoomFullExtentMenuItem
      // 
      resources.ApplyResources(this.ZoomFullExtentMenuItem, "ZoomFullExtentMenuItem");
      this.ZoomFullExtentMenuItem.Click += new System.EventHandler(this.ZoomFullExtentMenuItemClick);
      // 
      // ZoomInMenuItem
      // 
      resources.ApplyResources(this.ZoomInMenuItem, "ZoomInMenuItem");
      this.ZoomInMenuItem.Click += new System.EventHandler(this.ZoomInMenuItemClick);
      // 
      // ZoomOutMenuItem
      // 
      resources.ApplyResources(this.ZoomOutMenuItem, "ZoomOutMenuItem");
      this.ZoomOutMenuItem.Click += new System.EventHandler(this.ZoomOutMenuItemClick);
      // 
      // LayerVisibilityMenuItem
      // 
      resources.ApplyResources(this.LayerVisibilityMenuItem, "LayerVisibilityMenuItem");
      this.LayerVisibilityMenuItem.Click += new System.EventHandler(this.LayerVisibilityMenuItem_Click);
      // 
      // IdentifyMenuItem
      // 
      resources.ApplyResources(this.IdentifyMenuItem, "IdentifyMenuItem");
      // 
      // SecondarySeparator
      // 
      resources.ApplyResources(this.SecondarySeparator, "SecondarySeparator");
      // 
      // NavigationSeparator
      // 
      resources.ApplyResources(this.NavigationSeparator, "NavigationSeparator");
      // 
      // MapPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.MapPanel);
      this.Name = "MapPage";
      this.Controls.SetChildIndex(this.TitlePanel, 0);
      this.Controls.SetChildIndex(this.MapPanel, 0);
      this.MapPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private ScaleBar ScaleBar;
    private System.Windows.Forms.MenuItem GpsPositionMenuItem;
    private System.Windows.Forms.MenuItem BrowseMenuItem;
    private System.Windows.Forms.Panel MapPanel;
    private ESRI.ArcGIS.Mobile.Sketch.SketchGraphicLayer sketchGraphicLayer1;
    private ESRI.ArcGIS.Mobile.Gps.GpsDisplay gpsDisplay;
    private System.Windows.Forms.MenuItem GpsStatusMenuItem;
    private System.Windows.Forms.MenuItem m_gpsMenuItem;
    private MyMap m_map;
    private System.Windows.Forms.MenuItem ZoomInMenuItem;
    private System.Windows.Forms.MenuItem ZoomOutMenuItem;
    private System.Windows.Forms.MenuItem LayerVisibilityMenuItem;
    private System.Windows.Forms.MenuItem IdentifyMenuItem;
    private System.Windows.Forms.MenuItem SecondarySeparator;
    private System.Windows.Forms.MenuItem NavigationSeparator;
    public System.Windows.Forms.MenuItem ZoomFullExtentMenuItem;
  }
}
