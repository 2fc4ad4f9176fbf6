// The controls of the service wizard's Caching tab that its code reads, as the precompiled control class
// (ASP.modules_services_wizard_servicecaching_ascx) builds them.
public partial class Modules_Services_Wizard_ServiceCaching
{
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnCheckProjectionForWellKnownTilingScheme;
    protected System.Web.UI.WebControls.ListBox lstTilingSchemeOptions;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnSuggestScaleValues;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnShowSuggestPanel;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnLaunchTilingSchemeWindow;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnAdvancedOptionsLaunchWindow;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnDeleteScaleValue;
    protected System.Web.UI.WebControls.Panel TilingSchemeXmlFileDialog;
    protected AjaxControlToolkit.ModalPopupExtender shareBrowserModalExtender;
    protected ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx dataSourceDiscovery;
}
