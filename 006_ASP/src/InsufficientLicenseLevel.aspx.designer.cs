/// <summary>
/// The control of InsufficientLicenseLevel.aspx that the code-behind uses (the markup declares it).
/// </summary>
public partial class InsufficientLicenseLevel
{
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
