<%@ Page Language="C#" AutoEventWireup="True" Inherits="Modules_Applications_Wizard_SummaryStep" Theme="SiteBuilder" Culture="auto" UICulture="auto"%>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server"><title>Summary Step</title></head>
<body onload="LoadSummaryMessage(document)">
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
        <Scripts>
             <asp:ScriptReference Path="~/Modules/Applications/javascript/SummaryStep.js" />
        </Scripts>
    </asp:ScriptManager>
    <div id="SummaryStepPanel" class="applicationBuilderWizardStep">        
        <table id="SummaryStepLayout" class="applicationBuilderWizardStepBody"> 
            <tr>
                <td>
                    <asp:Label ID="lblStatus" runat="server" Text="<%$ Resources: ManagerResources, SummaryLabel1 %>"></asp:Label>
			        <br /><br />
                    <asp:Label id="lblHostPrompt" runat="server" Font-Bold="true" Text="<%$ Resources: ManagerResources, HostMachinePrompt %>"></asp:Label><br />
                    <asp:Label id="lblSiteNamePrompt" runat="server" Font-Bold="true" Text="<%$ Resources: ManagerResources, ApplicationNamePrompt %>" ></asp:Label><br />
		            <asp:Label id="lblUrlPrompt" runat="server" Font-Bold="true" Text="<%$ Resources: ManagerResources, URLPrompt %>" ></asp:Label><br />
                    <asp:Label ID="lblPhysDirPrompt" runat="server" Font-Bold="true" Text="<%$ Resources: ManagerResources, SummaryLabel2 %>"></asp:Label><br />
		            <br />
                    <asp:CheckBox ID="chkViewSite" runat="server" Checked="True" 
                        Text="<%$ Resources: ManagerResources, SummaryLabel3 %>" />
                    <br />
                    <br />

                    <asp:Button ID="btnPrevious" runat="server" OnClientClick="parent.ApplicationBuilderWizard.PreviousWizardStep('SummaryStep');return false;" Text="<%$ Resources: ManagerResources, PreviousButton %>" />
                        <asp:Button ID="btnFinish" runat="server" Text="<%$ Resources: ManagerResources, Finish %>" />
                        <asp:Button ID="btnCancel" runat="server" Text="<%$ Resources: ManagerResources, CancelBtn %>" />
                    </div>        
                </td>
            </tr>
        </table>           
    </div>
    
    
    </form>
</body>
    <script language="javascript" type="text/javascript">        
        if(Sys.Browser.agent == Sys.Browser.Firefox)
            $get('btnFinish').focus();
    </script>
</html>
