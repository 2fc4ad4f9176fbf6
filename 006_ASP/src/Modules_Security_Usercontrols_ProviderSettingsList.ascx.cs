using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The list of membership or role providers that the security wizard offers as stores: one row per provider,
/// built by the item template that the step gives it (ProviderSettingsItemTemplate).
/// </summary>
public partial class Modules_Security_Usercontrols_ProviderSettingsList : System.Web.UI.UserControl
{
    protected Repeater ProviderList;

    /// <summary>"membership" or "role": which providers the list shows (the rows' radio buttons are named after it).</summary>
    public string ServiceName { get; set; }

    public ITemplate ItemTemplate
    {
        get { return ProviderList.ItemTemplate; }
        set { ProviderList.ItemTemplate = value; }
    }

    public object DataSource
    {
        get { return ProviderList.DataSource; }
        set { ProviderList.DataSource = value; }
    }

    public override void DataBind()
    {
        ProviderList.DataBind();
    }
}
