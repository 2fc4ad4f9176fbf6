<%@ Page Language="C#" AutoEventWireup="true" Inherits="ErrorPage" Theme="SiteBuilder" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>Error page</title>
</head>
<body>
    <form id="form1" runat="server" style="height: 100%">
       <asp:ScriptManager ID="ScriptManager" runat="server" />
       <asp:Panel ID="Panel1" runat="server" Height="192px" Width="961px" style="left: 6px; position: relative">
            <br />
            <asp:Label ID="lblSorry" runat="server" Font-Bold="True" Font-Size="1.5em" Text="<%$ Resources:ManagerResources, Sorry %>"></asp:Label>
            <br />
            <br />
            <asp:Label ID="lblErrorMsg" runat="server" Width="75%" Text="<%$ Resources:ManagerResources, ErrorLabel1 %>"></asp:Label>
            <br />
            <br />  
        </asp:Panel>               
    </form>    
</body>
</html>
