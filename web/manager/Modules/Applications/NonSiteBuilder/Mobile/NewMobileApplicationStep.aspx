<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Applications_Wizard_Mobile_NewMobileApplicationStep" Theme="SiteBuilder" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server">
    <title>NewMobileApplicationStep</title>
    <script type="text/javascript" src="../../javascript/Mobile/EditMobileApplication.js"></script>
</head>

<body>
  <form id="NewMobileApplicationStep" runat="server">
  
    <asp:ScriptManager ID="Scriptmanager1" runat="server" />
  
    <div id="MobileWizardPanelMain" class="wizardStep">
      <table id="MobileWizardStep" style="font-family: verdana; font-size: 8pt">
        <tr>
          <td style="height: 26px; vertical-align: middle;" colspan="2">
            <asp:Label ID="labelMobileAppPageDesc" runat="server" Text="<%$ Resources:MobileModuleResources, CreateNewMobileAppPanelTitle %>"></asp:Label>
          </td>
        </tr>
        <tr>
          <td colspan="2">
            <table>
              <tr>
                <td style="width: 103px; height: 26px; vertical-align: middle;">
                  <asp:Label ID="labelNewMobileName" runat="server" Text="<%$ Resources:MobileModuleResources, MobileAppName %>"></asp:Label>
                </td>
                <td style="width: 300px; height: 26px; vertical-align: middle;">
                  <asp:TextBox ID="textboxNewMobileName" runat="server" Width="302px"></asp:TextBox>
                </td>
              </tr>
              
              <tr>
                <td style="width: 103px; height: 26px; vertical-align: top; padding-top: 4px;">
                  <asp:Label ID="labelNewMobileDesc" runat="server" Text="<%$ Resources:MobileModuleResources, MobileAppDescription %>"></asp:Label>
                </td>
                <td style="width: 103px; height: 26px; vertical-align: top; padding-top: 4px;">
                  <asp:TextBox ID="textboxNewMobileDesc" runat="server" Width="302px" Text="" Rows="3" TextMode="MultiLine"></asp:TextBox>
                </td>
              </tr>
              <tr>
                <td colspan="2">
                  <div id="WizardElements">
                    <asp:UpdatePanel ID="updateRefreshClient" runat="server" UpdateMode="Conditional" ChildrenAsTriggers="true">
                      <ContentTemplate>
                        <table id="WizardControls" style="width: 500px; font-family: verdana; font-size: 8pt">
                          <tr>
                            <td>
                              <asp:Label ID="labelErrorMessage" runat="server" ForeColor="Red" Font-Bold="true"></asp:Label>
                            </td>
                          </tr>
                          <tr>
                            <td>
                              <asp:Button ID="buttonMobileStepConfigureNext" runat="server" OnClientClick="SwitchActiveTabPanel(1);" Text="<%$ Resources:MobileModuleResources, MobileWizardStepNext %>" OnClick="buttonMobileStepConfigureNext_click" />
                              <asp:Button ID="buttonMobileStepConfigureCancel" runat="server" Text="<%$ Resources:MobileModuleResources, MobileWizardStepCancel %>" OnClick="buttonMobileStepConfigureCancel_click" />
                            </td>
                          </tr>
                          
                        </table>
                      </ContentTemplate>
                    </asp:UpdatePanel>
                  </div>
                </td>
              </tr>
            </table>
          </td>
        </tr>
      </table>    
    </div>
  </form>
</body>
</html>
