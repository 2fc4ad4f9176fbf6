<%@ Page language="C#" theme="SiteBuilder" Inherits="Modules_Applications_Wizard_Mobile_ConfigureMobileTasksStep" %>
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
                 runat="server">
        <table id="panelAvailableTasksLayout" style="background-color: white; -moz-user-select:none" onselectstart="return false;" >
          <tr>
            <td class="modalDialogHeaderRow">
              <asp:Label ID="labelAvailableTasks" runat="server" 
                         Text = <%$ Resources:MobileModuleResources, AddTaskPopupHeader %>>
              </asp:Label> 
              <br />
              
              <asp:Label ID="labelNewCollectTask" runat="server" 
                         width="241px"
                         Text = <%$ Resources:MobileModuleResources, DefaultCollectTaskAlias %>>
              </asp:Label> <br />
              
              <asp:Label ID="labelNewSearchTask" runat="server" 
                         width="241px"
                         Text = <%$ Resources:MobileModuleResources, DefaultSearchTaskAlias %>>
              </asp:Label> 
              <br />
              
              <asp:Label ID="labelNewViewListTask" runat="server" 
                         width="241px"
                         Text = <%$ Resources:MobileModuleResources, DefaultViewListTaskAlias %>>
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
>
              </esri:CallbackButton>
              <asp:Button ID="buttonAddTaskCancel" runat="server" 
                          OnClientClick="RemoveSelectedRow();top.ManagerApplication.StopModalPopUp();"
                          Text = <%$ Resources:MobileModuleResources, AddTaskPopupCancel %>/>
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
                                      OnCancelScript="top.ManagerApplication.StopModalPopUp();"/>
    </div>
    
    <div class="wizardStep">
      <table id="MobileWizardStep" style="font-family: verdana; font-size: 8pt">        
       <tr>
          <td style="height: 26px; vertical-align: middle;" colspan="2">
            <asp:Label ID="labelMobileStepPageDesc" runat="server"
                       Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksDesc %>>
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
></asp:LinkButton> |
                   <asp:updatepanel id="updatepanelAddRemoveTask" runat="server" 
                                    UpdateMode="Conditional"
                                    ChildrenAsTriggers="true" 
                                    RenderMode="Inline"> 
                    <ContentTemplate>
                      <asp:Image ID="imageRemoveTask" runat="server" ImageUrl="../../images/remove-task.gif" />
                      <asp:LinkButton ID="linkButtonRemoveTask" runat="server" 
                                      CommandName="TaskRemove"
                                      Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksRemoveLink %>
                                      OnCommand="Task_OnCommand"></asp:LinkButton>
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
></asp:Label>
                </td>
                <td></td>
                <td></td>
                <td>
                  <asp:Label ID="labelTaskConfiguration" runat="server"
                             Text = <%$ Resources:MobileModuleResources, ConfigureMobileTasksSelectedTaskHeader %>
></asp:Label>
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
                                             OnNodeSelected="treeViewAddedTasks_nodeSelected"/>
                        </td>
                      </tr>
                    </table>
                  </div>
                </td>
                <td id="selectedServicesNodeMovement" style="text-align: center; width: 30px">
                  <asp:updatepanel id="updatepanelTasksUpDown" runat="server" 
                                   UpdateMode="Conditional"
                                   ChildrenAsTriggers="true" 
                                   RenderMode="Inline"> 
                    <ContentTemplate>
                      <asp:ImageButton ID="imageButtonNodeUp" runat="server" 
                                       ForeColor="#8080FF"
                                       ImageUrl="~/Modules/Applications/images/up-arrow_16x16.gif"
                                       CommandName="TaskNodeUp" 
                                       ToolTip = <%$ Resources:MobileModuleResources, SortTaskUp %> 
                                       OnCommand="Task_OnCommand"/>
                      <br /><br />
                      <asp:ImageButton ID="imageButtonNodeDown" runat="server" 
                                       ForeColor="#8080FF"
                                       ImageUrl="~/Modules/Applications/images/down-arrow_16x16.gif"
                                       CommandName="TaskNodeDown"
                                       ToolTip = <%$ Resources:MobileModuleResources, SortTaskDown %>  
                                       OnCommand="Task_OnCommand"/>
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
                             BorderWidth="1px">
                    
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
                                       Text = <%$ Resources:MobileModuleResources, NoTaskSelectedHeader %>></asp:Label>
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
                                       Font-Bold="true"></asp:Label>
                          </td>
                          <td align="left">
                            <asp:TextBox ID="textTaskName" runat="server" 
                                         Text="Synchronize"
                                         style="width: 137px; vertical-align: middle"></asp:TextBox>
                          </td>
                        </tr>
                        <tr>
                          <td align="left">
                            <asp:Label ID="labelTaskTypeHeader" 
                                       runat="server" 
                                       Text = <%$ Resources:MobileModuleResources, SelectedTaskType %>
                                       Font-Bold="true"></asp:Label>
                          </td>
                          <td align="left">
                            <asp:Label ID="labelTaskType" runat="server" style="color: GrayText"></asp:Label> 
                          </td>
                        </tr>
                        <tr>
                          <td align="left">
                            <asp:Label ID="labelTaskDescription" 
                                       runat="server" 
                                       Text = <%$ Resources:MobileModuleResources, SelectedTaskDesc %>
                                       Font-Bold="true"></asp:Label>
                          </td>
                          <td align="right" style="width: 103px; height: 26px; vertical-align: top; padding-top: 4px">
                            <asp:TextBox ID="textboxTaskDescription" runat="server" 
                                         Text="" TextMode="MultiLine" Rows="3"></asp:TextBox>
                            <esri:CallbackButton ID="callbackButtonTaskConfigApply" runat="server"
                                                 Text = <%$ Resources:MobileModuleResources, SelectedTaskApply %>
                                                 CssClass="button"
                                                 UseDefaultWebResources="true"
                                                 OnClick="callbackButtonTaskConfigApply_Click" 
>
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
                           Font-Bold="true"></asp:Label>
                </td>
              </tr>
              <tr>
                <td colspan="5" align="right">
                  <esri:CallbackButton ID="callbackMobileStepConfigurePrevious" runat="server"
                                       Text = <%$ Resources:MobileModuleResources, MobileWizardStepPrevious %>
                                       CssClass="button"
                                       UseDefaultWebResources="false"
                                       OnClick="callbackMobileStepConfigurePrevious_click">
                  </esri:CallbackButton>
                  <esri:CallbackButton ID="callbackMobileStepConfigureFinish" runat="server"
                                       Text = <%$ Resources:MobileModuleResources, MobileWizardStepFinish %> 
                                       CssClass="button"
                                       UseDefaultWebResources="false"
                                       OnClick="callbackMobileStepConfigureFinish_click">
                  </esri:CallbackButton>
                  <esri:CallbackButton ID="callbackMobileStepConfigureCancel" runat="server"
                                       Text = <%$ Resources:MobileModuleResources, MobileWizardStepCancel %>
                                       CssClass="button"
                                       UseDefaultWebResources="false"
                                       OnClick="callbackMobileStepConfigureCancel_click">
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
