// Fields of the roles list control, whose tree ASP.modules_security_usercontrols_rolescollapsiblelistview_ascx builds.
public partial class Security_UserControls_RolesCollapsibleListView
{
    protected global::System.Web.UI.HtmlControls.HtmlTableRow cmdBar;
    protected global::System.Web.UI.WebControls.Image Image2;
    protected global::System.Web.UI.WebControls.HyperLink cmdAddRole;
    protected global::Modules_Security_UserControls_SearchFor SearchPanel;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow domainBar;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.RadioButton rbLocal;
    protected global::System.Web.UI.WebControls.RadioButton rbDomain;
    protected global::System.Web.UI.WebControls.Panel RolesPanel;
    protected global::System.Web.UI.WebControls.Repeater dtlRoles;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divProviderError;
    protected global::System.Web.UI.WebControls.Label lblProviderErrorMsg;
    protected global::System.Web.UI.WebControls.Panel ErrorMessage;
    protected global::System.Web.UI.WebControls.Label lblErrMsg;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton cbtnDelete;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton cbtnSearch;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSwitchPageNumber;
}
