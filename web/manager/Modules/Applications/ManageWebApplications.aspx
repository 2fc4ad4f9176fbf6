<%@ Page Language="C#" AutoEventWireup="true" Inherits="Applications_ManageWebApplications" Theme="SiteBuilder" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head id="Head1" runat="server">
    <title>Manage Web Applications</title>
</head>
<body onload="SiteManager.OnPageLoad();" onclick="SiteManager.HideContextMenu();">
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />       
    <esri:CallbackButton ID="btnSwitchPageNumber" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'pagenumber='+SiteManager.CurrentPageNumber" style="display:none" OnClicked="SwitchPageNumber" />
    <esri:CallbackButton ID="btnRenameSite" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+SiteManager.CurrentEditSiteID+'&newname='+g_newname" style="display:none" OnClicked="RenameSite" />
    <esri:CallbackButton ID="btnValidateSiteBeforeEdit" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+SiteManager.CurrentEditSiteID" style="display:none" OnClicked="ValidateSiteBeforeEdit" />
    <esri:CallbackButton ID="btnValidateSiteBeforeSecuring" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+SiteManager.CurrentEditSiteID" style="display:none" OnClicked="ValidateSiteBeforeSecuring" />
    <esri:CallbackButton ID="btnDeleteSite" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+g_siteID+'&pageNumber='+SiteManager.CurrentPageNumber" style="display:none" OnClicked="DeleteSite" />
    <esri:CallbackButton ID="btnRestartSite" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+g_siteID+'&pageNumber='+SiteManager.CurrentPageNumber" style="display:none" OnClicked="RestartSite" />
    <esri:CallbackButton ID="btnCopySite" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+g_siteID+'&pageNumber='+SiteManager.CurrentPageNumber+'&newname='+g_newname" style="display:none" OnClicked="CopySite" />    
    <esri:CallbackButton ID="btnUpgradeSite" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'siteID='+g_siteID+'&templateLanguage='+g_templateLanguage+'&isApplyingSecurity='+SiteManager._isApplyingSecurity" style="display:none" OnClicked="UpgradeSite" />
    <esri:CallbackButton ID="btnMigrateAllSites" runat="server" UseDefaultWebResources="true" style="display:none" OnClicked="MigrateAllSites" />
    
    <asp:Panel ID="WarnBeforeEditingPanel" runat="server" BackColor="White" style="display:none" DefaultButton="btnYes">
        <table id="WarningLayout" cellpadding="10">            
            <tr class="modalDialogHeaderRow">
                <td>
                    <asp:Label ID="Label1" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, ArcGISServerManager %>"></asp:Label>    
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Label ID="lblErrorInfo" runat="server" Width="370px" Text="<%$ Resources:ManagerResources, SiteEditedExternally %>"></asp:Label>
                    <br /><br />        
                </td>
            </tr>
            <tr>
                <td align="right">
                    <asp:Button ID="btnYes" runat="server" CssClass="button" Width="75px" Text="<%$ Resources:ManagerResources, Yes %>" />&nbsp;
                    <asp:Button ID="btnNo" runat="server" Width="75px" CssClass="button" Text="<%$ Resources:ManagerResources, No %>" />
                </td>
            </tr>
         </table>
    </asp:Panel>        
    <asp:Button ID="btnModalWarning" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="WarnAboutEditExtender" runat="server" X="100" Y="150" TargetControlID="btnModalWarning" PopupControlID="WarnBeforeEditingPanel" CancelControlID="btnNo" BackgroundCssClass="modalBackClass" OkControlID="btnYes" OnCancelScript="top.ManagerApplication.StopModalPopUp();" OnOkScript="SiteManager.GoToWizardPage()" />
    
    <asp:Panel ID="IncompatibleWebApplicacationDialog" runat="server" BackColor="White" style="display:none" DefaultButton="btnUpgradeApp">
        <table id="IncompatibilityLayout" cellpadding="10" style="width:450px">
            <tr class="modalDialogHeaderRow">
                <td>
                    <asp:Label ID="Label2" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, UpgradeWebApplication %>"></asp:Label>
                </td>
            </tr>
            <tr>
                <td>
                    <table style="width:100%">
                        <tr>
                            <td>
                                <asp:Label ID="desc" runat="server" Text="<%$ Resources:ManagerResources, IncompatibleVersionDescription %>"></asp:Label>
                            </td>
                        </tr>
                        <tr>
                            <td>
                                <asp:Label ID="Label15" runat="server" Text="<%$ Resources:ManagerResources, UpgradePrompt %>"></asp:Label>
                            </td>
                        </tr>
                        <tr id="templateLanguageRow">
                            <td>
                                <asp:Literal ID="Literal2" runat="server" Text="<%$ Resources:ManagerResources, TemplatePrompt %>"></asp:Literal>&nbsp;<asp:DropDownList ID="lstAvailableTemplates" runat="server"></asp:DropDownList>
                            </td>
                        </tr>
                        <tr>
                            <td>
                                <asp:Image ID="imgUgradeMigrateProgressBar" runat="server" style="display:none" ImageUrl="~/Framework/images/progressBar.gif" />
                            </td>
                        </tr>
                        <tr>
                            <td align="right">
                                <asp:Button ID="btnUpgradeApp" runat="server" OnClientClick="SiteManager.UpgradeCurrentApp();return false;" Width="75px" Text="<%$ Resources:ManagerResources, Yes %>" />
                                <asp:Button ID="btnIncompatibleCancel" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, No %>" />                                   
                            </td>
                        </tr>
                    </table>                    
                </td>
            </tr>            
        </table>
    </asp:Panel>
    
    <asp:Panel ID="ApplicationsContextMenu" runat="server" BackColor="#9AB1C9" BorderColor="White" BorderWidth="1px" style="display:none; padding:3px; color: White">
        <table id="ContextMenuLayout" style="text-decoration:none">
            <tbody>                
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image12" runat="server" ImageUrl="~/Framework/images/copy-cm_16x16.gif" />
                    </td>
                    <td valign="middle">
                        <a href="#">
                            <asp:Label ID="Label10" runat="server" Text="<%$ Resources:ManagerResources, Copy %>"></asp:Label>
                        </a>                                                                
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image2" runat="server" ImageUrl="~/Framework/images/delete_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#">
                            <asp:Label ID="Label7" runat="server" Text="<%$ Resources:ManagerResources, Delete %>"></asp:Label>
                        </a>                                                                
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image3" runat="server" ImageUrl="~/Framework/images/rename-cm_16x16.gif" />
                    </td>
                    <td valign="middle">
                        <a href="#">
                            <asp:Label ID="Label8" runat="server" Text="<%$ Resources:ManagerResources, Rename %>"></asp:Label>
                        </a>                                                                
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image5" runat="server" ImageUrl="~/Framework/images/restart_16x16.png" />
                    </td>
                    <td valign="middle">
                        <a href="#">
                            <asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, Restart %>"></asp:Label>
                        </a>
                    </td>
                </tr>
                <tr id="editPermissionsRow" runat="server">
                    <td valign="middle">
                        <asp:Image ID="imgLockIcon" runat="server" ImageUrl="~/Modules/Security/images/service-locked-cm_16x16.gif" />
                    </td>
                    <td valign="middle">                                                                
                        <a id="EditPermissionsLink" href="#" onclick="SiteManager.EditPermissionsForSelectedApplication();return false;">
                            <asp:Label ID="Label11" runat="server" Text="<%$ Resources:ManagerResources, Permissions %>"></asp:Label>
                        </a>                                                                
                    </td>
                </tr>
                <tr>
                    <td valign="middle">
                        <asp:Image ID="Image4" runat="server" ImageUrl="~/Framework/images/edit-cm_16x16.gif" />
                    </td>
                    <td valign="middle">
                        <a href="#">
                            <asp:Label ID="Label9" runat="server" Text="<%$ Resources:ManagerResources, Edit %>"></asp:Label>
                        </a>                                                                
                    </td>
                </tr>
            </tbody>
        </table>
    </asp:Panel>
    
    <asp:Button ID="btnShowIncompatibleDialog" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="IncompatibleAppDialogExtender" runat="server" X="100" Y="150" BackgroundCssClass="modalBackClass" TargetControlID="btnShowIncompatibleDialog" PopupControlID="IncompatibleWebApplicacationDialog" CancelControlID="btnIncompatibleCancel" OnCancelScript="top.ManagerApplication.StopModalPopUp();" />    
    
    <asp:Panel ID="CopyWebApplicationDialogPanel" runat="server" BackColor="White" style="display:none" DefaultButton="btnCopyOk">
        <table id="CopyWebApplicationDialogLayout" cellpadding="10">            
            <tr class="modalDialogHeaderRow">
                <td>
                    <asp:Label ID="Label6" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, CopyWebApplicationHeader %>"></asp:Label>
                </td>
            </tr>
            <tr>
                <td>
                    <table>
                        <tr>
                            <td>
                                <asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, CopWebApplicationPrompt %>"></asp:Label>
                            </td>
                        </tr>
                        <tr>
                            <td>
                                <asp:Image ID="copyProgressBar" runat="server" style="display:none" ImageUrl="~/Framework/images/progressBar.gif" />
                            </td>
                        </tr>
                        <tr>
                            <td align="right">
                                <asp:Button ID="btnCopyOk" runat="server" OnClientClick="SiteManager.CopyWebApplication();return false;" Width="75px" Text="<%$ Resources:ManagerResources, OK %>" />&nbsp;
                                <asp:Button ID="btnCopyCancel" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, Cancel %>" />                                   
                            </td>
                        </tr>
                    </table>                    
                </td>
            </tr>            
        </table>
    </asp:Panel>
    
    <asp:Button ID="btnCopyWebApplicationDialogLaunch" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="CopyWebApplicationDialogExtender" runat="server" X="100" Y="150" TargetControlID="btnCopyWebApplicationDialogLaunch" PopupControlID="CopyWebApplicationDialogPanel" BackgroundCssClass="modalBackClass" CancelControlID="btnCopyCancel" OnCancelScript="top.ManagerApplication.StopModalPopUp();" />
    
    <asp:PlaceHolder ID="permissionDialogPlaceHolder" runat="server"></asp:PlaceHolder>    
    
    <asp:Panel ID="UnMigratedApplicationsDialog" runat="server" BackColor="White" style="display:none" DefaultButton="btnMigrateAllApps">
        <table id="UnMigratedDialogLayout" cellpadding="10" style="width:450px">
            <tr class="modalDialogHeaderRow">
                <td>
                    <asp:Label ID="Label12" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, MigrateWebApplications %>"></asp:Label>
                </td>
            </tr>
            <tr>
                <td>
                    <table id="UnMigratedFieldsContainer">
                        <tr>
                            <td colspan="2">
                                <asp:Label ID="Label13" runat="server" Text="<%$ Resources:ManagerResources, UnMigratedStatus1 %>"></asp:Label>
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:Label ID="Label14" runat="server" Text="<%$ Resources:ManagerResources, UnMigratedStatus2 %>"></asp:Label>
                            </td>
                        </tr>
                        <tr>            
                            <td>
                                <asp:Image ID="migrateAppsProgress" runat="server" ImageUrl="~/Framework/images/progressBar.gif" style="display:none" />
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2">
                                <asp:Label ID="lnkViewMigrateReport" runat="server" style="display:none" Text="<%$ Resources:ManagerResources, ViewMigrateReport %>"></asp:Label>
                            </td>
                        </tr>
                        <tr>
                            <td colspan="2" align="right">
                                <asp:Button ID="btnMigrateAllApps" runat="server" OnClientClick="SiteManager.MigrateApps();return false;" Width="75px" Text="<%$ Resources:ManagerResources, Ok %>" />
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
        </table>
    </asp:Panel>
    
    <asp:Button ID="btnMigrateApplicationsDialogLaunch" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="MigrateApplicationsLaunch" runat="server" X="100" Y="150" TargetControlID="btnMigrateApplicationsDialogLaunch" PopupControlID="UnMigratedApplicationsDialog" BackgroundCssClass="modalBackClass" />
    
    <asp:Panel ID="ProgressBarPanel" runat="server" style="display:none">
        <asp:Image runat="server" ImageUrl="~/Framework/images/progressBar.gif" />
        <asp:Label ID="lblVerifyingSite" runat="server" Text="<%$ Resources:ManagerResources, ValidatingWebsite %>"></asp:Label>
        <asp:Label ID="lblDeletingSite" runat="server" Text="<%$ Resources:ManagerResources, DeletingWebsite %>"></asp:Label>
    </asp:Panel>
    
    <asp:Button ID="btnProgressBarDialogLaunch" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="ProgressBarDialogLaunch" runat="server" TargetControlID="btnProgressBarDialogLaunch" PopupControlID="ProgressBarPanel" />

    <div>
        <div>
            <table>
                <tr>
                    <td>
                        <asp:Image ID="Image1" runat="server" ImageUrl="~/Modules/Applications/images/create-web-app_16x16.gif" />
                        <asp:HyperLink ID="cmdCreateApplication" runat="server" NavigateUrl="~/Modules/Applications/WebApplicationWizard.aspx" Text="<%$ Resources:ManagerResources, NewWebApplication %>"></asp:HyperLink>                        
                    </td>
                </tr>
            </table>
        </div>
        
        <div id="ScrollableCatalog" style="height:500px">
            <asp:Panel ID="SitesListingPanel" runat="server">
                <asp:Repeater ID="dtlSites" runat="server"></asp:Repeater>    
            </asp:Panel>
        </div>

       <asp:Label ID="lblErrMsg" runat="server" Text="" ForeColor="Red"></asp:Label>                                                                            
       
    </div>    
    </form>
</body>
<script type="text/javascript" language="javascript">
    if(Sys.Browser.agent == Sys.Browser.Firefox)
    {
        $get('cmdCreateApplication').focus();
        ClientSideMessageDisplay._SuppressErrorMsg();
    }
 </script>
</html>
