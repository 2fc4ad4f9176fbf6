<%@ Control Language="C#" AutoEventWireup="true" Inherits="Applications_CreateKML_General" %>
<%@ Register Assembly="ESRI.ArcGIS.ADF.Web.UI.WebControls" Namespace="ESRI.ArcGIS.ADF.Web.UI.WebControls" TagPrefix="esri" %>
<esri:CallbackButton ID="btnValidate" runat="server" UseDefaultWebResources="true" style="display:none" CallbackArgumentsJavaScript="'kmllink='+KmlWizard.KmlLinkJSON" OnClicked="Validate" />

<div id="GeneralSettingsPanelMain" style="margin-left: 20px;">
<table id="GeneralSettingsLayoutMain" class="dataEntryTable" cellpadding="5">            
<tr>
    <td><asp:Label ID="Label4" runat="server" Text="<%$ Resources:ManagerResources, CreateKMLLabel1 %>"></asp:Label></td>
</tr>
<tr>
  <td>
    <div id="GeneralSettingsPanel" style="margin-left: 20px;">
      <table id="GeneralSettingsLayout" class="dataEntryTable" cellpadding="5">
      <tr>
          <td style="width: 125px"><asp:Label ID="Label3" runat="server" Text="<%$ Resources:ManagerResources, NamePrompt %>"></asp:Label></td>
          <td>
              <input type="text" id="txtName" style="width:400px;" />              
          </td>
      </tr>
      <tr>
          <td style="width: 125px"><asp:Label ID="Label27" runat="server" Text="<%$ Resources:ManagerResources, CreateKMLLabel2 %>"></asp:Label>
          </td>
          <td>
            <input type="text" id="txtShortDescription" style="width:400px;" />
          </td>                                            
      </tr>   
      <tr>
          <td style="width: 125px"><asp:Label ID="Label28" runat="server" Text="<%$ Resources:ManagerResources, CreateKMLLabel3 %>"></asp:Label></td>
          <td>
              <textarea style="width:400px;height:100px" class="txtBox" id="txtLongDescription" ></textarea>
          </td>
      </tr>
      </table>
    </div>
  </td>
  </tr>
</table>
</div>
