<%@ Page Language="C#" AutoEventWireup="true" Inherits="Security_Users" Theme="SiteBuilder" %>
<%@ Register Src="~/Modules/Security/UserControls/UserCollapsibleListView.ascx" TagName="UserCollapsibleListView" TagPrefix="uc1" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc1:UserCollapsibleListView ID="userListView" runat="server" />
    </form>
</body>
</html>
