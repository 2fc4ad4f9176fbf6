/*
 * Runs a map-page mode whose map action is an AddVertexSketchTool. Its only status handling puts
 * the add-vertex help text in the info panel at status 1000. PushUI and PullUI change nothing.
 */
using System;

using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.Sketch;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
  internal class SketchMapMode : MapPageMode
  {
    AddVertexSketchTool m_addTool;
    bool m_disposed;

    public SketchMapMode()
    {
      m_addTool = new AddVertexSketchTool();
      m_addTool.StatusChanged +=
        new EventHandler<MapActionStatusChangedEventArgs>(MapActionStatusChangedInfoPanelListener);
      MenuItem.Text = "Stylus or Rocker";
      MapAction = m_addTool;

    }
    private void MapActionStatusChangedInfoPanelListener(object sender, MapActionStatusChangedEventArgs e)
    {
      int statusId = e.StatusId;
      switch (statusId)
      {
        case 1000:
          ProjectManager.Project.MapPage.SetInfoPanelText(Resources.AddVertexMapActionHelpString);
          break;
      }
    }

    #region IMapPage

    public override void PushUI()
    {
    }
    public override void PullUI()
    {
    }

    #endregion

    /// <summary>
    /// The m_disposed guard makes later calls do nothing; the tool is disposed only when disposing
    /// is true, and base.Dispose runs even if that throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (m_disposed) return;

      try
      {
        if (disposing && m_addTool != null)
        {
          m_addTool.Dispose();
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
