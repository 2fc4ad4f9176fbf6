<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Applications_Wizard_NewWebSiteStep" Theme="SiteBuilder" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server">
<title>New Website</title>
</head>
<body onload="ClearErrors(document);$get('form1').setAttribute('autocomplete', 'off');">
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
      <Scripts>
          <asp:ScriptReference Path="~/Modules/Applications/javascript/NewWebsiteStep.js"/>
      </Scripts>
    </asp:ScriptManager>    
    
    <asp:Panel ID="HostNameWarningDialogPanel" runat="server" EnableViewState="False" BackColor="White" DefaultButton="btnWarningOk" Style="display:none;" Width="600px">
        <table id="HostWarningDialog" cellpadding="10">
            <tr>
                <td class="modalDialogHeaderRow"> 
                    <asp:Label ID="Label1" runat="server" Text="<%$ Resources:ManagerResources, Warning %>"/>
                </td>
            </tr>
            <tr>
                 <td>
                    <table>  
                        <tr>
                            <td>
                                <asp:Label ID="Label2" runat="server" Text="<%$ Resources:ManagerResources, HostNameWarning %>"/>
							</td>
						</tr>						
                    </table>
                 </td>
            </tr>        
            <tr>
                <td align="right">                                
                    <asp:Button ID="btnWarningOk" Width="75px" runat="server" Text="<%$ Resources:ManagerResources, OK %>" />                                                                                                        
                    
                </td>
            </tr> 
        </table>
   </asp:Panel>   
   <asp:Button ID="btnLaunchHostNameWarningDialog" runat="server" style="display:none" />
   <ajaxToolkit:ModalPopupExtender runat="server" ID="LaunchHostNameWarningPanel" TargetControlID="btnLaunchHostNameWarningDialog" PopupControlID="HostNameWarningDialogPanel" BackgroundCssClass="modalBackClass" OnOkScript="top.ManagerApplication.StopModalPopUp();" OkControlID="btnWarningOk" /> 
    
        <div id="NewSitePanel" class="applicationBuilderWizardStep">                                        
            <esri:CallbackButton ID="btnIsValidWebApplication" style="display:none" runat="server" CallbackArgumentsJavaScript="'hostName='+g_hostName+'&portNum='+g_portNum+'&virtualDir='+g_virtualDir+'&templateLanguage='+g_templateLanguage+'&templateLoaded='+g_templateLoaded" OnClicked="ValidateWebApplication" />
            <table id="NewSiteLayout" class="applicationBuilderWizardStepBody">
                <tr>
                    <td>
                        <div style="height:15px">
                            <asp:Label ID="newWebsiteMsg" runat="server" Text="<%$ Resources:ManagerResources, NewWebsitePrompt %>" />
                        </div>
                        <div class="applicationBuilderWizardStepDetails" style="height:90px">                            
                            <table id="Table1">
                                <tr>
                                    <td>
                                      <asp:Literal ID="siteNamePrompt" runat="server" Text="<%$ Resources:ManagerResources, WebsiteNamePrompt %>"/>
                                      </td>
                                      <td colspan="2" style="width: 300px; vertical-align: middle;">
                                            <asp:TextBox ID="txtSiteName" runat="server" Width="302px" 
                                                  Font-Names="Verdana" 
                                                  onkeypress="if(event.keyCode == Sys.UI.Key.enter)ValidateWebApplication();"></asp:TextBox>
                                        </td>
                                    </tr>
                                    <tr>
                                        <td nowrap="nowrap" style="vertical-align: top; padding-top: 4px;">
                                            <asp:Literal ID="descriptionPrompt" runat="server" Text="<%$ Resources:ManagerResources, SiteDescriptionPrompt %>"/>
                                        </td>
                                        <td colspan="2" style="width: 103px; vertical-align: top; padding-top: 4px;">
                                            <asp:TextBox ID="txtDescription" runat="server" Width="302px" 
                                                  Font-Names="Verdana" Text="" Rows="3" 
                                                  TextMode="MultiLine"></asp:TextBox>
                                        </td>
                                    </tr>                                  
                                    <tr>
                                    <td colspan="3"><p/>
                                            <asp:LinkButton ID="toggleOptionsLink" runat="server" 
                                                  OnClientClick="toggleAdvancedOptions();return false;" 
                                                  Text="<%$ Resources:ManagerResources, ShowAdvancedOptions %>"></asp:LinkButton>
                                       </td>
                                    </tr>
                                    <tr name="hostInfoTable" style="display: none;">
                                        <td nowrap="nowrap" style="vertical-align: middle;">
                                            <asp:Literal ID="hostPrompt" runat="server" Text="<%$ Resources:ManagerResources, HostPrompt %>"/>
                                  </td>
                                  <td style="vertical-align: middle;">
                                    <asp:TextBox ID="txtHostName" runat="server" Width="302px" Font-Names="Verdana" onblur="hostName_OnChange(this);"></asp:TextBox>
                                        </td>
                                        <td>
                                            <asp:Literal ID="Literal1" runat="server" Text="<%$ Resources:ManagerResources, PortPrompt %>"/>
                                        <asp:TextBox ID="txtPortNum" runat="server" Width="30px"></asp:TextBox>
                                        </td>
                                    </tr>
                                    <tr name="hostInfoTable" style="display: none;">
                                        <td nowrap="nowrap">
                                           <asp:Literal ID="Literal3" runat="server" Text="<%$ Resources:ManagerResources, HostUrlPrompt %>"/>
                                    </td>
                                    <td colspan="2">
                                        <asp:DropDownList ID="httpScheme" runat="server" onchange="HttpScheme_OnChange(this);">
                                                <asp:ListItem Selected="True" Text="http" Value="http://"></asp:ListItem>
                                                <asp:ListItem Text="https" Value="https://"></asp:ListItem>
                                            </asp:DropDownList>                                    
                                        <asp:TextBox ID="txtInternetHostName" runat="server" onchange="InternetHost_OnChange(this);"></asp:TextBox>
                                        </td>                                        
                                    </tr>
                                    <tr name="hostInfoTable" style="display: none;">
                                        <td nowrap="nowrap">
                                           <asp:Literal ID="lblTemplateLanguage" runat="server" Text="<%$ Resources:ManagerResources, TemplatePrompt %>"/>
                                    </td>
                                    <td colspan="2">
                                        <asp:DropDownList ID="lstAvailableTemplates" runat="server">
                                            </asp:DropDownList>
                                       </td>
                                    </tr>
                                </table>
                            </div>
                            <br />                            
                            <div class="currentTabBody" name="hostInfoTable" style="display: none;">                                                        
                            </div>
            
                            <div class="applicationBuilderWizardStepButtons" style="float:right;">                    
                                <asp:Button ID="btnNext" runat="server" 
                                     OnClientClick="ValidateWebApplication();return false;" 
                                     Text="<%$ Resources:ManagerResources, NextButton %>" />                    
                            <asp:Button ID="btnFinish" Visible="False" runat="server" 
                                     Text="<%$ Resources:ManagerResources, Finish %>" />
                            <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, CancelBtn %>" />                                                
                        </div>        
                    </td>
                </tr>
            </table>
        </div> 
    </form>
</body>
</html>
