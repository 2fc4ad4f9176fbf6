/*
 * Runs GPS averaging as a map-page mode for the feature being collected, with a
 * GpsAveragingMapAction built from the collect-features module's layer and geometry. Two listeners
 * react to each status change of that action: one writes the info panel's help text and
 * traffic-light icon, and the other disables and later restores the module's menu items and shows
 * or hides the GPS display. The mode can be entered only once GPS has started. It is cleared if
 * the GPS connection closes while the mode is checked. Dispose detaches the GPS connection
 * handlers.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeatures;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Status;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
  internal class GpsAveragingMode : MapPageMode
  {
    /// <summary>
    /// Supplies the feature layer, geometry and menu items used by this mode; the constructor
    /// rejects null.
    /// </summary>
    CollectFeaturesMapModule m_collectFeaturesMapModule;
    GpsAveragingMapAction m_gpsAveragingMapAction;
    /// <summary>
    /// Holds only the items this mode itself disabled at status 1100, so the restore step
    /// re-enables those and leaves alone any that were already disabled.
    /// </summary>
    List<MenuItem> m_disabledMenuItems = new List<MenuItem>();
    /// <summary>
    /// Set when status 1101 arrives for a point geometry; PushUI checks it to hide the GPS display
    /// again.
    /// </summary>
    bool m_gpsHidden;
    bool m_disposed;

    public GpsAveragingMode(CollectFeaturesMapModule collectFeaturesMapModule)
    {
      if (collectFeaturesMapModule == null)
      {
        throw new ArgumentNullException("collectFeaturesMapModule");
      }
      m_collectFeaturesMapModule = collectFeaturesMapModule;

      // The action and the 1101 handling both use the module's Geometry object to decide what text
      // to show.
      m_gpsAveragingMapAction = new GpsAveragingMapAction(
        m_collectFeaturesMapModule.FeatureLayer, m_collectFeaturesMapModule.Geometry);
      m_gpsAveragingMapAction.StatusChanged +=
        new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChangedMenuItemListener);
      m_gpsAveragingMapAction.StatusChanged +=
        new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChangedInfoPanelListener);
      MapAction = m_gpsAveragingMapAction;

      MenuItem.Text = "GPS Averaging";

      // One handler serves both events; Dispose removes both subscriptions.
      ApplicationManager.Gps.Connection.GpsOpened += new EventHandler(GpsConnectionOpenedOrClosed);
      ApplicationManager.Gps.Connection.GpsClosed += new EventHandler(GpsConnectionOpenedOrClosed);
    }

    /// <summary>
    /// Hides the GPS display again only if a finished point hid it earlier.
    /// </summary>
    public override void PushUI()
    {
      if (m_gpsHidden)
      {
        ProjectManager.Project.MapPage.HideGpsDisplay();
      }
    }

    public override void PullUI()
    {
      ProjectManager.Project.MapPage.ShowGpsDisplay();
    }

    /// <summary>
    /// If the item is unchecked and StartGps returns false, base.MenuItemClick is skipped and the
    /// mode is not entered; a checked item always reaches the base call.
    /// </summary>
    protected override void MenuItemClick(object sender, System.EventArgs e)
    {
      if (!MenuItem.Checked)
      {
        if (!GpsStatusPage.StartGps())
        {
          return;
        }
      }
      base.MenuItemClick(sender, e);
    }

    /// <summary>
    /// Opening the connection leaves IsOpen true, so this does nothing; closing it while the mode
    /// is active clears the mode.
    /// </summary>
    private void GpsConnectionOpenedOrClosed(object sender, System.EventArgs e)
    {
      if (!ApplicationManager.Gps.Connection.IsOpen)
      {
        if (MenuItem.Checked)
        {
          ProjectManager.Project.MapPage.ClearMode();
        }
      }
    }

    private void MapActionStatusChangedInfoPanelListener(object sender, MapActionStatusChangedEventArgs e)
    {
      switch (e.StatusId)
      {
        // Shows the help text and a green or red icon, chosen by IsGpsQualityAcceptable.
        case 1000:
          ProjectManager.Project.MapPage.SetInfoPanelText(Resources.GpsAveragingHelpString);
          if (m_gpsAveragingMapAction.IsGpsQualityAcceptable)
          {
            ProjectManager.Project.MapPage.SetInfoPanelImage(ApplicationManager.GetResourceIcon(
              "TrafficLightGreen", IconSize.Small));
          }
          else
          {
            ProjectManager.Project.MapPage.SetInfoPanelImage(ApplicationManager.GetResourceIcon(
              "TrafficLightRed", IconSize.Small));
          }
          break;
        case 1001:
          ProjectManager.Project.MapPage.SetInfoPanelImage(null);
          break;
        case 1101:
          // A point gets its own finished text; other geometries get accept-or-continue text when
          // valid, or only continue text when not yet valid.
          if (m_collectFeaturesMapModule.Geometry is Point)
          {
            ProjectManager.Project.MapPage.SetInfoPanelText(
              Resources.GpsAveragingPointFinishedHelpString);
          }
          else if (m_collectFeaturesMapModule.Geometry.IsValid)
          {
            ProjectManager.Project.MapPage.SetInfoPanelText(
              Resources.GpsAveragingPressAcceptToContinueOrPressDownToCollectNextVertext);
          }
          else
          {
            ProjectManager.Project.MapPage.SetInfoPanelText(
              Resources.GpsAveragingPressDownToCollectNextVertex);
          }
          break;
        case 1102:
          ProjectManager.Project.MapPage.SetInfoPanelText(Resources.GpsAveragingHelpString);
          break;
        case 1100:
        case 1103:
          // GoodPositionsAcquired and MinimumPositions fill the format string's first and second
          // placeholders, using current UI culture number formatting.
          string infoString = string.Format(
            System.Globalization.CultureInfo.CurrentUICulture.NumberFormat,
            Resources.GpsAveragingNowHelpString,
            m_gpsAveragingMapAction.GoodPositionsAcquired, m_gpsAveragingMapAction.MinimumPositions);
          ProjectManager.Project.MapPage.SetInfoPanelText(infoString);
          break;
        // Refreshes only the icon and leaves the panel text unchanged.
        case 1105:
          if (m_gpsAveragingMapAction.IsGpsQualityAcceptable)
          {
            ProjectManager.Project.MapPage.SetInfoPanelImage(ApplicationManager.GetResourceIcon(
              "TrafficLightGreen", IconSize.Small));
          }
          else
          {
            ProjectManager.Project.MapPage.SetInfoPanelImage(ApplicationManager.GetResourceIcon(
              "TrafficLightRed", IconSize.Small));
          }
          break;
      }
    }

    private void MapActionStatusChangedMenuItemListener(object sender, MapActionStatusChangedEventArgs e)
    {
      if (e.StatusId == 1100)
      {
        MenuItem item = null;

        // Each of these five items is disabled and recorded only if it is enabled now; for
        // example, an Accept item that is already off stays off after the restore.
        item = m_collectFeaturesMapModule.GpsCollectionSettingsMenuItem;
        if (item.Enabled)
        {
          item.Enabled = false;
          m_disabledMenuItems.Add(item);
        }
        item = m_collectFeaturesMapModule.OffsetLocationMenuItem;
        if (item.Enabled)
        {
          item.Enabled = false;
          m_disabledMenuItems.Add(item);
        }
        item = m_collectFeaturesMapModule.CollectUsingMenuItem;
        if (item.Enabled)
        {
          item.Enabled = false;
          m_disabledMenuItems.Add(item);
        }
        item = m_collectFeaturesMapModule.CancelLastLocationMenuItem;
        if (item.Enabled)
        {
          item.Enabled = false;
          m_disabledMenuItems.Add(item);
        }
        item = m_collectFeaturesMapModule.AcceptMenuItem;
        if (item.Enabled)
        {
          item.Enabled = false;
          m_disabledMenuItems.Add(item);
        }
      }
      else if ((e.StatusId == 1102)
        || (e.StatusId == 1101))
      {
        // After the items are re-enabled the list is cleared, so a later 1101 or 1102 has nothing
        // to restore.
        foreach (MenuItem item in m_disabledMenuItems)
        {
          item.Enabled = true;
        }
        m_disabledMenuItems.Clear();
      }

      // The GPS display is shown at 1100 and 1004, and hidden only at 1101 for a point.
      if (e.StatusId == 1100)
      {
        ProjectManager.Project.MapPage.ShowGpsDisplay();
      }
      else if (e.StatusId == 1004)
      {
        ProjectManager.Project.MapPage.ShowGpsDisplay();
      }
      else if (e.StatusId == 1101)
      {
        if (m_collectFeaturesMapModule.Geometry is Point)
        {
          ProjectManager.Project.MapPage.HideGpsDisplay();
          m_gpsHidden = true;
        }
      }
    }
    /// <summary>
    /// The m_disposed guard makes repeat calls do nothing. The GPS handlers are detached even when
    /// disposing is false. The finally block runs base.Dispose and sets the flag even if detaching
    /// throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (m_disposed) return;

      try
      {
        if ((ApplicationManager.Gps != null) && (ApplicationManager.Gps.Connection != null))
        {
          // A new delegate for the same method and target matches the one added, so this removes
          // the subscription.
          ApplicationManager.Gps.Connection.GpsOpened -= new EventHandler(GpsConnectionOpenedOrClosed);
          ApplicationManager.Gps.Connection.GpsClosed -= new EventHandler(GpsConnectionOpenedOrClosed);
        }
        if (disposing && m_gpsAveragingMapAction != null)
        {
          m_gpsAveragingMapAction.Dispose();
        }
      }
      finally
      {
        base.Dispose(disposing);
        m_disposed = true;
      }
    }
  }
}
