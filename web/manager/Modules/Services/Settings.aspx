<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Services_Settings" Theme="SiteBuilder" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server">
    <title>Untitled Page</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <esri:CallbackButton ID="btnGetVEAccountDetails" runat="server" CallbackArgumentsJavaScript="'uname='+$get('txtVEUserName').value+'&password='+$get('txtVEPassword').value" style="display:none" OnClicked="GetVEAccountDetails" />
    <asp:Panel ID="VEAccountPanel" runat="server" style="display:none" BackColor="White" DefaultButton="btnVEOk">
        <table id="tblVEAccountPanel" cellpadding="10" style="width: 380px;">            
            <tr class="modalDialogHeaderRow">
                <td colspan="2">
                    <asp:Label ID="Label6" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, VEAccountPanelHeader %>" />
                </td>
            </tr>
            <tr>
                <td colspan="2">
                        <table>
                            <tr>
                                <td colspan="2">
                                <asp:Label ID="lblReEnterPrompt" runat="server" Text="<%$ Resources:ManagerResources, ReEnterLogin %>" />
                                </td>
                            </tr>
                            <tr>
                              <td>                             
                                <asp:Label ID="lblVEUserName" runat="server" AssociatedControlID="txtVEUserName" Text="<%$ Resources:ManagerResources, UserNamePrompt %>" />
                              </td>
                              <td>                            
                                <asp:TextBox ID="txtVEUserName" runat="server" Width="150px" />
                                <br /><asp:Label ID="lblVEUserNameHelp" runat="server" Font-Size="XSmall" Text="<%$ Resources:ManagerResources, LoginUserNameExample %>" />
                              </td>
                            </tr>                                    
                            <tr>
                              <td>
                                <asp:Label ID="lblVEPassword" runat="server" AssociatedControlID="txtVEPassword" Text="<%$ Resources:ManagerResources, PasswordPrompt %>" /></td>
                              <td>
                                <asp:TextBox ID="txtVEPassword" runat="server" TextMode="Password" Width="150px" />
                              </td>
                            </tr>
                        </table>
                        <table>
                            <tr>
                                <td colspan="2">
                                <asp:Label runat="server" Text="<%$ Resources:ManagerResources, VEAccountDetailsPrompt %>" />
                                </td>
                            </tr>
                            <tr>
                                <td>
                                    <asp:Label ID="Label4" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, UserNamePrompt %>" />
                                </td>
                                <td>
                                    <asp:Label ID="lblVEUserNameDisplay" runat="server" Font-Bold="true" />
                                </td>
                            </tr>
                            <tr>
                                <td>
                                    <asp:Label ID="Label5" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, PasswordPrompt %>" />
                                </td>
                                <td>
                                    <asp:Label ID="lblVEPasswordDisplay" runat="server" Font-Bold="true" />
                                </td>
                            </tr>
                        </table>
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Image ID="imgProgressBar" runat="server" style="display:none" ImageUrl="~/Framework/images/progressBar.gif" />
                </td>
                <td align="right">                    
                    <asp:Button ID="btnVEOk" runat="server" OnClientClick="getVEAccountDetails();return false;" Width="75px" Text="<%$ Resources:ManagerResources, Ok %>" />
                    <asp:Button ID="btnVEClose" runat="server" Width="75px" Text="<%$ Resources:ManagerResources, Close %>" />                                   
                </td>
            </tr>            
        </table>
    </asp:Panel> 
    
    <ajaxToolkit:ModalPopupExtender ID="VEAccountPanelExtender" runat="server" X="140" Y="80" TargetControlID="lnkDummyLaunchVEAccountDialog" PopupControlID="VEAccountPanel" CancelControlID="btnVEClose" OnCancelScript="top.ManagerApplication.StopModalPopUp();" BackgroundCssClass="modalBackClass" />
    
    <div id="divServiceSettingsPage" style="padding-left:10px">        
        <table id="tblServiceSettings" width="500" class="dataEntryTable">
            <tr>
                <td>
                    <asp:Label ID="Label2" runat="server" CssClass="page-header" Text="<%$ Resources:ManagerResources, WSIdentityHeading %>" />
                </td>
            </tr>
            <tr>
                <td>
                    <table>
                        <tr>
                            <td colspan="2">
                                <asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, WSIdentityLabel1 %>" />
                            </td>
                        </tr>
                        <tr>
                            <td style="vertical-align: top">
                                <asp:Label ID="UserNameLabel" runat="server" AssociatedControlID="txtUserName" Text="<%$ Resources:ManagerResources, UserNamePrompt %>" />
                            </td>
                            <td style="padding-top: 0px; text-align: left; vertical-align: top;">
                                <asp:TextBox ID="txtUserName" runat="server" Width="150px" Enabled="false" TabIndex="1" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ErrorMessage="*" ControlToValidate="txtUserName" />
                                <asp:LinkButton ID="btnChange" runat="server" TabIndex="3" Text="<%$ Resources:ManagerResources, Change %>" OnClick="btnChange_Click" />
                            </td>
                        </tr>
                        <tr id="rowPassword" runat="server" visible="false">
                            <td>
                                <asp:Label ID="PasswordLabel" runat="server" AssociatedControlID="txtPassword" Text="<%$ Resources:ManagerResources, PasswordPrompt %>" /></td>
                            <td style="text-align: left;">
                                <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" Width="150px" TabIndex="2" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ErrorMessage="*" ControlToValidate="txtPassword" />
                            </td>
                        </tr>
                        <tr>
                            <td align="center" colspan="2" style="color: red">
                                <asp:Literal ID="FailureText" runat="server" EnableViewState="false" />
                            </td>
                        </tr>
                    </table>
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Label ID="Label1" runat="server" CssClass="page-header" Text="<%$ Resources:ManagerResources, VEAccountPanelHeader %>" />
                </td>
            </tr>
            <tr>
                <td style="padding-left:12px">
                    <asp:LinkButton ID="lnkDummyLaunchVEAccountDialog" runat="server" style="display:none" />
                    <asp:LinkButton ID="lnkLaunchVEAccountDialog" runat="server" OnClientClick="showVEAccountDetailsPanel();return false;" Text="<%$ Resources:ManagerResources, ViewAccountDetails %>" />                    
                </td>
            </tr>
            <tr align="right">
                <td>
                    <asp:Button ID="btnOK" runat="server" TabIndex="4" Text="<%$ Resources:ManagerResources, Save %>" OnClick="btnOK_Click" />
                    <asp:Button ID="btnCancel" runat="server" CausesValidation="false" TabIndex="5" Text="<%$ Resources:ManagerResources, Cancel %>" OnClick="btnCancel_Click" />
                </td>
            </tr>
        </table>

    </div>
    </form>
</body>
</html>
