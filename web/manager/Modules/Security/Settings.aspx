<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Security_Settings" Theme="SiteBuilder" %>
<%@ Register Src="~/Modules/Security/UserControls/ProviderSettings.ascx" TagName="ProviderSettings" TagPrefix="sec" %>
<%@ Register Src="~/Modules/Security/UserControls/SecuritySettings.ascx" TagName="SecuritySettings" TagPrefix="sec" %>
<%@ Register Src="~/Modules/Security/Wizard/SecuritySettingsWizard.ascx" TagName="SecuritySettingsWizard" TagPrefix="sec" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:TextBox ID="txtProviderName" runat="server" ReadOnly="true" Width="400px" />
        <asp:Button ID="btnLaunchSecuritySettingsWizard" runat="server" Text="<%$ Resources:ManagerResources, Settings %>" />
        <sec:ProviderSettings ID="ProviderSettings1" runat="server" />
        <sec:SecuritySettings ID="SecuritySettings1" runat="server" />
        <sec:SecuritySettingsWizard ID="SecuritySettingsWizard1" runat="server" />
    </form>
</body>
</html>
