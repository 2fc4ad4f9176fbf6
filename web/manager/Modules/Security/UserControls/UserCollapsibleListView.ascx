<%@ Control Language="C#" AutoEventWireup="true" Inherits="Security_UserControls_UserCollapsibleListView" %>
<%@ Register Src="~/Modules/Security/UserControls/SearchFor.ascx" TagName="SearchFor" TagPrefix="uc1" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<table id="tblUserCollapsibleListView" runat="server" cellpadding="0" cellspacing="0" border="0">
  <tr>
    <td>
      <table id="tblUserCollapsibleListViewInner" cellpadding="5" class="command-bar">
        <tr id="cmdBar" runat="server">
          <td>
            <asp:Image ID="Image2" runat="server" ImageUrl="~/Modules/Security/images/add-user_16x16.png" />
            <asp:HyperLink ID="cmdAddUser" runat="server" NavigateUrl="~/Modules/Security/User.aspx" Text="<%$ Resources:ManagerResources, AddUser %>" />                        
          </td>
        </tr>
        <tr>
          <td><uc1:SearchFor ID="SearchPanel" runat="server" /></td>
        </tr>
        <tr id="domainBar" runat="server">
          <td style="padding:5px;">
          <asp:Label ID="Label1" runat="server" Font-Bold="true" Text="<%$ Resources:ManagerResources, DomainUsersPrompt %>" />
          &nbsp;<asp:RadioButton ID="rbLocal" runat="server" AutoPostBack="false" GroupName="domain" Checked="true" Text="<%$ Resources:ManagerResources, Local %>" />
          &nbsp;<asp:RadioButton ID="rbDomain" runat="server" AutoPostBack="false" GroupName="domain" Text="<%$ Resources:ManagerResources, Domain %>" />            
        </td>
        </tr>
      </table>
    </td>
  </tr>
</table>

<table id="tblScrollableCatalog">    
  <tr>
    <td class="contents">
      <div id="ScrollableCatalog" style="height:455px">
          <asp:Panel ID="UsersPanel" runat="server" style="padding-bottom:25px;">     
            <table id="tblUsersPanel" cellpadding="0" cellspacing="0" width="94%">          
              <tbody>                             
                <asp:Repeater ID="dtlUsers" runat="server"></asp:Repeater>         
              </tbody>
           </table>                                                     
          </asp:Panel>
       </div>
    </td>
  </tr>   
</table>

<div id="divProviderError" runat="server" visible="false">
    <asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, MembershipProviderError %>" /><br/>    
</div>

<asp:Panel ID="ErrorMessage" runat="server" Visible="true">
  <asp:Label ID="lblErrMsg" runat="server" Text="" ForeColor="Red" />
</asp:Panel>


<esri:CallbackButton ID="cbtnDelete" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'arg1=' + g_username" style="display:none;" OnClicked="btnDelete_Click" />
<esri:CallbackButton ID="cbtnSearch" runat="server" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'arg1=' + g_searchString + '&arg2=' + g_viewdomain" style="display:none;" OnClicked="btnSearch_Click" />
<esri:CallbackButton ID="btnSwitchPageNumber" runat="server" style="display:none" UseDefaultWebResources="true" CallbackArgumentsJavaScript="'pagenumber='+ g_currentPageNumber+'&searchString='+ g_searchString + '&arg2=' + g_viewdomain" OnClicked="SwitchPageNumber" />
