<%@ Page Language="C#" Theme="SiteBuilder" AutoEventWireup="true" Inherits="Services_OrganizeServices" %>

<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls"
    TagPrefix="esri" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajato" %>
<%@ Register Src="~/Framework/UserControls/Permissions/Permissions.ascx" TagName="Permissions" TagPrefix="uc" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Untitled Page</title>
</head>
<body onclick="ServicesManager.HideContextMenu();">    
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
        <Scripts>
            <asp:ScriptReference Path="~/Framework/javascript/common.js"></asp:ScriptReference>
            <asp:ScriptReference Path="~/Framework/javascript/modalPopup.js"></asp:ScriptReference>
            <asp:ScriptReference Path="~/Framework/javascript/dropdown.js"></asp:ScriptReference>
            <asp:ScriptReference Path="~/Framework/javascript/Permissions.js"></asp:ScriptReference>
            <asp:ScriptReference Path="~/Modules/Services/javascript/OrganizeServices.js"></asp:ScriptReference>
            <asp:ScriptReference Path="~/Modules/Services/javascript/json.js"></asp:ScriptReference>
        </Scripts>
    </asp:ScriptManager>
    <!-- Callback Buttons to make callbacks -->
    <esri:CallbackButton ID="btnShowServicesInFolder" runat="server" CallbackArgumentsJavaScript="'foldername='+ServicesManager.CurrentFolderName" OnClicked="ShowServicesInFolder" style="display: none" />
    <esri:CallbackButton ID="btnChangePageForServicesList" runat="server" CallbackArgumentsJavaScript="'foldername='+ServicesManager.CurrentFolderName+'&pagenumber='+ServicesManager.CurrentPageNumber"
        OnClicked="ChangePageForServicesDisplayed" style="display: none" />
    <esri:CallbackButton ID="btnDeleteCurrentSelectedFolder" runat="server" CallbackArgumentsJavaScript="'foldername='+ServicesManager.CurrentFolderName"
        OnClicked="DeleteFolder" style="display: none" />
    <esri:CallbackButton ID="btnSaveFolderProperties" runat="server" CallbackArgumentsJavaScript="'foldername='+ServicesManager.CurrentFolderName+'&folderprops='+g_jsonstring"
        OnClicked="SaveFolderProperties" style="display: none" />
    <esri:CallbackButton ID="btnExecuteCommandOnServices" runat="server" CallbackArgumentsJavaScript="'foldername='+ServicesManager.CurrentFolderName+'&pagenumber='+ServicesManager.CurrentPageNumber+'&operation='+ServicesManager.CurrentOperation+'&names='+ServicesManager.SelectedNames"
        OnClicked="ExecuteCommand" Style="display: none;" />
    <esri:CallbackButton ID="btnNewFolderOkCallback" runat="server" CssClass="button" CallbackArgumentsJavaScript="'newfolder='+ServicesManager.NewFolderName"
        OnClicked="btnNewFolderOk_Click" style="display: none" />
    <asp:Panel ID="pnlDropdown" runat="server" Height="250px" Width="297px" Style="display: none;
        position: absolute;" ScrollBars="Vertical" BorderWidth="1px" BorderStyle="Solid"
        BorderColor="Black" BackColor="White">
        <table id="tblLstFolders" style="width: 94%">
            <tbody>
                <asp:Repeater ID="lstFolders" runat="server">
                </asp:Repeater>
            </tbody>
        </table>
    </asp:Panel>
    <asp:Panel ID="ManageFoldersMenu" runat="server" BackColor="White" BorderStyle="Solid"
        BorderWidth="1px" BorderColor="Black" Style="display: none">
        <table id="tblManageFoldersMenu" border="0">
            <tr>
                <td colspan="2" align="right" style="padding: 0px; margin: 0px">
                    <asp:Image ID="imgCloseFoldersMenu" runat="server" Style="cursor: pointer" ImageUrl="~/Modules/Services/images/dismiss.png"
                        GenerateEmptyAlternateText="True" />
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Image ID="Image4" runat="server" ImageUrl="~/Modules/Services/images/add-folder_16x16.png" />
                </td>
                <td>
                    <asp:HyperLink ID="cmdNewFolder" runat="server" name="ManageFoldersAdd" Text="<%$ Resources:ManagerResources, Add %>"></asp:HyperLink>
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Image ID="Image6" runat="server" ImageUrl="~/Modules/Services/images/delete-folder_16x16.png" />
                </td>
                <td>
                    <asp:HyperLink ID="cmdDeleteFolder" runat="server" name="ManageFoldersDelete" Text="<%$ Resources:ManagerResources, Delete %>"></asp:HyperLink>
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Image ID="Image8" runat="server" ImageUrl="~/Modules/Services/images/properties_16x16.png" />
                </td>
                <td>
                    <asp:HyperLink ID="cmdFolderProperties" runat="server" name="ManageFoldersProperties"
                        Text="<%$ Resources:ManagerResources, Properties %>"></asp:HyperLink>
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Image ID="imgFolderPermissions" runat="server" ImageUrl="~/Modules/Security/images/service-locked_16x16.png" />
                </td>
                <td>
                    <asp:HyperLink ID="cmdPermissions" runat="server" Text="<%$ Resources:ManagerResources, Permissions %>"></asp:HyperLink>
                </td>
            </tr>
        </table>
    </asp:Panel>
        <ajato:ModalPopupExtender ID="ManageFoldersPopupExtender" runat="server" X="400"
        Y="65" TargetControlID="cmdManageFolders" PopupControlID="ManageFoldersMenu"
        CancelControlID="imgCloseFoldersMenu" OnCancelScript="ServicesManager.ManageFolderPanelVisible = false;">
    </ajato:ModalPopupExtender>
    <asp:Panel ID="NewFolderPanel" runat="server" BackColor="White" Style="display: none"
        DefaultButton="btnOK">
        <table id="tblNewFolderPanel" cellpadding="10" style="width: 120px; height: 90px">
            <tr>
                <td class="modalDialogHeaderRow">
                    <asp:Label ID="Label7" runat="server" Font-Bold="True" Text="<%$ Resources:ManagerResources, AddFolder %>"></asp:Label>
                </td>
            </tr>
            <tr>
                <td style="height: 486px">
                    <table>
                        <tr>
                            <td>
                                <asp:Label ID="Label12" runat="server" Text="<%$ Resources:ManagerResources, FolderName %>"></asp:Label>
                            </td>
                            <td style="width: 144px">
                                <asp:TextBox ID="txtNewFolder" runat="server" Width="100px"></asp:TextBox>
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:Label ID="lblErrFolderName" runat="server" Style="color: Red; display: none"></asp:Label>
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr>
                <td align="right">
                    <asp:Button ID="btnOk" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, OK %>" />
                    <asp:Button ID="btnCancel" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, Cancel %>" />
                </td>
            </tr>
        </table>
    </asp:Panel>
    <ajato:ModalPopupExtender ID="NewFolderPopupExtender" runat="server" X="200" Y="100"
        TargetControlID="cmdNewFolder" PopupControlID="NewFolderPanel" OkControlID="btnOk"
        CancelControlID="btnCancel" OnCancelScript="top.ManagerApplication.StopModalPopUp();"
        BackgroundCssClass="modalBackClass">
    </ajato:ModalPopupExtender>
    <asp:Panel ID="FolderPropertiesPanel" runat="server" Style="display: none" BackColor="White">
        <table id="tblFolderPropertiesPanel" cellpadding="10" style="height: 120px; width: 300px">
            <tr>
                <td class="modalDialogHeaderRow">
                    <asp:Label runat="server" Font-Bold="True" Text="<%$ Resources:ManagerResources, FolderProperties %>"></asp:Label>
                </td>
            </tr>
            <tr>
                <td>                
                                    <asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, NamePrompt %>"></asp:Label>                                    
                                </td>             
            </tr>           
            <tr>
                <td>
                    <table>                        
                        <tr>
                            <td colspan="2">
                                <asp:Label ID="lblProtocol" runat="server" Style="white-space: nowrap" Text="<%$ Resources:ManagerResources, WebServiceProtocolPrompt %>"></asp:Label>
                            </td>
                            <td>
                                <select id="ddlProtocols" runat="server">
                                </select>
                            </td>
                            <td>
                                <asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, RequireEncryptedWebAccess %>"></asp:Label>
                            </td>
                        </tr>
                        <tr>
                            <td>
                                 <asp:Label ID="Label6" runat="server" Text="<%$ Resources:ManagerResources, WebServiceURLPropmt %>"></asp:Label>
                            </td>
                            <td>
                                <span id="lblWebServiceUrl" />
                            </td>
                        </tr>
                    </table>
                    <asp:Label ID="lblMessage" runat="server" CssClass="errorMessage" Text=""></asp:Label>
                </td>
            </tr>
            <tr>
                <td align="right">
                    <asp:Button ID="btnFolderPropertiesOk" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, OK %>" />
                    <asp:Button ID="btnFolderPropertiesCancel" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, Cancel %>" />
                </td>
            </tr>
        </table>
    </asp:Panel>
    <ajato:ModalPopupExtender ID="FolderPropertiesPopupExtender" runat="server" X="200"
        Y="100" TargetControlID="cmdFolderProperties" PopupControlID="FolderPropertiesPanel"
        OkControlID="btnFolderPropertiesOk" CancelControlID="btnFolderPropertiesCancel"
        OnCancelScript="top.ManagerApplication.StopModalPopUp();" OnOkScript="ServicesManager.SaveFolderProperties();"
        BackgroundCssClass="modalBackClass">
    </ajato:ModalPopupExtender>
    <uc:Permissions ID="permissionsDialog" runat="server"></uc:Permissions>
    <asp:Panel ID="ServicesContextMenu" runat="server" BackColor="#9ab1c9" BorderColor="White"
        BorderWidth="1px" Style="display: none; padding: 3px; color: White">
        <table id="tblServicesContextMenu" style="text-decoration: none">
            <tbody>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image12" runat="server" ImageUrl="~/Modules/Services/images/start_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.StartSelectedService();return false;">
                            <asp:Label ID="Label10" runat="server" Text="<%$ Resources:ManagerResources, Start %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image13" runat="server" ImageUrl="~/Modules/Services/images/stop_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.StopSelectedService();return false;">
                            <asp:Label ID="Label11" runat="server" Text="<%$ Resources:ManagerResources, Stop %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image15" runat="server" ImageUrl="~/Modules/Services/images/pause_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.PauseSelectedService();return false;">
                            <asp:Label ID="Label14" runat="server" Text="<%$ Resources:ManagerResources, Pause %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image14" runat="server" ImageUrl="~/Modules/Services/images/restart_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.RestartSelectedService();return false;">
                            <asp:Label ID="Label13" runat="server" Text="<%$ Resources:ManagerResources, Restart %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image16" runat="server" ImageUrl="~/Framework/images/delete_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.DeleteSelectedService();return false;">
                            <asp:Label ID="Label15" runat="server" Text="<%$ Resources:ManagerResources, Delete %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="imgPermissionsContextMenu" runat="server" ImageUrl="~/Modules/Security/images/service-locked-cm_16x16.gif" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.EditPermissionsForSelectedService();return false;">
                            <asp:Label ID="Label16" runat="server" Text="<%$ Resources:ManagerResources, Permissions %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image18" runat="server" ImageUrl="~/Framework/images/edit-cm_16x16.gif" />
                    </td>
                    <td valign="middle">
                        <a href="#" onclick="ServicesManager.EditSelectedService();return false;">
                            <asp:Label ID="Label17" runat="server" Text="<%$ Resources:ManagerResources, Edit %>"></asp:Label>
                        </a>
                    </td>
                </tr>
            </tbody>
        </table>
    </asp:Panel>
    <div class="corners">
        <div id="tb">
            <div id="portalRow">
                <div id="connectionUser">
                    <div id="connectionFrame">
                    </div>
                </div>
            </div>
            <div id="tbright">
                <table cellspacing="0">
                    <tr>
                        <td>
                            <asp:Image ID="Image1" runat="server" ImageUrl="~/Modules/Services/images/publish-gis-resource_16x16.gif" />
                            <asp:HyperLink ID="cmdPublish" runat="server" NavigateUrl="~/Modules/Services/PublishGISResource.aspx"
                                Text="<%$ Resources:ManagerResources, ServicePublishGISResource %>"></asp:HyperLink>
                        </td>
                        <td>
                            |
                        <td>
                            <asp:Image ID="Image2" runat="server" ImageUrl="~/Modules/Services/images/add-new-service_16x16.gif" />
                            <asp:HyperLink ID="cmdAddService" runat="server" NavigateUrl="~/Modules/Services/ServiceWizard.aspx"
                                Text="<%$ Resources:ManagerResources, ServiceAddNewService %>"></asp:HyperLink>
                        </td>
                        <td>
                            |
                        </td>
                        <td>
                            <asp:Label ID="Label1" runat="server" Font-Bold="True" Text="<%$ Resources:ManagerResources, ServicesInLabel %>"></asp:Label>
                        </td>
                        <td valign="bottom" style="width: 280px" align="right">
                            <asp:TextBox ID="CurrentFolder" runat="server" Style="width: 100%; font-family: Verdana;" Text="" Enabled="False"></asp:TextBox>
                        </td>
                        <td valign="bottom" align="left">
                            <asp:Image ID="imgDropDown" runat="server" Style="border: 0px; height: 17px" ImageUrl="~/Modules/Applications/images/dropdown.gif" />
                        </td>
                        <td valign="middle" align="left">
                            <asp:HyperLink ID="cmdManageFolders" runat="server" name="ManageFolders" Text="<%$ Resources:ManagerResources, ManageFolders %>"></asp:HyperLink>
                        </td>
                        <td>
                            <asp:Image ID="Image3" runat="server" ImageUrl="~/Modules/Services/images/start_16x16.png" />
                        </td>
                        <td>
                            <asp:Label ID="Label2" runat="server" name="Start" Text="<%$ Resources:ManagerResources, Start %>"></asp:Label>
                        </td>
                        <td>
                            <asp:Image ID="Image5" runat="server" ImageUrl="~/Modules/Services/images/stop_16x16.png" />
                        </td>
                        <td>
                            <asp:Label ID="Label5" runat="server" name="Stop" Text="<%$ Resources:ManagerResources, Stop %>"></asp:Label>
                        </td>
                        <td>
                            <asp:Image ID="Image7" runat="server" ImageUrl="~/Modules/Services/images/pause_16x16.png" />
                        </td>
                        <td>
                            <asp:Label ID="Label8" runat="server" name="Pause" Text="<%$ Resources:ManagerResources, Pause %>"></asp:Label>
                        </td>
                        <td>
                            <asp:Image ID="Image11" runat="server" ImageUrl="~/Modules/Services/images/restart_16x16.png" />
                        </td>
                        <td>
                            <asp:Label ID="Label9" runat="server" name="Restart" Text="<%$ Resources:ManagerResources, Restart %>"></asp:Label>
                        </td>
                        <td>
                            <asp:Image ID="Image9" runat="server" ImageUrl="~/Framework/images/delete_16x16.png" />
                        </td>
                        <td valign="middle">
                            <asp:HyperLink ID="cmdDelete" runat="server" Text="<%$ Resources:ManagerResources, Delete %>"></asp:HyperLink>
                        </td>
                    </tr>
                </table>
            </div>
    <!-- The Services Panel, containing the list of services -->
    <asp:Panel ID="ServicesPanel" runat="server">
        <asp:Repeater ID="dtlServices" runat="server">
        </asp:Repeater>
    </asp:Panel>
        </div>
    </div>
    </form>
</body>
</html>
