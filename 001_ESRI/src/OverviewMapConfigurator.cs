using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// Settings panel for an OverviewMap: which map resource it shows (one of the map's, or a separate one picked in the
/// services browser), the resource's image format and the static mode. On load it asks its page for the map's
/// resources (OverviewMapResourcesLoad) and sends them to the browser; changes come as callbacks "EventArg=..."
/// (resourceChanged&amp;UseResourceFromMap=&amp;MapResource=, imageTypeChanged&amp;ImageFormat=&amp;MapResource=,
/// modeChanged&amp;StaticMode=) and are raised as events.
/// </summary>
public class OverviewMapConfigurator : ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl
{
    public delegate void OnOverviewMapResourceChanged(object sender, bool useResourceFromMap, string mapResourceName);
    public delegate void OnOverviewMapResourcesLoad(object sender, out List<string> mapResourceNames, out string selectedOvMapResource, out bool usingResourceFromMap, out ImageFormat resourceImageFormat);
    public delegate void OnMapResourceImageTypeChanged(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ImageFormat imageFormat, string selectedOvMapResourceName);
    public delegate void OnOverviewMapModeChanged(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, bool useStaticMode);

    public event OnOverviewMapResourceChanged OverviewMapResourceChanged;
    public event OnOverviewMapResourcesLoad OverviewMapResourcesLoad;
    public event OnMapResourceImageTypeChanged MapResourceImageTypeChanged;
    public event OnOverviewMapModeChanged OverviewMapModeChanged;

    /// <summary>The overview map being configured (null when the page has none).</summary>
    public OverviewMap OverviewMap { get; set; }

    protected override void CreateChildControls()
    {
        Controls.Clear();
        Label description = new Label();
        description.Text = Resources.ManagerResources.OverviewMapTooltip;
        Controls.Add(description);
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        if (OverviewMapResourcesLoad == null || ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
            return;
        List<string> names;
        string selected;
        bool fromMap;
        ImageFormat format;
        OverviewMapResourcesLoad(this, out names, out selected, out fromMap, out format);
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        ScriptManager.RegisterStartupScript(this, GetType(), ID + "_resources", string.Format(
            "var {0}_resources = {{\"mapResources\":{1},\"selected\":{2},\"usingResourceFromMap\":{3},\"imageFormat\":{4}}};",
            ClientID, serializer.Serialize(names), serializer.Serialize(selected), serializer.Serialize(fromMap), serializer.Serialize(format.ToString())), true);
    }

    public override string GetCallbackResult()
    {
        NameValueCollection nvc = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
        switch (nvc["EventArg"])
        {
            case "resourceChanged":
                if (OverviewMapResourceChanged != null)
                    OverviewMapResourceChanged(this, Convert.ToBoolean(nvc["UseResourceFromMap"]), nvc["MapResource"]);
                break;
            case "imageTypeChanged":
                if (MapResourceImageTypeChanged != null)
                    MapResourceImageTypeChanged(this, (ImageFormat)Enum.Parse(typeof(ImageFormat), nvc["ImageFormat"]), nvc["MapResource"]);
                break;
            case "modeChanged":
                if (OverviewMapModeChanged != null)
                    OverviewMapModeChanged(this, Convert.ToBoolean(nvc["StaticMode"]));
                break;
        }
        return base.GetCallbackResult();
    }

    protected override HtmlTextWriterTag TagKey
    {
        get { return HtmlTextWriterTag.Div; }
    }
}
