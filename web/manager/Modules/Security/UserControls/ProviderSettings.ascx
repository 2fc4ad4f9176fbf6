<%@ Control Language="C#" AutoEventWireup="true" Inherits="Modules_Security_UserControls_ProviderSettings1" %>
<%@ Register Src="~/Modules/Security/UserControls/ProviderSettingsList.ascx" TagName="ProviderSettingsList" TagPrefix="sec" %>
<asp:Panel ID="pnlCustomProvider" runat="server" style="display:none">
    <sec:ProviderSettingsList ID="MembershipProviderList" runat="server" ServiceName="membership" />
</asp:Panel>
<input type="hidden" id="pnlCustomProviderState" runat="server" />
<asp:CheckBox ID="btnCustomRoles" runat="server" />
<asp:Panel ID="pnlCustomRoles" runat="server" style="display:none">
    <sec:ProviderSettingsList ID="RoleProviderList" runat="server" ServiceName="role" />
</asp:Panel>
<input type="hidden" id="pnlCustomRolesState" runat="server" />
<input type="hidden" id="selectedMemberProvider" runat="server" />
<input type="hidden" id="selectedRoleProvider" runat="server" />
