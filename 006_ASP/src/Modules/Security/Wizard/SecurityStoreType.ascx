<%@ control language="cs" autoeventwireup="true" codefile="SecurityStoreType.ascx.cs" inherits="modules_security_wizard_securitystoretype_ascx" %>
<script type="text/javascript" language="javascript">Sys.Application.add_load(UILoaded);</script>
    <script type="text/javascript" language="javascript">    
    if(SecurityWizard == null)
        var SecurityWizard = new SecurityWizardClient(false);
    SecurityWizard.DefaultUsageChanged = function(sender, senderArgs)
    {        
        document.getElementById("<%=((Calendar)Page.FindControl("cldWindowsGroupChooser")).ClientID%>").style.visibility='hidden'; 
        document.getElementById("<%=((Calendar)Page.FindControl("cldDatabaseGroupChooser")).ClientID%>").style.visibility='hidden';
        document.getElementById("<%=((Calendar)Page.FindControl("cldWindowsUserChooser")).ClientID%>").style.visibility='hidden';
        document.getElementById("<%=((Calendar)Page.FindControl("cldDatabaseUserChooser")).ClientID%>").style.visibility='hidden';
    } 
    
    function UILoaded(sender, senderArgs)
    {
        SecurityWizard.m_ConfigurationItems.set_item("StoreType", 
            new ConfigurationItem("securitystore", "default", "UsageIsLocal", StoreType.GetType().Name, "StoreType", SecurityWizard, null));
    }
    </script>
    
<asp:Localize ID="Localize1" runat="server" Text="<%$ Resources:ManagerResources, StkSecurityType %>"></asp:Localize>        
<br />  
<table width="100%">
    <tr>
        <td colspan="2">
            <asp:RadioButtonList ID="StoreType" runat="server" onclick="SecurityWizard.DefaultUsageChanged()">
                <asp:ListItem Value="True">
                    <asp:Localize ID="Localize2" runat="server" Text="<%$ Resources:ManagerResources, StkUseLocalSecurityStructure2 %>"></asp:Localize></asp:ListItem>
                <asp:ListItem Value="False">
                    <asp:Localize ID="Localize3" runat="server" Text="<%$ Resources:ManagerResources, StkUseMultiSourceSecurityStructure %>"></asp:Localize></asp:ListItem>
            </asp:RadioButtonList>
        </td>
    </tr>
</table>
