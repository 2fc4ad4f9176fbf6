<%@ Page language="C#" theme="SiteBuilder" Inherits="Modules_Applications_Wizard_Mobile_ConfigureMobileTasksStep" meta:resourcekey="PageResource1" %>
<%@ Register Src="~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx" TagName="DataSourceDiscovery" TagPrefix="uc1" %>
<%@ Import Namespace="System.Xml" %>
<%@ Import Namespace="System.IO" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server">
    <title>ConfigureMobileTasksStep</title>
    
    <script type="text/javascript" src="../../javascript/Mobile/ConfigureMobileTasksStep.js"></script>
    <script type="text/javascript" src="../../javascript/Mobile/EditMobileApplication.js"></script>
    
</head>

<body>
  <form id="ConfigureMobileTasksStep" runat="server">
    
    <asp:ScriptManager id="test" runat="server">
    </asp:ScriptManager>
    
    <div id="ConfiguraMobileTasksPanelMain">
      <asp:Panel ID="panelAvailableTasks" 
                 height="238px" Width="241px"
                 style="display: none"
                 runat="server" meta:resourcekey="panelAvailableTasksResource1">
        <table id="panelAvailableTasksLayout" style="background-color: white; -moz-user-select:none" onselectstart="return false;" >
          <tr>
            <td class="modalDialogHeaderRow">
              <asp:Label ID="labelAvailableTasks" runat="server" 
                         Text = <%$ Resources:MobileModuleResources, AddTaskPopupHeader %> meta:resourcekey="labelAvailableTasksResource1">
              </asp:Label> 
              <br />
              
              <asp:Label ID="labelNewCollectTask" runat="server" 
                         width="241px"
                         Text = <%$ Resources:MobileModuleResources, DefaultCollectTaskAlias %> meta:resourcekey="labelNewCollectTaskResource1">
              </asp:Label> <br />
              
              <asp:Label ID="labelNewSearchTask" runat="server" 
                         width="241px"
                         Text = <%$ Resources:MobileModuleResources, DefaultSearchTaskAlias %> meta:resourcekey="labelNewSearchTaskResource1">
              </asp:Label> 
              <br />
              
              <asp:Label ID="labelNewViewListTask" runat="server" 
                         width="241px"
                         Text = <%$ Resources:MobileModuleResources, DefaultViewListTaskAlias %> meta:resourcekey="labelNewViewListTaskResource1">
              </asp:Label>
            </td>
          </tr>
          
          <tr>
            <td>
              <div id="spacerDiv1" runat="server"></div>
            </td>
          </tr>
          
          <tr>
            <td>
              <div id="spacerDiv2" runat="server"></div>
            </td>
          </tr>
          
          <tr>
            <td align="right">
              <esri:CallbackButton ID="callbackButtonAddTaskApply" runat="server"
                                   Text = <%$ Resources:MobileModuleResources, AddTaskPopupApply %> 
                                   CssClass="button"
                                   UseDefaultWebResources="true"
                                   OnClick="callbackButtonAddTaskApply_Click" 
                                   meta:resourcekey="callbackButtonAddTaskApplyResource1">
              </esri:CallbackButton>
              <asp:Button ID="buttonAddTaskCancel" runat="server" 
                          OnClientClick="RemoveSelectedRow();top.ManagerApplication.StopModalPopUp();"
                          Text = <%$ Resources:MobileModuleResources, AddTaskPopupCancel %> meta:resourcekey="buttonAddTaskCancelResource1"/>
            </td>
          </tr>
        </table>
      </asp:Panel>
      <ajaxToolkit:ModalPopupExtender ID="modalpopAvailableTasks" runat="server" 
                                      BackgroundCssClass="modalBackClass"
                                      CancelControlID="buttonAddTaskCancel"
                                      OkControlID="callbackButtonAddTaskApply"
                                      TargetControlID="linkButtonAddTask"
                                      PopupControlID="panelAvailableTasks"
                                      X="30"
                                      Y="90" 
                                      OnCancelScript="top.ManagerApplication.StopModalPopUp();" meta:resourcekey="modalpopAvailableTasksResource1"/>
    </div>
    
    <div class="wizardStep">
      <table id="MobileWizardStep" style="font-family: verdana; font-size: 8pt">        
       <tr>
          <td style="height: 26px; vertical-align: middle;" colspan="2">
            <asp:Label ID="labelMobileStepPageDesc" runat="server"
                       Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksDesc %> meta:resourcekey="labelMobileStepPageDescResource1">
            </asp:Label>
          </td>
        </tr>
        
        <tr>
          <td>
            <table id="MobileTaskCommands">
              <tr>
                <td></td>
                <td colspan="2" style="height: 15px">
                   <asp:Image ID="imageAddTask" runat="server" ImageUrl="../../images/add-task.gif" />
                   <asp:LinkButton ID="linkButtonAddTask" runat="server"  
                                   Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksAddLink %>
                                   OnClientClick="top.ManagerApplication.StartModalPopUp(true);"
                                   meta:resourcekey="linkButtonAddTaskResource1"></asp:LinkButton> |
                   <asp:updatepanel id="updatepanelAddRemoveTask" runat="server" 
                                    UpdateMode="Conditional"
                                    ChildrenAsTriggers="true" 
                                    RenderMode="Inline" meta:resourcekey="updatepanelAddRemoveTaskResource1"> 
                    <ContentTemplate>
                      <asp:Image ID="imageRemoveTask" runat="server" ImageUrl="../../images/remove-task.gif" meta:resourcekey="imageRemoveTaskResource1" />
                      <asp:LinkButton ID="linkButtonRemoveTask" runat="server" 
                                      CommandName="TaskRemove"
                                      Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksRemoveLink %>
                                      OnCommand="Task_OnCommand" meta:resourcekey="linkButtonRemoveTaskResource1"></asp:LinkButton>
                    </ContentTemplate>
                 </asp:updatepanel>
                </td>
              </tr>
              
              <tr><td><br /></td></tr>
              
              <tr>
                <td></td>
                <td>
                  <asp:Label ID="labelAddedTasks" runat="server"
                             Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksAddedTasksHeader %> 
                             meta:resourcekey="labelAddedTasksResource1"></asp:Label>
                </td>
                <td></td>
                <td></td>
                <td>
                  <asp:Label ID="labelTaskConfiguration" runat="server"
                             Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksSelectedTaskHeader %>
                             meta:resourcekey="labelTaskConfigurationResource1"></asp:Label>
                </td>
              </tr>
              
              <tr>
                <td></td>
                <td colspan="2">
                  <div id="divAddedTasks" runat="server" style="height: auto; width: auto">
                    <table id="AddedTasksContainer">
                      <tr>
                        <td>
                          <esri:TreeViewPlus ID="treeViewAddedTasks" runat="server"  
                                             BackColor="White"
                                             Font-Names="Verdana" 
                                             Font-Size="8pt"
                                             ForeColor="Black"
                                             Height="238px"
                                             Width="241px"
                                             BorderColor="#E0E0E0"
                                             BorderStyle="Solid"
                                             BorderWidth="1px"
                                             EnableViewState="False"
                                             UseDefaultWebResources="True"
                                             Style="overflow: auto"
                                             OnNodeSelected="treeViewAddedTasks_nodeSelected" meta:resourcekey="treeViewAddedTasksResource1"/>
                        </td>
                      </tr>
                    </table>
                  </div>
                </td>
                <td id="selectedServicesNodeMovement" style="text-align: center; width: 30px">
                  <asp:updatepanel id="updatepanelTasksUpDown" runat="server" 
                                   UpdateMode="Conditional"
                                   ChildrenAsTriggers="true" 
                                   RenderMode="Inline" meta:resourcekey="updatepanelTasksUpDownResource1"> 
                    <ContentTemplate>
                      <asp:ImageButton ID="imageButtonNodeUp" runat="server" 
                                       ForeColor="#8080FF"
                                       ImageUrl="~/Modules/Applications/images/up-arrow_16x16.gif"
                                       CommandName="TaskNodeUp" 
                                       ToolTip = <%$ Resources:MobileModuleResources, SortTaskUp %> 
                                       OnCommand="Task_OnCommand" meta:resourcekey="imageButtonNodeUpResource1"/>
                      <br /><br />
                      <asp:ImageButton ID="imageButtonNodeDown" runat="server" 
                                       ForeColor="#8080FF"
                                       ImageUrl="~/Modules/Applications/images/down-arrow_16x16.gif"
                                       CommandName="TaskNodeDown"
                                       ToolTip = <%$ Resources:MobileModuleResources, SortTaskDown %>  
                                       OnCommand="Task_OnCommand" meta:resourcekey="imageButtonNodeDownResource1"/>
                    </ContentTemplate>
                 </asp:updatepanel>
                </td>
                <td>
                  <asp:Panel ID="panelSelectedTaskConfiguration" 
                             runat="server"  
                             BackColor="White"
                             Font-Names="Verdana" 
                             Font-Size="8pt"
                             ForeColor="Black"
                             Height="238px"
                             Width = "300px"
                             ScrollBars="Auto"
                             BorderColor="#E0E0E0"
                             BorderStyle="Solid"
                             BorderWidth="1px" meta:resourcekey="panelSelectedTaskConfigurationResource1">
                    
                    <div id="divEmptyConfig" runat="server" class="wizardStep" style="height: auto; width: auto">
                      <table id="tableEmptyConfig">
                        <tr>
                          <td colspan="2">
                            <span id="labelNoTaskSelected"></span>
                          </td>
                        </tr>
                        <tr>
                          <td colspan="2">
                            <asp:Label ID="labelNoMapLayerSelected" runat="server" 
                                       Font-Bold="true"
                                       Text = <%$ Resources:MobileModuleResources, NoTaskSelectedHeader %> meta:resourcekey="labelNoMapLayerSelectedResource1"></asp:Label>
                          </td>
                        </tr>
                      </table>
                    </div>
                    
                    <div id="divTaskConfiguration" runat="server"
                         style="display: none; width:auto; height:auto">
                      <table>
                        <tr><td><br /></td></tr>
                        <tr>
                          <td align="left">
                            <asp:Label ID="labelTaskName" 
                                       runat="server" 
                                       Text = <%$ Resources:MobileModuleResources, SelectedTaskName %> 
                                       Font-Bold="true" meta:resourcekey="labelTaskNameResource1"></asp:Label>
                          </td>
                          <td align="left">
                            <asp:TextBox ID="textTaskName" runat="server" 
                                         Text="Synchronize"
                                         style="width: 137px; vertical-align: middle" meta:resourcekey="textTaskNameResource1"></asp:TextBox>
                          </td>
                        </tr>
                        <tr>
                          <td align="left">
                            <asp:Label ID="labelTaskTypeHeader" 
                                       runat="server" 
                                       Text = <%$ Resources:MobileModuleResources, SelectedTaskType %>
                                       Font-Bold="true" meta:resourcekey="labelTaskTypeHeaderResource1"></asp:Label>
                          </td>
                          <td align="left">
                            <asp:Label ID="labelTaskType" runat="server" style="color: GrayText" meta:resourcekey="labelTaskTypeResource1"></asp:Label> 
                          </td>
                        </tr>
                        <tr>
                          <td align="left">
                            <asp:Label ID="labelTaskDescription" 
                                       runat="server" 
                                       Text = <%$ Resources:MobileModuleResources, SelectedTaskDesc %>
                                       Font-Bold="true" meta:resourcekey="labelTaskDescriptionResource1"></asp:Label>
                          </td>
                          <td align="right" style="width: 103px; height: 26px; vertical-align: top; padding-top: 4px">
                            <asp:TextBox ID="textboxTaskDescription" runat="server" 
                                         Text="" TextMode="MultiLine" Rows="3" meta:resourcekey="textboxTaskDescriptionResource1"></asp:TextBox>
                            <esri:CallbackButton ID="callbackButtonTaskConfigApply" runat="server"
                                                 Text = <%$ Resources:MobileModuleResources, SelectedTaskApply %>
                                                 CssClass="button"
                                                 UseDefaultWebResources="true"
                                                 OnClick="callbackButtonTaskConfigApply_Click" 
                                                 meta:resourcekey="callbackButtonTaskConfigApplyResource1">
                            </esri:CallbackButton>
                          </td>
                        </tr>
                      </table>
                    </div>
                    
                  </asp:Panel>
                </td>
              </tr>
              
              <tr>
                <td colspan="5">
                  <asp:Label ID="labelErrorMessage" runat="server" 
                           ForeColor="Red" 
                           Font-Bold="true" meta:resourcekey="labelErrorMessageResource1"></asp:Label>
                </td>
              </tr>
              <tr>
                <td colspan="5" align="right">
                  <esri:CallbackButton ID="callbackMobileStepConfigurePrevious" runat="server"
                                       Text = <%$ Resources:MobileModuleResources, MobileWizardStepPrevious %>
                                       CssClass="button"
                                       UseDefaultWebResources="false"
                                       OnClick="callbackMobileStepConfigurePrevious_click" meta:resourcekey="callbackMobileStepConfigurePreviousResource1">
                  </esri:CallbackButton>
                  <esri:CallbackButton ID="callbackMobileStepConfigureFinish" runat="server"
                                       Text = <%$ Resources:MobileModuleResources, MobileWizardStepFinish %> 
                                       CssClass="button"
                                       UseDefaultWebResources="false"
                                       OnClick="callbackMobileStepConfigureFinish_click" meta:resourcekey="callbackMobileStepConfigureFinishResource1">
                  </esri:CallbackButton>
                  <esri:CallbackButton ID="callbackMobileStepConfigureCancel" runat="server"
                                       Text = <%$ Resources:MobileModuleResources, MobileWizardStepCancel %>
                                       CssClass="button"
                                       UseDefaultWebResources="false"
                                       OnClick="callbackMobileStepConfigureCancel_click" meta:resourcekey="callbackMobileStepConfigureCancelResource1">
                  </esri:CallbackButton>
                </td>
              </tr>
            </table>
          </td>
        </tr>
      </table>
    </div>
  </form>
</body>
  <script type="text/javascript" language="javascript">
    Sys.Application.add_init(AttachEventListeners);
  </script>
</html>
