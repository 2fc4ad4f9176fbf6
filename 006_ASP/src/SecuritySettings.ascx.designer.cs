using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Modules_Security_UserControls_SecuritySettings
{
    protected Label Label2;
    protected Label Label3;
    protected Label lblEnableSecurity;
    protected Label lblIsSecurityEnabled;
    protected Panel IsSecurityEnabled;
    protected Button btnEnableSecurity;
    protected Panel EnableSecurityButton;
    protected ASP.modules_security_usercontrols_tokensettings_ascx TokenSettings1;
    protected Panel pnlTokens;
    protected ASP.modules_security_usercontrols_enablesecurity_ascx EnableSecurity1;
    protected HtmlGenericControl SecuritySectionDiv;

    protected override void FrameworkInitialize()
    {
        base.FrameworkInitialize();
        BuildControlTree();
    }

    /// <summary>
    /// Builds the security section with its status, enable button and token settings.
    /// </summary>
    private void BuildControlTree()
    {
        Label2 = new Label();
        Label2.ApplyStyleSheetSkin(Page);
        Label2.ID = "Label2";
        Label2.Font.Bold = true;
        Label2.Text = Resources.ManagerResources.SecurityForGISServicesLabel;

        Label3 = new Label();
        Label3.ApplyStyleSheetSkin(Page);
        Label3.ID = "Label3";
        Label3.Text = Resources.ManagerResources.SecurityForGISServicesMsg;

        lblEnableSecurity = new Label();
        lblEnableSecurity.ApplyStyleSheetSkin(Page);
        lblEnableSecurity.ID = "lblEnableSecurity";
        lblEnableSecurity.Text = Resources.ManagerResources.SecurityForGISServicesPrompt;

        lblIsSecurityEnabled = new Label();
        lblIsSecurityEnabled.ApplyStyleSheetSkin(Page);
        lblIsSecurityEnabled.ID = "lblIsSecurityEnabled";
        lblIsSecurityEnabled.Font.Bold = true;

        IsSecurityEnabled = new Panel();
        IsSecurityEnabled.ApplyStyleSheetSkin(Page);
        IsSecurityEnabled.ID = "IsSecurityEnabled";
        IsSecurityEnabled.Controls.Add(lblIsSecurityEnabled);

        btnEnableSecurity = new Button();
        btnEnableSecurity.ApplyStyleSheetSkin(Page);
        btnEnableSecurity.ID = "btnEnableSecurity";
        btnEnableSecurity.CssClass = "button";
        btnEnableSecurity.OnClientClick = "showEnableSecurityModalDialog();return false;";
        btnEnableSecurity.Text = Resources.ManagerResources.Enable;

        EnableSecurityButton = new Panel();
        EnableSecurityButton.ApplyStyleSheetSkin(Page);
        EnableSecurityButton.ID = "EnableSecurityButton";
        EnableSecurityButton.Controls.Add(btnEnableSecurity);

        TokenSettings1 = new ASP.modules_security_usercontrols_tokensettings_ascx();
        TokenSettings1.InitializeAsUserControl(Page);
        TokenSettings1.ID = "TokenSettings1";

        pnlTokens = new Panel();
        pnlTokens.ApplyStyleSheetSkin(Page);
        pnlTokens.ID = "pnlTokens";
        pnlTokens.Attributes["style"] = "display:block;";
        pnlTokens.Controls.Add(new LiteralControl("\r\n  "));
        pnlTokens.Controls.Add(TokenSettings1);
        pnlTokens.Controls.Add(new LiteralControl("\r\n"));

        EnableSecurity1 = new ASP.modules_security_usercontrols_enablesecurity_ascx();
        EnableSecurity1.InitializeAsUserControl(Page);
        EnableSecurity1.ID = "EnableSecurity1";

        SecuritySectionDiv = new HtmlGenericControl("div");
        SecuritySectionDiv.ID = "SecuritySectionDiv";
        SecuritySectionDiv.Controls.Add(new LiteralControl("\r\n<table id=\"tblSecuritySection\" style=\"width: 432px\" cellpadding=\"5\">  \r\n  <tr>\r\n  <td>\r\n  "));
        SecuritySectionDiv.Controls.Add(Label2);
        SecuritySectionDiv.Controls.Add(new LiteralControl("\r\n  </td>\r\n  </tr>\r\n  <tr>\r\n    <td>\r\n      "));
        SecuritySectionDiv.Controls.Add(Label3);
        SecuritySectionDiv.Controls.Add(new LiteralControl("      \r\n    </td>\r\n  </tr>\r\n  <tr>\r\n  <td>\r\n  <table id=\"tblSecuritySectionInner\" cellpadding=\"5\">\r\n  <tr>\r\n  <td>\r\n    "));
        SecuritySectionDiv.Controls.Add(lblEnableSecurity);
        SecuritySectionDiv.Controls.Add(new LiteralControl("\r\n  </td>\r\n  <td>\r\n    "));
        SecuritySectionDiv.Controls.Add(IsSecurityEnabled);
        SecuritySectionDiv.Controls.Add(new LiteralControl("\r\n  </td>\r\n  <td>\r\n    "));
        SecuritySectionDiv.Controls.Add(EnableSecurityButton);
        SecuritySectionDiv.Controls.Add(new LiteralControl("    \r\n  </td>\r\n  </tr>\r\n  </table>\r\n  </td>\r\n  </tr>\r\n</table>\r\n\r\n"));
        SecuritySectionDiv.Controls.Add(pnlTokens);
        SecuritySectionDiv.Controls.Add(new LiteralControl("\r\n<br />\r\n\r\n"));
        SecuritySectionDiv.Controls.Add(EnableSecurity1);
        SecuritySectionDiv.Controls.Add(new LiteralControl("\r\n"));

        Controls.Add(SecuritySectionDiv);
        Controls.Add(new LiteralControl("\r\n"));
    }
}
