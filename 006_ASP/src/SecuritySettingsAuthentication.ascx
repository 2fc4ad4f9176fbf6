<%@ Control Language="cs" AutoEventWireup="true" CodeFile="SecuritySettingsAuthentication.ascx.cs" Inherits="modules_security_wizard_securitysettingsauthentication_ascx" %>    
<script type="text/javascript" language="javascript">        
    if(SecurityWizard == null)
        var SecurityWizard = new SecurityWizardClient(false);    

    SecurityWizard.m_ConfigurationItems.set_item("SecurityType", 
        new ConfigurationItem("securitystore", "auth", "SecurityType", SecurityType.GetType().Name, "securitytypelist", SecurityWizard, null));
</script>
<asp:Localize ID="Localize1" runat="server" Text="<%$ Resources:ManagerResources, StkSecurityType %>"></asp:Localize>
<table width="100%">
    <tr>
        <td>
        <asp:RadioButtonList ID="securitytypelist" runat="server" onclick="SecurityType.fnSecurityTypeSelected()">
            <asp:ListItem Value="WindowsStore" Text="<%$ Resources:ManagerResources, WindowsAuthentication %>"></asp:ListItem>
            <asp:ListItem Value="DatabaseStore" Text="<%$ Resources:ManagerResources, DatabaseAuthentication %>"></asp:ListItem>
        </asp:RadioButtonList>
        </td>
    </tr>
</table>
