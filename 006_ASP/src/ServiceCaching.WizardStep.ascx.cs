/*
 * Backs a service-wizard step for tile caching of a map or image service. On the first
 * non-postback render it registers a client load handler that calls LoadCaching. The data-source
 * picker is filtered by the wizard's service type. Picking a service parses its connection info
 * into the two private fields, sets the init script and asks the client to load the tiling scheme.
 * A callback checks the chosen service's page DPI against a well-known tiling scheme and writes a
 * warning into the page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.Display.Graphics;
using ESRI.ArcGIS.ADF.Web.Display.Drawing;

public partial class Modules_Services_Wizard_ServiceCaching : Page_Service_Wizard
{
    /// <summary>
    /// Set only by ParseFunctionCallArguments to "IImageServer" or "IMapServer". If the server
    /// object matches neither, the earlier value is kept.
    /// </summary>
    private string _selectedServiceType;
    /// <summary>
    /// Holds the layer name in brackets, e.g. LayerName "Roads" gives "[Roads]". An empty layer
    /// name leaves the earlier value.
    /// </summary>
    private string _selectedServiceName;

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected override void Page_PreRender(object sender, EventArgs e)
    {
        scriptpaths.Add(pathToDataSourcePickerJS);
        // Registering only on the first, non-postback render keeps PageLoad from being added again
        // on postbacks.
        if (firstRun && ManagerSite.IsPostback == false)
        {
            RegisterRequiredControlsStartupScript();
        }
    }

    protected override void OnSetDataSource()
    {
        string dsType = "";
        if (ServiceWizard.ServiceInfo.ServiceType == ManagerServiceType.MapServer) dsType = "MapLayer";
        else
            if (ServiceWizard.ServiceInfo.ServiceType == ManagerServiceType.ImageServer) dsType = "ImageLayer";
        dataSourceDiscovery.ShowDataSources(ServiceWizard.ServiceInfo.ConnectionString, dsType);
    }

    protected override void OnStepSpecificScript()
    {
        ParseInitializeScript();
    }

    protected void dataSourceDiscovery_ServicePicked(object sender, DataSource_OnServicePickedEventArgs e)
    {
        try
        {

            // The fields are filled first, so they are set before the init script and the
            // client-side calls below run.
            ParseFunctionCallArguments(e.ConnectionInfo);
            ManagerUtilities.SetInitializeScript(this, GetScriptBlock());
            ManagerUtilities.CallClientSideFunction(this, "LoadTilingSchemeForService", new string[] {});
            UpdateWizardServiceInfo();

        }
        catch (Exception ex)
        {
            // On any failure the client is reset through DefaultInit, which gets the edit mode as
            // a string.
            ManagerUtilities.PublishError("Connection Error.", ex);
            ManagerUtilities.CallClientSideFunction(this, "DefaultInit", new string[] { ParentPageEditMode.ToString() });
            
        }
    }

    private void ParseFunctionCallArguments(string dataSource)
    {
        try
        {
            // The data source is created as a map data source, then FromString loads the picked
            // connection info into it. The type is checked again after loading.
            DataSource ds = DataSourceFactory.CreateDataSource("ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapDataSource,ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer", false);
            ds.FromString(dataSource);
            if (ds.GetType().ToString() == "ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapDataSource")
            {
                IServerObjectManager os = ServerObjectManagerHelper.GetServerObjectManager(ParentPageConnection);
                if ((os != null) && (ds is MapDataSource))
                {
                    MapDataSource mds = (MapDataSource)ds;
                    // Both checks run in turn, so when both match, the IMapServer result set on
                    // the next line wins.
                    if (os.GetObject(mds.LayerName, mds.ServiceType) is IImageServer) _selectedServiceType = "IImageServer";
                    if (os.GetObject(mds.LayerName, mds.ServiceType) is IMapServer) _selectedServiceType = "IMapServer";
                    if (mds.LayerName != "") _selectedServiceName = "["+ mds.LayerName + "]";
                }
            }
        }
        catch (Exception ex)
        { ManagerUtilities.PublishError("Connection Error.", ex); }
    }

    private void RegisterRequiredControlsStartupScript()
    {
        try
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(@"function PageLoad(){ LoadCaching();  }");
            // The function text has no newline, so the script is one line: the PageLoad definition
            // followed by its add_load registration.
            sb.AppendLine("Sys.Application.add_load(PageLoad);");
            ManagerUtilities.SetInitializeScript(this, sb.ToString());
        }
        catch (Exception ex)
        { ManagerUtilities.PublishError("Connection Error.", ex); }
 
    }



    protected override void ParseServiceSnapShot()
    {
        try
        {
            // Cleared first, so it stays empty when there is no MapServer element or no matching
            // property.
            ServiceWizard.ServiceInfo.ConnectionString = ""; 
            XElement snapShotXMl = XElement.Parse(ServiceWizard.ServiceInfo.ASXML);
            XElement mapServer = snapShotXMl.Element("MapServer");
            if (mapServer != null)
            {
                XElement includeDataDynamicProperty = GetMapServiceProperty("clipMapToMapArea");
                if (includeDataDynamicProperty != null)
                    ServiceWizard.ServiceInfo.ConnectionString = includeDataDynamicProperty.Value;
                
            }

            // Runs whether or not a MapServer element was found.
            ManagerUtilities.CallClientSideFunction(this, "LoadTilingSchemeForService", new string[] {});
        }
        catch (Exception ex)
        { ManagerUtilities.PublishError("Connection Error.", ex); }
 
    }

    protected override void UpdateWizardServiceInfo()
    {
        try
        {

        }
        catch (Exception ex)
        { ManagerUtilities.PublishError("Connection Error.", ex); }
 
    }

    protected void CheckProjectionForWellKnownTilingScheme(object sender, CallbackButtonEventArgs e)
    {
        try
        {
            string inputString = e.CallbackArguments;
            // Expects two key=value pairs joined by '&'. For example, "service=Roads&scheme=VE_GM"
            // gives the name "Roads" and the scheme "VE_GM". A missing pair or '=' throws, and the
            // catch below handles it.
            string[] inputStringArray = inputString.Split(new char[] { '&' });

            string mapServiceName = inputStringArray[0].Split(new char[] { '=' })[1];
            string schemeType = inputStringArray[1].Split(new char[] { '=' })[1];


            IServerObjectManager som = ServerObjectManagerHelper.GetServerObjectManager(ParentPageConnection);
            MapDescription md = new MapDescription();
            md.Name = mapServiceName;
            IMapServerObjects mso = (IMapServerObjects)som.CreateObject("esriCarto.MapServerObjects", md);

            IMapServerInfo msi = mso.GetServerInfo(mso.DefaultMapName);

            // Cleared so an earlier warning does not stay. It stays empty for other scheme names
            // or a DPI of 256 or more.
            useTilingSchemeOfServiceDefined.InnerText = "";
            switch (schemeType)
            {
                case "ArcGISOnline":
                    // The cast drops the fraction, so a DPI of 255.9 becomes 255 and still shows
                    // the warning.
                    if ((int)msi.PageUnits.Dpi < 256)
                        useTilingSchemeOfServiceDefined.InnerText = "Map service will not work with well-known tiling scheme of ArcGISOnline";
                    break;
                case "VE_GM":
                    if ((int)msi.PageUnits.Dpi < 256)
                        useTilingSchemeOfServiceDefined.InnerText = "Map service will not work with well-known tiling scheme of Virtual Earth and Google Maps";
                    break;
            }
        }
        catch (Exception ex)
        { ManagerUtilities.PublishError("Error while querying.", ex); }
    }
}
