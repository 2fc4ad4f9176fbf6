<%@ Control Language="C#" AutoEventWireup="true" CodeFile="SecurityWindowsSettings.ascx.cs" Inherits="Modules_Security_Wizard_SecurityWindowsSettings" %>
<%@ Register Src="~/Modules/Security/UserControls/ProviderSettingsList.ascx" TagName="ProviderSettingsList" TagPrefix="uc1" %>

    <table id="tblSecurityWindowsSettingsTitle" class="dataEntryTable">
        <tr>
          <td><asp:Label ID="Label7" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, SecurityWindowsGroupsTitle %>"></asp:Label></td>        
        </tr>
        <tr>          
          <td colspan="2"><asp:Label ID="Label8" runat="server" Text="<%$ Resources:ManagerResources, SecurityWindowsGroupsInfo %>"></asp:Label></td>
        </tr>
        <tr>
          <td colspan="2"><asp:Label ID="Label3" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, SecurityWindowsGroupsLabel %>"></asp:Label></td>
        </tr>
        <tr id="winroledesc" style="">
          <td>&nbsp;</td>
          <td><asp:Label ID="Label1" runat="server" Text="<%$ Resources:ManagerResources, SecurityWindowsGroupsDesc %>"></asp:Label></td>
        </tr>
        <tr>
          <td><asp:Label ID="Label2" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, SecuritySqlDatabase %>"></asp:Label></td>
          <td></td>
        </tr>                
        <tr>
          <td>&nbsp;</td>
          <td><asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, SecuritySqlDatabaseDesc %>"></asp:Label></td>
        </tr>
        <uc1:ProviderSettingsList ID="RoleProviderList" runat="server" ServiceName="role" />                    
    </table>
