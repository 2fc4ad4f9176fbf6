/*
 * Shows the state of the shared GPS connection through two panels: NoGpsPanel, with links to
 * connect or open the connection settings, while the connection is closed, and
 * ConnectionAttributesPanel, with location, quality and navigation readings, while it is open. The
 * constructor fills NoGpsPanel, and OnLoad builds the reading labels and subscribes to the
 * connection's open, closed and changed events. Each handler hops to the UI thread before touching
 * controls. The static StartGps and StopGps open or close the connection under a wait cursor.
 * OnClosed removes the three handlers.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Status
{
  /// <summary>
  /// Displays GPS status
  /// </summary>
  internal class GpsStatusPage : PageBase
  {
    /// <summary>
    /// Owns formNavigation1, which is created with this container in InitializeComponent, so
    /// disposing the container disposes it too.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Releases only this page's container; base.Dispose then releases the container that
      // PageBase keeps for its own designer components.
      if (disposing && components != null) components.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private System.Windows.Forms.MenuItem GpsConnectionMenuItem;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation formNavigation1;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel ConnectionAttributesPanel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel NoGpsPanel;
    private System.Windows.Forms.MenuItem ConnectionSettingsMenuItem;

    /// <summary>
    /// Runs after the PageBase constructor has created RightSoftKey and TitlePanel, so it adds
    /// items to those inherited controls instead of creating new ones. Each SetChildIndex(…, 0)
    /// moves a control to the front, so the last call wins: ConnectionAttributesPanel ends on top,
    /// then NoGpsPanel, then TitlePanel.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpsStatusPage));
        this.GpsConnectionMenuItem = new System.Windows.Forms.MenuItem();
        this.formNavigation1 = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
        this.ConnectionAttributesPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel();
        this.NoGpsPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel();
        this.ConnectionSettingsMenuItem = new System.Windows.Forms.MenuItem();
        this.SuspendLayout();
        // 
        // RightSoftKey
        // 
        this.RightSoftKey.MenuItems.Add(this.GpsConnectionMenuItem);
        this.RightSoftKey.MenuItems.Add(this.ConnectionSettingsMenuItem);
        resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
        // 
        // TitlePanel
        // 
        resources.ApplyResources(this.TitlePanel, "TitlePanel");
        // 
        // GpsConnectionMenuItem
        // 
        resources.ApplyResources(this.GpsConnectionMenuItem, "GpsConnectionMenuItem");
        this.GpsConnectionMenuItem.Click += new System.EventHandler(this.GpsConnectionMenuItem_Click);
        // 
        // formNavigation1
        // 
        this.formNavigation1.Form = this;
        // 
        // ConnectionAttributesPanel
        // 
        resources.ApplyResources(this.ConnectionAttributesPanel, "ConnectionAttributesPanel");
        this.ConnectionAttributesPanel.Name = "ConnectionAttributesPanel";
        // 
        // NoGpsPanel
        // 
        resources.ApplyResources(this.NoGpsPanel, "NoGpsPanel");
        this.NoGpsPanel.Name = "NoGpsPanel";
        this.NoGpsPanel.TabStop = false;
        // 
        // ConnectionSettingsMenuItem
        // 
        resources.ApplyResources(this.ConnectionSettingsMenuItem, "ConnectionSettingsMenuItem");
        this.ConnectionSettingsMenuItem.Click += new System.EventHandler(this.ConnectionSettingsMenuItem_Click);
        // 
        // GpsStatusPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.ConnectionAttributesPanel);
        this.Controls.Add(this.NoGpsPanel);
        this.KeyPreview = true;
        this.Name = "GpsStatusPage";
        this.Controls.SetChildIndex(this.TitlePanel, 0);
        this.Controls.SetChildIndex(this.NoGpsPanel, 0);
        this.Controls.SetChildIndex(this.ConnectionAttributesPanel, 0);
        this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// These labels are created in OnLoad, not the constructor, so they are null until the page
    /// loads; ClearAttributes and InitAttributes must not run before that.
    /// </summary>
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_currentLocationLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLinkLabel m_connectLinkLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLinkLabel m_gpsSettingsLinkLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_latitudeLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_longitudeLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_elevationLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_dateTimeLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_gpsQualityLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_pdopHdopLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_satellitesLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_fixTypeLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_navigationLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_bearingLabel;
    private ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel m_speedLabel;

    public GpsStatusPage()
      : base()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // NoGpsPanel is filled here, while ConnectionAttributesPanel is filled later in OnLoad.
      this.NoGpsPanel.AddLabel(Properties.Resources.NoGpsReceiverConnectedToTheApplicationAtThisTime);
      
      m_connectLinkLabel = new EsriLinkLabel(Properties.Resources.ClickToConnectToGps);
      m_connectLinkLabel.LinkActivated += new EventHandler(this.ConnectLinkLabelLinkActivated);
      this.NoGpsPanel.AddControl(m_connectLinkLabel, 0, 5);

      m_gpsSettingsLinkLabel = new EsriLinkLabel(Properties.Resources.GpsConnectionSettings);
      // The settings link reuses the menu item's handler, so it gets the same serial-port check,
      // even though only the menu item is disabled for other connection types.
      m_gpsSettingsLinkLabel.LinkActivated += new EventHandler(ConnectionSettingsMenuItem_Click);
      this.NoGpsPanel.AddControl(m_gpsSettingsLinkLabel, 0, 5);
    }

    private void ConnectLinkLabelLinkActivated(object sender, EventArgs e)
    {
      // Uses the overload that shows a message box on failure; the panels switch only when the
      // connection raises GpsOpened.
      GpsStatusPage.StartGps();
    }

    #region Overridden Methods
    protected override void OnLoad(EventArgs e)
    {
      // Labels must exist before the GpsConnectionOpenClosed call below, because that handler
      // writes to them.
      m_currentLocationLabel = this.ConnectionAttributesPanel.AddGroupLabel(Properties.Resources.CurrentGpsLocation);
      m_latitudeLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.LatitudeColon);
      m_longitudeLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.LongitudeColon);
      m_elevationLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.ElevationColon);
      m_dateTimeLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.DateTimeColon);
      m_gpsQualityLabel = this.ConnectionAttributesPanel.AddGroupLabel(Properties.Resources.GpsQuality);
      m_pdopHdopLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.PdopHdopColon);
      m_satellitesLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.SatellitesColon);
      m_fixTypeLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.FixTypeColon);
      m_navigationLabel = this.ConnectionAttributesPanel.AddGroupLabel(Properties.Resources.Navigation);
      m_bearingLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.BearingColon);
      m_speedLabel = this.ConnectionAttributesPanel.AddLabel(Properties.Resources.SpeedColon);

      // One handler serves both events because it reads IsOpen rather than relying on which event
      // fired.
      ApplicationManager.Gps.Connection.GpsClosed += new EventHandler(GpsConnectionOpenClosed);
      ApplicationManager.Gps.Connection.GpsOpened += new EventHandler(GpsConnectionOpenClosed);
      // Syncs the panels with the connection's current state, since it may already be open when
      // the page loads and no event would report that.
      GpsConnectionOpenClosed(null, EventArgs.Empty);

      // GpsConnection.GpsChanged events are fired on the background thread so UI controls
      // cannot be accessed directly; the handler marshals updates to the UI thread.
      ApplicationManager.Gps.Connection.GpsChanged += new EventHandler(GpsChanged);

      // Connection settings exist only for serial-port connections;
      // ConnectionSettingsMenuItem_Click checks the type again.
      this.ConnectionSettingsMenuItem.Enabled = ApplicationManager.Gps.Connection is SerialPortGpsConnection;
      base.OnLoad(e);
    }

    private void GpsConnectionOpenClosed(object sender, EventArgs e)
    {
      // When raised off the UI thread, the handler re-posts itself through BeginInvoke and
      // returns; the queued call then finds InvokeRequired false and updates the controls.
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new ThreadStart(delegate()
        {
          GpsConnectionOpenClosed(sender, e);
        }));
        return;
      }
      if (ApplicationManager.Gps.Connection.IsOpen)
      {
        GpsConnectionMenuItem.Text = Properties.Resources.DisconnectFromGps;
        this.NoGpsPanel.Visible = false;
        // Values are filled before the panel is shown, so stale readings from an earlier session
        // never appear.
        this.InitAttributes();
        this.ConnectionAttributesPanel.Visible = true;
        this.ConnectionAttributesPanel.Focus();
      }
      else if (!ApplicationManager.Gps.Connection.IsOpen)
      {
        GpsConnectionMenuItem.Text = Properties.Resources.ConnectToGps;
        this.ConnectionAttributesPanel.Visible = false;
        this.ClearAttributes();
        this.NoGpsPanel.Visible = true;
        // Gives the connect link focus so the keypad can activate it at once.
        this.m_connectLinkLabel.Focus();
      }
    }

    /// <summary>
    /// Always posts to the UI thread. The connection's properties are read when the delegate runs,
    /// not when the event fired. The date/time label changes on every event; each other group
    /// changes only if its flag is set in GpsChangeType. For example, with LatitudeLongitude |
    /// Altitude set, only latitude, longitude, elevation and date/time are rewritten.
    /// </summary>
    private void GpsChanged(object sender, EventArgs e)
    {
      this.BeginInvoke(new ThreadStart(delegate()
      {
        m_dateTimeLabel.Text = Properties.Resources.DateTimeColon + ApplicationManager.Gps.Connection.DateTime.ToString();

        // Masking with a single flag and comparing to it tests that bit alone, so other bits set
        // at the same time do not affect the result.
        if ((ApplicationManager.Gps.Connection.GpsChangeType & GpsChangeType.FixStatus) == GpsChangeType.FixStatus)
        {
          m_fixTypeLabel.Text = Properties.Resources.FixTypeColon + ApplicationManager.GetResourceString(ApplicationManager.Gps.Connection.FixStatus);
        }

        if ((ApplicationManager.Gps.Connection.GpsChangeType & GpsChangeType.LatitudeLongitude) == GpsChangeType.LatitudeLongitude)
        {
          m_latitudeLabel.Text = Properties.Resources.LatitudeColon + ApplicationManager.Gps.Connection.Latitude.ToString();
          m_longitudeLabel.Text = Properties.Resources.LongitudeColon + ApplicationManager.Gps.Connection.Longitude.ToString();
        }

        if ((ApplicationManager.Gps.Connection.GpsChangeType & GpsChangeType.Altitude) == GpsChangeType.Altitude)
        {
          m_elevationLabel.Text = Properties.Resources.ElevationColon + ApplicationManager.Gps.Connection.Altitude.ToString();
        }

        if ((ApplicationManager.Gps.Connection.GpsChangeType & GpsChangeType.CourseSpeed) == GpsChangeType.CourseSpeed)
        {
          m_bearingLabel.Text = Properties.Resources.BearingColon + ApplicationManager.Gps.Connection.Course.ToString();
          m_speedLabel.Text = Properties.Resources.SpeedColon + ApplicationManager.Gps.Connection.Speed.ToString();
        }

        if ((ApplicationManager.Gps.Connection.GpsChangeType & GpsChangeType.FixQuality) == GpsChangeType.FixQuality)
        {
          // Shown as PDOP and HDOP joined by a slash.
          m_pdopHdopLabel.Text = Properties.Resources.PdopHdopColon + ApplicationManager.Gps.Connection.PositionDilutionOfPrecision.ToString() + "/" + ApplicationManager.Gps.Connection.HorizontalDilutionOfPrecision.ToString();
        }

        if ((ApplicationManager.Gps.Connection.GpsChangeType & GpsChangeType.FixSatelliteCount) == GpsChangeType.FixSatelliteCount)
        {
          m_satellitesLabel.Text = Properties.Resources.SatellitesColon + ApplicationManager.Gps.Connection.FixSatelliteCount.ToString();
        }
      }));
    }

    /// <summary>
    /// Resets all twelve labels, group headings included, to their caption text with no values.
    /// </summary>
    private void ClearAttributes()
    {
      m_currentLocationLabel.Text = Properties.Resources.CurrentGpsLocation;
      m_latitudeLabel.Text = Properties.Resources.LatitudeColon;
      m_longitudeLabel.Text = Properties.Resources.LongitudeColon;
      m_elevationLabel.Text = Properties.Resources.ElevationColon;
      m_dateTimeLabel.Text = Properties.Resources.DateTimeColon;
      m_gpsQualityLabel.Text = Properties.Resources.GpsQuality;
      m_pdopHdopLabel.Text = Properties.Resources.PdopHdopColon;
      m_satellitesLabel.Text = Properties.Resources.SatellitesColon;
      m_fixTypeLabel.Text = Properties.Resources.FixTypeColon;
      m_navigationLabel.Text = Properties.Resources.Navigation;
      m_bearingLabel.Text = Properties.Resources.BearingColon;
      m_speedLabel.Text = Properties.Resources.SpeedColon;
    }

    /// <summary>
    /// Writes current values into the nine reading labels regardless of GpsChangeType; the three
    /// group labels keep their captions.
    /// </summary>
    private void InitAttributes()
    {
      m_dateTimeLabel.Text = Properties.Resources.DateTimeColon + ApplicationManager.Gps.Connection.DateTime.ToString();
      m_fixTypeLabel.Text = Properties.Resources.FixTypeColon + ApplicationManager.GetResourceString(ApplicationManager.Gps.Connection.FixStatus);
      m_pdopHdopLabel.Text = Properties.Resources.PdopHdopColon + ApplicationManager.Gps.Connection.PositionDilutionOfPrecision.ToString() + "/" + ApplicationManager.Gps.Connection.HorizontalDilutionOfPrecision.ToString();
      m_satellitesLabel.Text = Properties.Resources.SatellitesColon + ApplicationManager.Gps.Connection.FixSatelliteCount.ToString();
      m_latitudeLabel.Text = Properties.Resources.LatitudeColon + ApplicationManager.Gps.Connection.Latitude.ToString();
      m_longitudeLabel.Text = Properties.Resources.LongitudeColon + ApplicationManager.Gps.Connection.Longitude.ToString();
      m_elevationLabel.Text = Properties.Resources.ElevationColon + ApplicationManager.Gps.Connection.Altitude.ToString();
      m_bearingLabel.Text = Properties.Resources.BearingColon + ApplicationManager.Gps.Connection.Course.ToString();
      m_speedLabel.Text = Properties.Resources.SpeedColon + ApplicationManager.Gps.Connection.Speed.ToString();
    }
    #endregion Overridden Methods

    #region Event Handlers
    /// <summary>
    /// Toggles the connection based on its current state; the menu item text changes through the
    /// GpsOpened and GpsClosed events, not here.
    /// </summary>
    private void GpsConnectionMenuItem_Click(object sender, EventArgs e)
    {
      if (ApplicationManager.Gps.Connection.IsOpen)
      {
        GpsStatusPage.StopGps();
      }
      else if (!ApplicationManager.Gps.Connection.IsOpen)
      {
        GpsStatusPage.StartGps();
      }
    }

    /// <summary>
    /// Starts the GPS connection.
    /// </summary>
    /// <param name="suppressError">if set to <c>true</c> [suppress error].</param>
    /// <returns></returns>
    public static bool StartGps(bool suppressError)
    {
      // Returns true without doing anything when the connection is already open.
      bool success = true;
      if (!ApplicationManager.Gps.Connection.IsOpen)
      {
        try
        {
          // The finally block restores the cursor whether Open succeeds or throws.
          Cursor.Current = Cursors.WaitCursor;
          ApplicationManager.Gps.Connection.Open();
        }
        catch (Exception)
        {
          // Closing after a failed Open returns the connection to the closed state before the
          // error is reported. If Close itself throws, that exception leaves the method, though
          // the cursor is still reset.
          ApplicationManager.Gps.Connection.Close();
          if (!suppressError) MessageBox.Show(Properties.Resources.ErrorOpeningGpsConnection, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
          success = false;
        }
        finally
        {
          Cursor.Current = Cursors.Default;
        }
      }
      return success;
    }

    /// <summary>
    /// Starts the GPS connection.
    /// </summary>
    /// <returns></returns>
    public static bool StartGps()
    {
      // Convenience overload that reports failures to the user.
      return GpsStatusPage.StartGps(false);
    }

    /// <summary>
    /// Stops the GPS connection.
    /// </summary>
    /// <returns></returns>
    public static bool StopGps()
    {
      // Any exception from Close is swallowed and shown only as a false result, with no message.
      bool success = true;
      if (ApplicationManager.Gps.Connection.IsOpen)
      {
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          ApplicationManager.Gps.Connection.Close();
        }
        catch
        {
          success = false;
        }
        finally
        {
          Cursor.Current = Cursors.Default;
        }
      }
      return success;
    }

    protected override void OnClosed(EventArgs e)
    {
      // Removal with new delegate instances works because delegates compare equal by target and
      // method. Without it, the long-lived connection would keep referencing and calling into this
      // closed page.
      ApplicationManager.Gps.Connection.GpsChanged -= new EventHandler(GpsChanged);
      ApplicationManager.Gps.Connection.GpsClosed -= new EventHandler(GpsConnectionOpenClosed);
      ApplicationManager.Gps.Connection.GpsOpened -= new EventHandler(GpsConnectionOpenClosed);

      // PageBase.OnClosed may end the application when ExitAppOnClose is true.
      base.OnClosed(e);
    }

    #endregion

    #region Icon Handling
    /// <summary>
    /// Gets the icon for this page
    /// </summary>
    public override System.Drawing.Bitmap SmallIcon
    {
      get 
      { 
        // Both icons come from ApplicationManager, sized by IconSize.
        return ApplicationManager.GetGpsIcon(IconSize.Small);
      }
    }

    /// <summary>
    /// Gets the large icon for this page.
    /// </summary>
    public override System.Drawing.Bitmap LargeIcon
    {
      get
      {
        return ApplicationManager.GetGpsIcon(IconSize.Large);
      }
    }
    #endregion

    #region Connection Settings
    private void ConnectionSettingsMenuItem_Click(object sender, EventArgs e)
    {
      // Rechecked because the NoGpsPanel link reaches this handler even when the menu item is
      // disabled; for other connection types nothing happens.
      if (ApplicationManager.Gps.Connection is SerialPortGpsConnection)
      {
        GpsConnectionSettingsPage page = new GpsConnectionSettingsPage();
        // Navigates to the settings page through Flow, the same mechanism PageBase uses for
        // GoBack.
        Flow.GoForward(page);
      }
    }
    #endregion
  }
}
