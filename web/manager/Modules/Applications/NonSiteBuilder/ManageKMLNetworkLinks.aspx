<%@ Page Language="C#" AutoEventWireup="true" Inherits="Applications_ManageKMLNetworkLinks" Theme="SiteBuilder" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%-- Plainest markup for the KML network links page (none shipped): the controls its code uses. --%>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server"><title>KML Network Links</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <esri:CallbackButton ID="btnSwitchPageNumber" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'pagenum='+KMLLinksUIManager.CurrentPageNumber" style="display:none" OnClicked="SwitchPageNumber" />
    <esri:CallbackButton ID="btnDeleteKMLFiles" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'pagenum='+KMLLinksUIManager.CurrentPageNumber+'&names='+KMLLinksUIManager.SelectedLinks()" style="display:none" OnClicked="DeleteKMLFiles" />
    <div>
        <asp:Image ID="Image1" runat="server" ImageUrl="~/Framework/images/blank.gif" /><asp:LinkButton ID="cmdPublish" runat="server" Text="Publish" />
        <asp:Image ID="Image2" runat="server" ImageUrl="~/Framework/images/blank.gif" /><asp:LinkButton ID="cmdCreate" runat="server" Text="Create" />
        <asp:Image ID="Image9" runat="server" ImageUrl="~/Framework/images/blank.gif" /><asp:LinkButton ID="cmdDelete" runat="server" Text="<%$ Resources:ManagerResources, Delete %>" />
    </div>
    <asp:Repeater ID="dtlLinks" runat="server" />
    <asp:Panel ID="KMLLinksListingPanel" runat="server" />
    <asp:Label ID="lblErrMsg" runat="server" />
    <asp:Panel ID="UploadKMLFilePanel" runat="server" style="display:none">
        <iframe src="KMLFileUpload.aspx" width="400" height="150" frameborder="0"></iframe>
        <asp:Button ID="btnReturn" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" />
    </asp:Panel>
    <asp:Panel ID="KMLInsufficientPrivilegesPanel" runat="server" style="display:none">
        <asp:Label ID="Label1" runat="server" Text="<%$ Resources:ManagerResources, KmlErrMsg1 %>" /><asp:Label ID="lblIP" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="<%$ Resources:ManagerResources, OK %>" />
    </asp:Panel>
    <asp:Button ID="hdnButton" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="KMLModalPopup" runat="server" TargetControlID="hdnButton" PopupControlID="UploadKMLFilePanel" BackgroundCssClass="modalBackClass" />
    </form>
</body>
</html>
