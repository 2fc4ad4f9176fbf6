/*
 * Lets a user define a map-cache tiling scheme in a services wizard in two ways: by loading it
 * from an XML file picked in a share browser, or by copying it from an existing cached map
 * service. A third handler checks a service's projection against a well-known scheme. Each handler
 * serializes its result and queues a JavaScript call in the sending control's callback results, so
 * the page's client script does the form filling. CreateChildControls must run before
 * Page_PreRender, which reads shareBrowser.ClientID. The wizard's service type is shared through
 * session state.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.DataSources;

public partial class Modules_Services_Wizard_ServiceCaching : System.Web.UI.UserControl
{
    /// <summary>
    /// Stays null until CreateChildControls builds it, and Page_PreRender dereferences it.
    /// </summary>
    private ShareBrowser shareBrowser = null;

    protected override void CreateChildControls()
    {
        base.CreateChildControls();
       
        // Clearing first means a repeated CreateChildControls call does not add a second browser
        // to the dialog.
        TilingSchemeXmlFileDialog.Controls.Clear();
        shareBrowser = new ShareBrowser();
        shareBrowser.ID = "shareBrowser";
        // Only .xml files are offered, because the picked file is parsed as tiling scheme XML in
        // shareBrowser_ResourcePicked.
        shareBrowser.BrowsableFileExtensions = new string[] { ".xml" };
        shareBrowser.ShareHostName = ServerManagerFactory.GetSOMServerHost();
        // Comes from session state, so it is null if the wizard has not stored a service type yet.
        shareBrowser.ServiceType = ServiceType;
        shareBrowser.ResourcePicked += new FileBrowser.OnResourcePicked(shareBrowser_ResourcePicked);
        TilingSchemeXmlFileDialog.Controls.Add(shareBrowser);

        // Discovery is limited to map servers because dataSourceDiscovery_ServicePicked opens a
        // MapServerProxy on the picked service.
        dataSourceDiscovery.ResourceTypes = new ResourceType[] { ResourceType.MapServer };
    }

    private void shareBrowser_ResourcePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, BrowserItem item)
    {
        string filePath = item.ItemValue;

        IMapServicesCacheManager mapServicesCacheManager = ServerManagerFactory.GetMapServicesCacheManager();
        ITilingSchemeInfo tilingScheme = mapServicesCacheManager.GetTilingSchemeInfoFromXmlFile(filePath);

        // If the file yields no scheme, no script is queued, so the client gets no callback call.
        if (tilingScheme != null)
        {
            System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
            string jsonTilingSchemeInfo = ser.Serialize(tilingScheme);

            // The JSON is inserted as an object literal argument, e.g.
            // TilingSchemeFromXmlFileOnLoad({...});.
            string eventScript = string.Format("TilingSchemeFromXmlFileOnLoad({0});", jsonTilingSchemeInfo);
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(eventScript));
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // We just need to add only once.
        if (!IsPostBack)
        {
            // Each {n} is filled by the argument at the same position in the Format call below.
            // The first nine are client IDs that the client script uses to find controls, and the
            // last three are localized messages.
            string script = @"
                                    g_btnSuggestScaleValuesClientID = '{0}';                                    
                                    g_btnSuggestClientID = '{1}';
                                    g_btnLaunchTilingSchemeWindowClientID = '{2}';
                                    g_btnAdvancedOptionsLaunchWindowClientID = '{3}';
                                    g_btnDeleteScaleClientID = '{4}';
                                    g_lstTilingSchemeOptionsClientID = '{5}';                                                                        
                                    g_btnCheckProjectionForWellKnownTilingSchemeClientID = '{6}';
                                    shareBrowserComponentID = '{7}';
                                    shareBrowserModalExtenderID = '{8}';
                                    r_TilesFromExistingCache = '{9}';
                                    r_TilesFromCacheBeingDefined = '{10}';
                                    r_NoScaleSpecified = '{11}';
                                    ";
            script = string.Format(script, btnSuggestScaleValues.ClientID, btnShowSuggestPanel.ClientID, btnLaunchTilingSchemeWindow.ClientID, btnAdvancedOptionsLaunchWindow.ClientID,
                               btnDeleteScaleValue.ClientID, lstTilingSchemeOptions.ClientID, btnCheckProjectionForWellKnownTilingScheme.ClientID,
                               shareBrowser.ClientID, shareBrowserModalExtender.ClientID, Resources.ManagerResources.UsingTilesFromExistingCache,
                               Resources.ManagerResources.UsingTilesFromCacheBeingDefined, Resources.ManagerResources.NoScaleSpecified);

            // The "startup" key together with this control's type identifies the script, and the
            // true flag makes the ScriptManager add the script tags.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "startup", script, true);
        }
    }

    protected void dataSourceDiscovery_ServicePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ResourceInfo rsInfo, string resourceName, DataSourceInfo dsInfo)
    {
        // A null resource or an empty service name returns without queuing any script.
        if (rsInfo == null)
            return;
        string serviceName = GetServiceNameFromResourceDefinition(rsInfo.ResourceDefinition);

        if (string.IsNullOrEmpty(serviceName))
            return;

        // When the service has no cache, this object is still serialized with its default values.
        TilingSchemeInfo tilingSchemeInfo = new TilingSchemeInfo();
        ITilingSchemeInfo tilingSchemeInfoInterface = tilingSchemeInfo as ITilingSchemeInfo;

        bool hasSingleFusedMapCache;
        using (ESRI.ArcGIS.ADF.ArcGISServer.MapServerProxy mapServerProxy = ESRI.ArcGIS.ADF.ArcGISServer.MapServerProxy.Create(dsInfo.DataSourceDefinition, serviceName, dsInfo.Identity))
        {
            ESRI.ArcGIS.ADF.ArcGISServer.TileCacheInfo tileCacheInfo = null;
            ESRI.ArcGIS.ADF.ArcGISServer.TileImageInfo tileImageInfo = null;
            string mapName = mapServerProxy.GetDefaultMapName();
            hasSingleFusedMapCache = true;
            // Any exception while reading tile info is taken to mean the service has no single
            // fused cache, and the error is not rethrown.
            try
            {
                tileCacheInfo = mapServerProxy.GetTileCacheInfo(mapName);
                tileImageInfo = mapServerProxy.GetTileImageInfo(mapName);
            }
            catch (Exception)
            {
                hasSingleFusedMapCache = false;
            }

            if (hasSingleFusedMapCache)
            {
                tilingSchemeInfoInterface.HasSingleFusedMapCache = true;
                tilingSchemeInfoInterface.ScaleLevels = new System.Collections.Generic.List<double>();
                // Adds one scale per level of detail, in the order the server returns them.
                foreach (ESRI.ArcGIS.ADF.ArcGISServer.LODInfo levels in tileCacheInfo.LODInfos)
                    tilingSchemeInfoInterface.ScaleLevels.Add(levels.Scale);
                tilingSchemeInfoInterface.TileCacheInfo.Dpi = tileCacheInfo.DPI;
                tilingSchemeInfoInterface.TileCacheInfo.TileCols = tileCacheInfo.TileCols;
                tilingSchemeInfoInterface.TileCacheInfo.TileOriginX = (tileCacheInfo.TileOrigin as ESRI.ArcGIS.ADF.ArcGISServer.PointN).X;
                tilingSchemeInfoInterface.TileCacheInfo.TileOriginY = (tileCacheInfo.TileOrigin as ESRI.ArcGIS.ADF.ArcGISServer.PointN).Y;
                tilingSchemeInfoInterface.TileCacheInfo.TileRows = tileCacheInfo.TileRows;
                tilingSchemeInfoInterface.TileImageInfo.CompressionQuality = tileImageInfo.CompressionQuality;
                tilingSchemeInfoInterface.TileImageInfo.ImageFormat = tileImageInfo.CacheTileFormat;
                // Case-insensitive, so "True" gives true, while "false" or null gives false.
                tilingSchemeInfoInterface.TileImageInfo.IsAntiAliased = string.Compare(tileImageInfo.Antialiasing, "true", true) == 0;
            }
        }

        System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
        string jsonTilingSchemeInfo = ser.Serialize(tilingSchemeInfoInterface);

        // Lowercase literals are written out because bool.ToString yields "True", which is not a
        // JavaScript boolean.
        string referenceIfHasSingleFusedMapCache = (hasSingleFusedMapCache == false ? "false" : "true");

        // The message is empty when the cache was read.
        string errorMessage = hasSingleFusedMapCache == false ? Resources.ManagerResources.ServiceNotBeenCached : string.Empty;
        // Yields, for example, TilingSchemeFromMapServiceOnLoad({...},false,'message');.
        string eventScript = string.Format("TilingSchemeFromMapServiceOnLoad({0},{1},'{2}');", jsonTilingSchemeInfo, referenceIfHasSingleFusedMapCache, errorMessage);

        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(eventScript));
    }

    private string GetServiceNameFromResourceDefinition(string resourceDef)
    {
        string name = string.Empty;
        if (!string.IsNullOrEmpty(resourceDef))
        {
            // Takes the token after the first '@', so "x@MyService" gives "MyService". Input with
            // no '@' gives an empty string, and so does "x@".
            string[] tokens = resourceDef.Split('@');
            if (tokens.Length > 1)
                name = tokens[1];
        }
        return name;
    }

    /// <summary>
    /// Validate if it fits into some of the well known tiling schemes, returning the result
    /// to the client script
    /// </summary>
    /// <param name="sender">Sender parameter</param>
    /// <param name="e">Event parameter</param>
    protected void CheckProjectionForWellKnownTilingScheme(object sender, EventArgs e)
    {
        CallbackButton cbSender = sender as CallbackButton;
        // These keys must match the names the client script puts in the callback arguments.
        string serviceName = cbSender.CallbackArguments["serviceName"];
        string schemeType = cbSender.CallbackArguments["schemeType"];

        string resultValidation = HasValidProjection(serviceName, schemeType) == true ? "true" : "false";

        System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
        // The serializer quotes and escapes the value, and a null scheme type becomes the
        // JavaScript string "".
        string jsSchemeType = ser.Serialize(schemeType ?? string.Empty);

        // The first argument is the bare literal true or false, the second is the quoted scheme
        // type.
        string eventScript = string.Format("WellKnownTilingScheme_OnValidate({0},{1},'{2}');", resultValidation, jsSchemeType, Resources.ManagerResources.WrongProjection);
        cbSender.CallbackResults.Add(CallbackResult.CreateJavaScript(eventScript));
    }

    private bool HasValidProjection(string serviceName, string schemeType)
    {
        bool result = false;
        // An empty service name returns false without calling the cache manager.
        if (!string.IsNullOrEmpty(serviceName))
        {
            IMapServicesCacheManager mapServicesCacheManager = ServerManagerFactory.GetMapServicesCacheManager();
            result = mapServicesCacheManager.HasValidProjection(serviceName, schemeType);
        }

        return result;
    }

    private string ServiceType
    {
        // The as cast yields null when the key is absent or holds a non-string.
        get { return Session["ServiceWizardServiceType"] as string; }
        set { Session["ServiceWizardServiceType"] = value; }
    }
}
