<%@ Page Language="C#" AutoEventWireup="true" Inherits="NotAuthorized" Theme="SiteBuilder" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server"><title>Untitled Page</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager runat="server" />
    <div style="padding-left:15px">
        <asp:Label ID="Label2" runat="server" Width="75%" Text="<%$ Resources:ManagerResources, Forbidden %>"></asp:Label>
    </div>
        <script language="javascript" type="text/javascript">
            if(top.ManagerApplication)
                top.ManagerApplication.SetPageTitle('<%= Resources.ManagerResources.LogLevelError %>');
        </script>
    </form>
</body>
</html>
