<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Applications_NonSiteBuilder_Mobile_EditMobileProject" Theme="SiteBuilder" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server">
  <title>EditMobileProject</title>
</head>
<body>
  <form id="formEditMobileProject" runat="server">
  
    <asp:ScriptManager ID="scriptmanagerEditMobileProject" runat="server" />
    
    <div id="divEditMobileProjectMain">
      <ajaxToolkit:TabContainer ID="tabContainerEditMobileProject" runat="server" OnClientActiveTabChanged="ActiveTabChanged" CssClass="mobiletab_xp">
        <ajaxToolkit:TabPanel ID="tabPanelNewMobileAppStep" runat="server">
          <HeaderTemplate>
            <asp:Label ID="labelNewMobileStepTitle" runat="server" Text="<%$ Resources:MobileModuleResources, EditMobileProjectTabHeader %>" />
          </HeaderTemplate>
        </ajaxToolkit:TabPanel>
        
        <ajaxToolkit:TabPanel ID="tabPanelSelectMobileServiceAppStep" runat="server">
          <HeaderTemplate>
            <asp:Label ID="labelSelectMobileServiceTitle" runat="server" Text="<%$ Resources:MobileModuleResources, EditMobileServicesTabHeader %>" />
          </HeaderTemplate>
        </ajaxToolkit:TabPanel>
        
        <ajaxToolkit:TabPanel ID="tabPanelConfigMobileTasksAppStep" runat="server">
          <HeaderTemplate>
            <asp:Label ID="labelConfigMobileTaskTitle" runat="server" Text="<%$ Resources:MobileModuleResources, EditMobileTasksTabHeader %>" />
          </HeaderTemplate>
        </ajaxToolkit:TabPanel>
      </ajaxToolkit:TabContainer>
    </div>
    
    <div id="MobileAppEditSteps">
      <iframe id="frameNewMobileAppStep" runat="server" style="height:100%;width:100%;" frameborder="0" src="NewMobileApplicationStep.aspx?edit=true" scrolling="no"></iframe>
      <iframe id="frameSelectMobileServiceAppStep" runat="server" style="height:100%;width:100%;display:none;" frameborder="0" src="SelectMobileServicesStep.aspx?edit=true" scrolling="no"></iframe>
      <iframe id="frameConfigMobileTasksAppStep" runat="server" style="height:100%;width:100%;display:none;" frameborder="0" src="ConfigureMobileTasksStep.aspx?edit=true" scrolling="no"></iframe>       
    </div>
    
  </form>
</body>
<script type="text/javascript" language="javascript">
  Sys.Application.add_init(AccountForAbsenceOfDocType);
</script>
</html>
