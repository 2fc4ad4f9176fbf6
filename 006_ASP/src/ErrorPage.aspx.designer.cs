/// <summary>
/// The control of ErrorPage.aspx that the code-behind uses (the markup declares it).
/// </summary>
public partial class ErrorPage
{
    protected global::System.Web.UI.WebControls.Label lblErrorMsg;
}
