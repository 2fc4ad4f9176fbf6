/// <summary>
/// The control of NotConnected.aspx that the code-behind uses (the markup declares it).
/// </summary>
public partial class NotConnected
{
    protected global::System.Web.UI.WebControls.Label Label2;
}
