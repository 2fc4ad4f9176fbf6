// The controls of CreateKML.aspx that its code uses.
public partial class Applications_CreateKML
{
    protected global::Applications_CreateKML_ServicesAndLayers ServicesAndLayers;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNoServices;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl wizard;
    protected global::System.Web.UI.WebControls.Button btnNext;
    protected global::System.Web.UI.WebControls.Button btnPrevious;
    protected global::System.Web.UI.WebControls.Button btnFinish;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnFinishWizard;
}
