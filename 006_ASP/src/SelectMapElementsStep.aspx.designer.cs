/// <summary>The controls of the map elements step's markup (Modules/Applications/Wizard/SelectMapElementsStep.aspx).</summary>
public partial class Modules_Applications_Wizard_SelectMapElementsStep
{
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx dataSourceDiscovery;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager MapResourceManager1;
    protected global::System.Web.UI.WebControls.Panel pageElementsConfigurator;
    protected global::System.Web.UI.WebControls.Button btnPrevious;
    protected global::System.Web.UI.WebControls.Button btnNext;
    protected global::System.Web.UI.WebControls.Button btnFinish;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
