<%@ Page Language="C#" AutoEventWireup="true" Inherits="ManagerHome" Theme="SiteBuilder" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head id="Head1" runat="server"><title>Untitled Page</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Panel ID="NotConnectedToSOMDialog" runat="server" BackColor="White" style="display:none" EnableViewState="false" DefaultButton="btnWarningOk">
		<table cellpadding="10">
            <tr>
                <td class="modalDialogHeaderRow"> 
                    <asp:Label ID="Label1" runat="server" Text="<%$ Resources:ManagerResources, UnableToConnect %>"></asp:Label>
                </td>
            </tr>
            <tr>
                 <td>
                    <table style="width:450px">  
                        <tr>
                            <td>
                                <asp:Label ID="lblNoSomConnection" runat="server" Text="<%$ Resources:ManagerResources, NotConnectedToGISServer %>"></asp:Label>
                            </td>
                        </tr>
                    </table>
                 </td>
            </tr>        
            <tr>
                <td align="right">                                
                    <asp:Button ID="btnWarningOk" runat="server" Text="<%$ Resources:ManagerResources, OK %>" />
                </td>
            </tr> 
        </table>
    </asp:Panel>
    
    <asp:Button ID="btnLaunchNotConnectedToSOMDialog" runat="server" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="LaunchNotConnectedToSOMDialog" runat="server"
        BackgroundCssClass="modalBackClass"
        OkControlID="btnWarningOk"
        OnOkScript="top.ManagerApplication.StopModalPopUp();"
        TargetControlID="btnLaunchNotConnectedToSOMDialog"
        PopupControlID="NotConnectedToSOMDialog" />   
        
    <div id="ContentsLayout">
        <table id="contents" width="100%" cellpadding="0" cellspacing="0">            
            <tr>
                <td style="padding-top: 20px;" rowspan="1" colspan="1">
                    <div id="pnlNormal" runat="server">
                        <asp:Repeater ID="HomePageLinksRepeater" runat="server">
                            <HeaderTemplate>
                                <table cellspacing="15">
                                    <tr>
                                        <td colspan="2">
                                            <asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, DefaultLabel1 %>"></asp:Label><br /><br />
                                            <asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, DefaultLabel2 %>"></asp:Label>
                                        </td>
                                    </tr>
                            </HeaderTemplate>
                            <ItemTemplate>                                  
                                  <tr>
                                     <td>                               
                                         <img onclick="javascript:top.ManagerApplication.LoadPageForMenuItem('<%# Eval("ModuleId", "{0}") %>','<%# Eval("OnClickMenuItem_id", "{0}") %>');return false;" name="HomePageImageLink_<%# Eval("OnClickMenuItem_id", "{0}") %>" src="<%# Eval("IconPath", "{0}") %>" style="height: 50px; width : 50px; cursor:pointer" alt="<%# Eval("DisplayText", "{0}") %>" />                                
                                    </td>
                                    <td>
										<span name="HomePageTextLink_<%# Eval("OnClickMenuItem_id", "{0}") %>" onclick="javascript:top.ManagerApplication.LoadPageForMenuItem('<%# Eval("ModuleId", "{0}") %>','<%# Eval("OnClickMenuItem_id", "{0}") %>');return false;" onmouseover="this.style.textDecoration='underline';" onmouseout="this.style.textDecoration=''" style="cursor:pointer;color:#007">
											<%# Eval("DisplayText", "{0}") %>							
										</span>
                                    </td>
                                  </tr>            
                            </ItemTemplate>
                            <FooterTemplate>
                                </table>
                            </FooterTemplate>
                        </asp:Repeater>
                    </div>
                    <div id="pnlNoHost" runat="server">
                        <table cellspacing="15">
                            <tr>
                                <td>
                                    <asp:Label ID="Label5" runat="server" Text="<%$ Resources:ManagerResources, DefaultLabel1 %>"></asp:Label>
                                </td>
                            </tr>
                            <tr>
                                <td>
                                    <asp:Label ID="Label6" runat="server" Text="<%$ Resources:ManagerResources, DefaultLabel3 %>"></asp:Label>
                                </td>
                            </tr>
                            <tr>
                                <td>
                                    <asp:HyperLink ID="HyperLink10" runat="server" NavigateUrl="javascript:top.ManagerApplication.LoadPageForMenuItem('GISServer','ViewHostMachines');" Text="<%$ Resources:ManagerResources, DefaultAddHostLink %>"></asp:HyperLink>
                                </td>
                            </tr>
                        </table>
                    </div>
                </td>                
            </tr>
        </table>
    </div>
    </form>
    <script type="text/javascript" language="javascript">
        if(top.location == self.location) //if current page ended up as the main window page
        {
            // Redirect them to Home page            
            top.location.href = '<%= HomePageUrl %>';
        }
        if(top.ManagerApplication)
			top.ManagerApplication.StopModalPopUp();
    </script>
</body>
</html>
