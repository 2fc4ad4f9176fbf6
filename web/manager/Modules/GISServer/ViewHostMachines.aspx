<%@ Page Language="C#" AutoEventWireup="true" Inherits="GISServer_ViewHostMachines" Theme="SiteBuilder" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <esri:CallbackButton ID="btnSwitchPageNumber" runat="server" style="display:none" OnClicked="SwitchPageNumber"
        CallbackArgumentsJavaScript="'pageNum='+HostMachinesUIManager.CurrentPageNumber" />
    <esri:CallbackButton ID="btnUpdateHostDetails" runat="server" style="display:none" OnClicked="UpdateHostDetails"
        CallbackArgumentsJavaScript="'name='+$get('txtHostName').value+'&capacity='+$get('lstCapacity').value+'&description='+$get('txtHostDescription').value+'&pageNum='+HostMachinesUIManager.CurrentPageNumber+'&isAdd='+HostMachinesUIManager.IsAdd" />
    <esri:CallbackButton ID="btnDeleteHostMachines" runat="server" style="display:none" OnClicked="DeleteHostMachines"
        CallbackArgumentsJavaScript="'names='+HostMachinesUIManager.SelectedNames+'&pageNum='+HostMachinesUIManager.CurrentPageNumber" />
    <esri:CallbackButton ID="btnImageServerOperation" runat="server" style="display:none" OnClicked="ImageServerOperation"
        CallbackArgumentsJavaScript="'operation='+HostMachinesUIManager.ImageServerOperation+'&host='+$get('txtImageServerHost').value+'&port='+$get('txtImageServerPort').value" />
    <a href="#" onclick="HostMachinesUIManager.AddMachine();return false;"><asp:Literal runat="server" Text="<%$ Resources:ManagerResources, AddHostMachine %>" /></a> |
    <asp:LinkButton ID="cmdDeleteMachines" runat="server" Text="<%$ Resources:ManagerResources, Delete %>" />
    <asp:Panel ID="HostMachinesListingPanel" runat="server" />
    <div id="HostMachineEditPanel">
        <asp:Label runat="server" Text="<%$ Resources:ManagerResources, HostMachinePrompt %>" /> <input type="text" id="txtHostName" />
        <asp:DropDownList ID="lstCapacity" runat="server" />
        <asp:Label runat="server" Text="<%$ Resources:ManagerResources, DescriptionPrompt %>" /> <input type="text" id="txtHostDescription" />
        <asp:Button ID="btnOk" runat="server" Text="<%$ Resources:ManagerResources, OK %>" />
    </div>
    <div id="ImageServerPanel">
        <asp:Label runat="server" Text="<%$ Resources:ManagerResources, HostPrompt %>" /> <input type="text" id="txtImageServerHost" />
        <asp:Label runat="server" Text="<%$ Resources:ManagerResources, PortPrompt %>" /> <input type="text" id="txtImageServerPort" />
    </div>
    </form>
</body>
</html>
