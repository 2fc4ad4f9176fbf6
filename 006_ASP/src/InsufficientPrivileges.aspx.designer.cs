/// <summary>
/// The control of InsufficientPrivileges.aspx that the code-behind uses (the markup declares it).
/// </summary>
public partial class InsufficientPrivileges
{
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
