<%@ Control Language="C#" AutoEventWireup="true" Debug="false" CodeFile="SecuritySettings.ascx.cs" Inherits="Modules_Security_UserControls_SecuritySettings" %>
<%@ Register TagPrefix="AGS" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" %>

<%@ register tagprefix="ags" tagname="ProviderSettingsList" src="ProviderSettingsList.ascx" %>
<%@ register tagprefix="ags" tagname="TokenSettings" src="TokenSettings.ascx" %>
<%@ register tagprefix="ags" tagname="enable" src="EnableSecurity.ascx" %>  
<%@ register tagprefix="agswizard" tagname="wizard" src="../wizard/SecuritySettingsWizard.ascx" %>
         
<table cellpadding="0" cellspacing="0" width="779">
<tr>   
  <td style="height: 10px">
  </td>
</tr>  
<tr>
    <td class="sectionHeader"><asp:Localize ID="Localize1" runat="server" Text="<%$ Resources:ManagerResources, LocalizeSecurityType %>"></asp:Localize></td>
</tr>
<tr>
    <td>
    <asp:panel id="pnlDataBindingsDisplay" runat="server" Height="50px">
        <table style="padding: 5px; width: 779px;">
        <tr>
          <td style="width:175px">
            <asp:Localize ID="Localize10" runat="server" Text="<%$ Resources:ManagerResources, SecurityTypeColumn %>"></asp:Localize></td>
          <td>
            <asp:Label Id="lblMemProviderName" runat="server" Text="<%$ Resources:ManagerResources, None %>"></asp:Label>
        </td>
        </tr>  
        <tr>
          <td>
            <asp:Localize ID="Localize2" runat="server" Text="<%$ Resources:ManagerResources, UsersStoredIn %>"></asp:Localize></td>
          <td>
            <asp:Label Id="lblMemProvider" runat="server" Text="<%$ Resources:ManagerResources, None %>"></asp:Label>
          </td>
        </tr>
        <tr>
          <td>
            <asp:Localize ID="Localize3" runat="server" Text="<%$ Resources:ManagerResources, RolesStoredIn %>"></asp:Localize></td>
          <td>
            <asp:Label Id="lblRoleProvider" runat="server" Text="<%$ Resources:ManagerResources, None %>"></asp:Label>
      </td>
        </tr>  
        <asp:Panel ID="pnlMemberPropertyValues" runat="server">
            <tr>
                <td>
                    <asp:Localize ID="Localize4" runat="server" Text="<%$ Resources:ManagerResources, NewUsersAre %>"></asp:Localize><br />
                    & <asp:Localize ID="Localize5" runat="server" Text="<%$ Resources:ManagerResources, NewAccountsIn %>"></asp:Localize></td>
                <td>
                    <asp:Label ID="lblAutoApprove" runat="server"></asp:Label><br />
                    <asp:Label ID="lblNationalAccount" runat="server"></asp:Label></td>
            </tr>        
            <tr>
                <td>
                    <asp:Localize ID="Localize6" runat="server" 
                        Text="<%$ Resources:ManagerResources, DefaultRoleForNewUsers %>"></asp:Localize>
                    <col:HelpIcon ID="DefaultRoleHelpIcon" runat="server" 
                        HelpText="<%$ Resources:ManagerResources, SecuritySettingsDefaultToolTipText %>" />
                </td>
                <td class="normalStyle">
                    <asp:Label ID="lblDefaultRole" runat="server"></asp:Label></td>
            </tr>
            <tr>
                <td>
                    <asp:Localize ID="Localize7" runat="server" 
                        Text="<%$ Resources:ManagerResources, PasswordExpiration %>"></asp:Localize>
                    <col:HelpIcon ID="PasswordExpirationHelpIcon" runat="server" 
                        HelpText="<%$ Resources:ManagerResources, PasswordExpirationHelpText %>" />
                </td>
                <td>
                    <asp:Label ID="lblNeverExpires" runat="server"></asp:Label></td>
            </tr>
            <tr>
                <td>
                    <asp:Localize ID="Localize8" runat="server" 
                        Text="<%$ Resources:ManagerResources, EnableSelfRegistration %>"></asp:Localize>
                    <col:HelpIcon ID="SelfRegistrationHelpIcon" runat="server" 
                        HelpText="<%$ Resources:ManagerResources, SelfRegistrationHelpText %>" /></td>
                <td>
                    <asp:Label ID="lblAllowSelfRegistration" runat="server"></asp:Label></td>
            </tr>
            <tr>
                <td colspan="2">
                    <br />
                    <asp:Localize ID="Localize9" runat="server" Text="<%$ Resources:ManagerResources, UsersCredentialsFor %>"></asp:Localize></td>
            </tr>
        </asp:Panel>
        </table>
    </asp:panel>
    </td>
</tr>
<tr>
    <td>
        <br />
        <ags:ProviderSettingsList runat="server" />
    </td>
</tr>
<tr>
    <td>
        <br />
        <ags:TokenSettings runat="server" />
        <ags:enable runat="server" />
    </td>
</tr>
</table>     

<script type="text/javascript" language="javascript">
    if(SecurityWizard!=null)
        SecurityWizard.readonly = true;
</script>
