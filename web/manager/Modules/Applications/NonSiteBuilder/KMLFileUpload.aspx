<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Applications_NonSiteBuilder_KMLFileUpload" Theme="SiteBuilder" %>
<%-- Plainest markup for the .kmz upload page (none shipped): the controls its code uses. --%>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title>Upload KMZ</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Label ID="lblPublishDesc" runat="server" /><br />
    <asp:Label ID="lblKMZPrompt" runat="server" /> <asp:FileUpload ID="uploadKMZ" runat="server" />
    <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
    <asp:Button ID="btnReturn" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" OnClientClick="parent.KMLLinksUIManager.HideModalPopup();return false;" />
    </form>
</body>
</html>
