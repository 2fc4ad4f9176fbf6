// Fields of the users list control (its markup: Modules/Security/UserControls/UserCollapsibleListView.ascx).
public partial class Security_UserControls_UserCollapsibleListView
{
    protected global::System.Web.UI.HtmlControls.HtmlTableRow cmdBar;
    protected global::System.Web.UI.WebControls.HyperLink cmdAddUser;
    protected global::Modules_Security_UserControls_SearchFor SearchPanel;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow domainBar;
    protected global::System.Web.UI.WebControls.RadioButton rbLocal;
    protected global::System.Web.UI.WebControls.RadioButton rbDomain;
    protected global::System.Web.UI.WebControls.Panel UsersPanel;
    protected global::System.Web.UI.WebControls.Repeater dtlUsers;
    protected global::System.Web.UI.WebControls.Panel ErrorMessage;
    protected global::System.Web.UI.WebControls.Label lblErrMsg;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton cbtnDelete;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton cbtnSearch;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSwitchPageNumber;
}
