<%@ Page Language="C#" AutoEventWireup="true" Inherits="Applications_CreateKML" Theme="SiteBuilder" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<%@ Register TagPrefix="kml" TagName="General" Src="~/Modules/Applications/NonSiteBuilder/Wizard/General.ascx" %>
<%@ Register TagPrefix="kml" TagName="ServicesAndLayers" Src="~/Modules/Applications/NonSiteBuilder/Wizard/ServicesAndLayers.ascx" %>
<%@ Register TagPrefix="kml" TagName="ExtendedOptions" Src="~/Modules/Applications/NonSiteBuilder/Wizard/ExtendedOptions.ascx" %>
<%-- Plainest markup for the KML network link wizard (none shipped): its three steps and the buttons its code uses;
     the client-side KmlWizard shows one step at a time. --%>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title>Create KML Network Link</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="divNoServices" runat="server"><asp:Label ID="lblNoServices" runat="server" Text="<%$ Resources:ManagerResources, KmlErrMsg1 %>" /></div>
    <div id="wizard" runat="server">
        <div id="KmlWizardStep1"><kml:General ID="General" runat="server" /></div>
        <div id="KmlWizardStep2"><kml:ServicesAndLayers ID="ServicesAndLayers" runat="server" /></div>
        <div id="KmlWizardStep3"><kml:ExtendedOptions ID="ExtendedOptions" runat="server" /></div>
        <asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClientClick="KmlWizard.Previous();return false;" />
        <asp:Button ID="btnNext" runat="server" Text="Next" OnClientClick="KmlWizard.Next();return false;" />
        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources:ManagerResources, Finish %>" OnClientClick="KmlWizard.Finish();return false;" />
        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources:ManagerResources, Cancel %>" OnClick="btnCancel_Click" />
        <esri:CallbackButton ID="btnFinishWizard" runat="server" UseDefaultWebResources="true" style="display:none"
            CallbackArgumentsJavaScript="'kmllink='+KmlWizard.KmlLinkJSON+'&drawoption='+KmlWizard.DrawOption+'&servicename='+KmlWizard.ServiceIndex" OnClicked="FinishWizard" />
    </div>
    </form>
</body>
</html>
