<%@ Page Language="C#" AutoEventWireup="true" Inherits="GISServer_Directories" Theme="SiteBuilder" %>

<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head id="Head1" runat="server">
    <title>Untitled Page</title>
    <script type="text/javascript" src="javascript/json.js"></script>
    <script type="text/javascript" src="javascript/ServerDirectoriesUIManager.js"></script>
</head>
<body onload="ServerDirectoriesUIManager.OnPageLoad();">
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    
    <!-- Hidden callback buttons to make callbacks -->
    <esri:CallbackButton ID="btnSwitchPageNumber" runat="server" style="display:none"
        CallbackArgumentsJavaScript="'pageNum='+ServerDirectoriesUIManager.CurrentPageNumber+'&dirtype='+ServerDirectoriesUIManager.CurrentDirectoryType"
        OnClicked="SwitchPageNumber" />    
    <esri:CallbackButton ID="btnChangeDirectoryType" runat="server" style="display:none"
        CallbackArgumentsJavaScript="'pageNum='+ServerDirectoriesUIManager.CurrentPageNumber+'&dirtype='+ServerDirectoriesUIManager.CurrentDirectoryType"
        OnClicked="SwitchDirectoryType" />    
    <esri:CallbackButton ID="btnEditDirectoryDetails" runat="server" style="display:none"
        CallbackArgumentsJavaScript="'pageNum='+ServerDirectoriesUIManager.CurrentPageNumber+'&dirtype='+ServerDirectoriesUIManager.CurrentDirectoryType+'&isEdit='+g_IsEditOperation+'&dir='+g_jsonString"
        OnClicked="UpdateServerDirectories" />    
    <esri:CallbackButton ID="btnDeleteServerDirectories" runat="server" style="display:none"
        CallbackArgumentsJavaScript="'pageNum='+ServerDirectoriesUIManager.CurrentPageNumber+'&dirtype='+ServerDirectoriesUIManager.CurrentDirectoryType+'&names='+g_DirNames"
        OnClicked="DeleteServerDirectories" />
                                                <asp:Image ID="Image1" runat="server" ImageUrl="~/Modules/GISServer/images/create-server-directory_16x16.gif" />
                                                 <asp:HyperLink ID="cmdEditDirectory" runat="server" onclick="ServerDirectoriesUIManager.OnNewServerDirectoryClick();return false;" Text="<%$ Resources:ManagerResources, DirectoriesAddDirectoryLink %>" />
                                            </td>
                                            <td> | </td>
                                            <td>
                                                <asp:Image ID="Image9" runat="server" ImageUrl="~/Framework/images/delete_16x16.png" />
                                                <asp:LinkButton ID="cmdDeleteDirectories" runat="server" Text="<%$ Resources:ManagerResources, Delete %>" /> 
                                            </td>
                                            <td> | </td>
                                            <td>
                                                <asp:Label ID="Label5" runat="server" Text="<%$ Resources:ManagerResources, ShowPrompt %>" /> 
                                                <asp:DropDownList ID="ddlServerDirectoryTypes" runat="server" />
                                    <asp:Panel ID="ServerDirectoriesListingPanel" runat="server">
                                        <asp:Repeater ID="dtlDirectories" runat="server" EnableViewState="false" />    
                                    </asp:Panel>
                                    <div style="padding-top: 20px">
                                        <asp:Label ID="lblInformation" runat="server" Text="" /> 
                                    </div>
                                    <div style="padding-top: 20px">
                                        <asp:Label ID="lblErrorMessage" runat="server" Text="" CssClass="error-msg" />
    <asp:Panel ID="ServerDirectoryEditPanel" runat="server" style="display:none" BackColor="White" DefaultButton="btnOK">
                                <asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, DirectoryPrompt %>" />
                            </td>
                            <td style="width: 350px">
                                <asp:TextBox ID="txtPath" runat="server" Width="350px" />
                            </td>
                        </tr>
                        <tr>
                            <td style="white-space: nowrap;">
                                <asp:Label ID="Label1" runat="server" Text="<%$ Resources:ManagerResources, TypePrompt %>" />
                            </td>
                            <td style="width: 350px">
                                <asp:DropDownList ID="lstDirectoryTypes" runat="server" Width="150px" />                                
                            </td>
                        </tr>
                        <tr>
                            <td style="white-space: nowrap;">
                                <asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, VirtualDirectoryPrompt %>" />
                            </td>
                            <td style="width: 350px">
                                <asp:TextBox ID="txtUrl" runat="server" Width="350px" />
                            </td>
                        </tr>
                        <tr>
                            <td style="white-space: nowrap;">
                                <asp:Label ID="Label2" runat="server" Text="<%$ Resources:ManagerResources, DescriptionPrompt %>" />
                            </td>
                            <td style="width: 350px">
                                <asp:TextBox ID="txtDescription" runat="server" Width="350px" />
                            </td>
                        </tr>
                        <tr>
                            <td style="white-space: nowrap;">
                                <asp:Label ID="Label6" runat="server" Text="<%$ Resources:ManagerResources, CleaningModePrompt %>" />
                            </td>
                            <td style="width: 350px">
                                <asp:DropDownList ID="lstCleaningModeTypes" runat="server" Width="350px" />                                
                            </td>
                        </tr>
                        <tr>
                            <td style="white-space: nowrap;">
                                <asp:Label ID="Label7" runat="server" Text="<%$ Resources:ManagerResources, MaximumFileAgePrompt %>" />
                            </td>
                            <td style="width: 350px">
                                <asp:TextBox ID="txtMaxFileAge" runat="server" /><asp:Label ID="Label8" runat="server" Text="<%$ Resources:ManagerResources, Minutes %>" />
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2" style="height: 57px">
                                <asp:Label ID="lblErrDirectoryOperation" runat="server" style="color:Red;" />
                    <asp:Button ID="btnOk" runat="server" OnClientClick="ServerDirectoriesUIManager.OnOkClick();return false;" Width="75px" Text="<%$ Resources:ManagerResources, OK %>" />
                    <asp:Button ID="btnCancel" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, Cancel %>" />                                   
                </td>
            </tr>            
        </table>
    </asp:Panel>

    <asp:Button ID="btnDummyLaunchDialogButton" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="ServerDirectoryPopupExtender" runat="server"
        X="100" Y="30"
        TargetControlID="btnDummyLaunchDialogButton"
        PopupControlID="ServerDirectoryEditPanel"
        CancelControlID="btnCancel"
        OnCancelScript="top.ManagerApplication.StopModalPopUp();"
        BackgroundCssClass="modalBackClass" />
        
    </div>
    </form>
</body>
<script type="text/javascript" language="javascript">    
        if(Sys.Browser.agent == Sys.Browser.Firefox)
            $get('cmdEditDirectory').focus();
 </script>
</html>
