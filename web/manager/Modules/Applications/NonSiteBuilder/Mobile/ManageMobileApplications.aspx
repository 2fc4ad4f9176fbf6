<%@ Page Language="C#" Inherits="ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage" Theme="SiteBuilder" %>
<%-- The mobile projects page as a plain manager page, until the page's own class is built: the manager's menu item
     and its licence check (ManagerConfig.xml) apply to it. --%>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
    </form>
</body>
</html>
