// The controls of the services settings page (Modules/Services/Settings.aspx) that its code reads.
public partial class Modules_Services_Settings
{
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.WebControls.TextBox txtUserName;
    protected System.Web.UI.HtmlControls.HtmlTableRow rowPassword;
    protected System.Web.UI.WebControls.TextBox txtPassword;
    protected System.Web.UI.WebControls.Literal FailureText;
}
