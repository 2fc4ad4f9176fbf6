<%@ Page Language="C#" AutoEventWireup="true" Inherits="InsufficientPrivileges" Theme="SiteBuilder" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server">
    <title>Untitled Page</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div style="padding-left:15px; padding-top: 15px;">
        <asp:Label ID="lblMessage" runat="server" Width="75%" Text="<%$ Resources:ManagerResources, InsufficientPrivileges %>"></asp:Label>
    </div>
        <script language="javascript" type="text/javascript">
            if(top.ManagerApplication)
                top.ManagerApplication.SetPageTitle('<%= Resources.ManagerResources.InsufficientPrivileges %>');
        </script>
    </form>
</body>
</html>
