<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title>Map Viewer</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="PageTitle" runat="server" Text="Map Viewer" />
<asp:Menu ID="LinksMenu" runat="server" Orientation="Horizontal"><Items></Items></asp:Menu>
<esri:MapResourceManager ID="MapResourceManager1" runat="server" />
<esri:Map ID="Map1" runat="server" MapResourceManager="MapResourceManager1" Width="600px" Height="400px" />
<esri:Toc ID="Toc1" runat="server" BuddyControl="Map1" />
<esri:MapCopyrightText ID="MapCopyrightText1" runat="server" Map="Map1" />
<div id="TaskPanel"></div>
</form>
</body>
</html>
