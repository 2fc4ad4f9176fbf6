<%@ Page Language="C#" AutoEventWireup="true" Inherits="Applications_WebApplicationWizard" Theme="SiteBuilder" EnableEventValidation="false" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>

<html xmlns="http://www.w3.org/1999/xhtml" >
<head id="Head1" runat="server">
    <title>Web Application Wizard</title>
    <script language="javascript" src="javascript/ApplicationBuilderWizard.js" type="text/javascript"></script>                    
</head>
<body onload="OnWizardLoad()">
    <form id="form1" runat="server">     
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true">
        <Scripts>
            <asp:ScriptReference Path="~/Modules/Applications/javascript/ApplicationBuilderWizard.js" />
            <asp:ScriptReference Path="~/Modules/Applications/javascript/json.js" />
        </Scripts>
    </asp:ScriptManager>    
    <esri:CallbackButton ID="btnFinishWizardCallbackButton" runat="server" UseDefaultWebResources="true" style="display:none"
        CallbackArgumentsJavaScript="'opensite='+ApplicationBuilderWizard.LaunchApplicationInNewWindow+'&website='+ApplicationBuilderWizard.WebSite.toJSONString()+'&templateDir='+ApplicationBuilderWizard.TemplateDirectoryPath"
        OnClicked="FinishWizard" />
    <esri:CallbackButton ID="btnCancelWizardCallbackButton" runat="server" UseDefaultWebResources="true" style="display:none"
        OnClicked="CancelWizard" />     
    <div id="TabsPanel" style="padding-left:15px; padding-right: 10px">
        <ajaxToolkit:TabContainer ID="TabContainer" runat="server" CssClass="wizardtab_xp" OnClientActiveTabChanged="ApplicationBuilderWizard.OnTabClick">                    
            <ajaxToolkit:TabPanel ID="NewWebSiteTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblNewWebSiteHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepApplicationCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="LayersTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblLayersHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepLayersCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="TasksTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblTasksHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepTasksCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="MapElementsTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblMapElementsHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepMapElementsCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="PagePropertiesTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblPagePropertiesHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepPagePropertiesCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>            
            <ajaxToolkit:TabPanel ID="LocalServersTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblLocalServersHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepLocalServersCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>              
            <ajaxToolkit:TabPanel ID="SummaryTabPanel" runat="server">
                <HeaderTemplate>
                    <asp:Label ID="lblSummaryHeader" runat="server" Text="<%$ Resources:ManagerResources, WizardStepSummaryCaption %>"></asp:Label>
                </HeaderTemplate>
            </ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
    </div>
    </form>
</body>
</html>
