<%@ Page Language="C#" AutoEventWireup="true" Inherits="Modules_Applications_Wizard_SelectMapElementsStep" Theme="SiteBuilder" EnableEventValidation="false" %>
<%@ Register Src="~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx" TagName="DataSourceDiscovery" TagPrefix="uc" %>

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title>Map Elements</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
    <uc:DataSourceDiscovery ID="dataSourceDiscovery" runat="server" ArcGISServerOnly="true" />
    <esri:MapResourceManager ID="MapResourceManager1" runat="server" />
    <div id="MapElementsPanel" class="applicationBuilderWizardStep">
        <asp:Panel ID="pageElementsConfigurator" runat="server" />
        <div class="applicationBuilderWizardStepButtons" style="float:right;">
            <asp:Button ID="btnPrevious" runat="server" Text="<%$ Resources:ManagerResources, PreviousButton %>" OnClientClick="parent.ApplicationBuilderWizard.MovePrevious();return false;" />
            <asp:Button ID="btnNext" runat="server" Text="<%$ Resources:ManagerResources, NextButton %>" OnClientClick="parent.ApplicationBuilderWizard.MoveNext();return false;" />
            <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" />
            <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, CancelBtn %>" />
        </div>
    </div>
    </form>
</body>
</html>
