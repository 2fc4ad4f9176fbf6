/*
 * Adapts the data source discovery control. On load it prepares discovery, and the drag setting is
 * forwarded to the panel table. String attributes are parsed into its properties. Initialization
 * is skipped for framework callback requests, and when the control is not limited to ArcGIS Server
 * it registers a localization resource for each listener family.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.Resources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.REST;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Extensions;
using ESRI.ArcGIS.Mobile.SystemFramework;

public partial class Framework_UserControls_DataSourceDiscovery_DataSourceDiscovery : DataSourceDiscovery
{
  private void Page_Load(object sender, EventArgs e)
  {
    PrepareDiscovery();    
  }

  #region DataSourceDiscovery Overloaded Methods

  /// <summary>
  /// Setter only: the value goes to PanelTable and is not stored here.
  /// </summary>
  public override bool AllowDraggingPopup
  {
    set
    {
      PanelTable.AllowDraggingPopup = value;
    }
  }

  /// <summary>
  /// Each attribute is applied only if it is present and not blank after trimming; a blank value
  /// keeps the current setting.
  /// </summary>
  public override void ParseControlAttributes(string attributes)
  {
    ControlParser cp = new ControlParser(attributes);

    if (cp.ExistAttribute(Constants.STRINGATTRBQOTE))
    {
      string str = cp.Attributes[Constants.STRINGATTRBQOTE];
      if (str.Trim().Length > 0)
        this.Quote = str;
    }

    if (cp.ExistAttribute(Constants.STRINGATTRDBLCLSCRIPT))
    {
      string str = cp.Attributes[Constants.STRINGATTRDBLCLSCRIPT];
      if (str.Trim().Length > 0)
        this.DoubleClickJavascript = str;
    }

    if (cp.ExistAttribute(Constants.STRINGATTRARCGISSERVERONLY))
    {
      string str = cp.Attributes[Constants.STRINGATTRARCGISSERVERONLY];
      // bool.Parse accepts only "true" or "false" in any letter case and throws FormatException
      // for anything else.
      if (str.Trim().Length > 0)
        this.ArcGISServerOnly = bool.Parse(str);
    }

    if (cp.ExistAttribute(Constants.STRINGDATASRCEXPLORERWIDTH))
    {
      string str = cp.Attributes[Constants.STRINGDATASRCEXPLORERWIDTH];
      if (str.Trim().Length > 0)
      {
        // Any Unit.Parse failure is swallowed, so a bad size such as "wide" leaves the current
        // size in place.
        try { DataSourceExplorerWidth = Unit.Parse(str); }
        catch { };
      }
    }

    if (cp.ExistAttribute(Constants.STRINGDATASRCEXPLORERHEIGHT))
    {
      string str = cp.Attributes[Constants.STRINGDATASRCEXPLORERHEIGHT];
      if (str.Trim().Length > 0)
      {
        try { DataSourceExplorerHeight = Unit.Parse(str); }
        catch { };
      }
    }

    if (cp.ExistAttribute(Constants.STRINGATTRSVCDETAILSWIDTH))
    {
      string str = cp.Attributes[Constants.STRINGATTRSVCDETAILSWIDTH];
      if (str.Trim().Length > 0)
      {
        try { ServiceDetailsControlWidth = Unit.Parse(str); }
        catch { };
      }
    }

    if (cp.ExistAttribute(Constants.STRINGATTRSVCDETAILSHEIGHT))
    {
      string str = cp.Attributes[Constants.STRINGATTRSVCDETAILSHEIGHT];
      if (str.Trim().Length > 0)
      {
        try { ServiceDetailsControlHeight = Unit.Parse(str); }
        catch { };
      }
    }
  }

  protected override void OnInit(EventArgs e)
  {
    // Runs even for callback requests, because it comes before the early return below.
    SetInternetConfiguration();

    // For framework callback URLs, base.OnInit is not called at all.
    if (ig_services.IsFrameworkCallbackUrl)
      return;

    base.OnInit(e);

    if (!(this.ArcGISServerOnly))
    {
      // Holds one name per family, in family order.
      string[] rnames = new string[this.familyListener.Families.Length];
      for (int i = 0; i < this.familyListener.Families.Length; i++)
      {
        ResourceManager rm = ResourceManager.GetInstance(this.familyListener.Families[i]);
        rnames[i] = rm.Name;

        // Uses ResourceName when the resource manager is not file based and has a name; otherwise
        // it uses SampleName.
        if (!rm.IsResourceFile && !string.IsNullOrEmpty(rm.ResourceName))
          ASP.UILocalization.registerResource(rnames[i], rm.ResourceName);
        else
          ASP.UILocalization.registerResource(rnames[i], rm.SampleName);
      }
    }
  }

  #endregion // DataSourceDiscovery Overloaded Methods
}
