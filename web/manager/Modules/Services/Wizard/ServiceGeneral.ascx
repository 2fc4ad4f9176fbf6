<%@ Control Language="C#" AutoEventWireup="true" Inherits="Services_UserControls_ServiceGeneral" %>
<div id="divServiceGeneral" style="height:400px; padding-left: 0px" class="managerWizardStep">
    <asp:Label id="ServiceGeneralLabel" runat="server" Text="<%$ Resources:ManagerResources, ServiceGeneralLabel1 %>"></asp:Label>
    <table id="tblServiceGeneral" class="dataEntryTable" cellpadding="5px">
        <tr>
            <td>
				<asp:Label ID="Label2" runat="server" Text="<%$ Resources:ManagerResources, NamePrompt %>"></asp:Label> <asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, TypePrompt %>"></asp:Label>
            </td>
            <td>
                <asp:DropDownList ID="ddlServiceType" runat="server"></asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td>
				<asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, DescriptionPrompt %>"></asp:Label> <asp:Label runat="server" Text="<%$ Resources:ManagerResources, RestartOnStartup %>"></asp:Label>
            </td>
        </tr>
    </table>
</div>
