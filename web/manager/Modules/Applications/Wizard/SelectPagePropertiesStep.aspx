<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Applications_Wizard_SelectPagePropertiesStep" Theme="SiteBuilder" EnableEventValidation="false" %>

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title>Page Properties</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
    <asp:Panel ID="pnlThemeSelector" runat="server" Style="display:none;">
        <asp:Label ID="lblHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepPagePropertiesCaption %>" />
        <asp:Panel ID="pnlImageList" runat="server">
            <asp:DataList ID="imageList" runat="server" OnItemDataBound="imageList_ItemDataBound">
                <ItemTemplate><asp:Image ID="imgItem" runat="server" /><%# Container.DataItem %></ItemTemplate>
            </asp:DataList>
        </asp:Panel>
        <asp:Button ID="btnThemeCancel" runat="server" Text="<%$ Resources:ManagerResources, CancelBtn %>" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="LaunchThemeSelectorModalPopupExtender" runat="server" TargetControlID="btnShowThemeSelector"
        PopupControlID="pnlThemeSelector" CancelControlID="btnThemeCancel" BackgroundCssClass="modalBackClass" />
    <div id="PagePropertiesPanel" class="applicationBuilderWizardStep">
        <asp:Label ID="lblStepTitle" runat="server" Text="<%$ Resources:ManagerResources, WizardStepPagePropertiesCaption %>" />
        <table>
            <tr><td><asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, NamePrompt %>" /></td>
                <td><asp:TextBox ID="txtTitle" runat="server" Width="300px" /></td></tr>
            <tr><td id="themeBannerRowCell" colspan="2"><asp:Button ID="btnShowThemeSelector" runat="server" Text="..." /></td></tr>
            <tr><td><asp:Label ID="Label2" runat="server" Text="<%$ Resources:ManagerResources, LinkNameText %>" /></td>
                <td><asp:Label ID="lblLink1" runat="server" Text="<%$ Resources:ManagerResources, LinkUrlText %>" /></td></tr>
        </table>
        <asp:PlaceHolder ID="menuGridPlaceHolder" runat="server" />
        <div class="applicationBuilderWizardStepButtons" style="float:right;">
            <asp:Button ID="btnPrevious" runat="server" Text="<%$ Resources:ManagerResources, PreviousButton %>" OnClientClick="parent.ApplicationBuilderWizard.MovePrevious();return false;" />
            <asp:Button ID="btnNext" runat="server" Text="<%$ Resources:ManagerResources, NextButton %>" OnClientClick="parent.ApplicationBuilderWizard.MoveNext();return false;" />
            <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
            <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, CancelBtn %>" />
        </div>
    </div>
    </form>
</body>
</html>
