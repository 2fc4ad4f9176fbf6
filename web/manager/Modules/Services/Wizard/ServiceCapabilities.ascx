<%@ Control Language="C#" AutoEventWireup="true" Inherits="Services_UserControls_ServiceCapabilities" %>
<div id="divServiceCapabilities" style="height:400px;" class="managerWizardStep">
    <asp:Label ID="Label38" runat="server" Text="<%$ Resources:ManagerResources, ServiceCapabilitiesLabel2 %>"></asp:Label>
    <table class="dataEntryTable">
        <tr>
            <td>
                <asp:Label ID="lblUrl" runat="server" Text="<%$ Resources:ManagerResources, URLPropmt %>"></asp:Label>
            </td>
            <td style="width: 100%; text-align: left;">
                Capabilities displayed here are those of the default service type (Map Server).
            </td>
        </tr>
        <tr>
            <td style="vertical-align: text-top; text-align: right">
                <asp:Label ID="lblOperationsAllowed" runat="server" Text="<%$ Resources:ManagerResources, OperationsAllowedPrompt %>"></asp:Label>
            </td>
            <td style="width: 100%; text-align: left; height: 230px;">
                Use Tasks and feature access capabilities are not available for a Map Server.
            </td>
        </tr>
    </table>
</div>
