<%@ Page Language="C#" AutoEventWireup="true" Inherits="Login" Theme="SiteBuilder" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <link href="Framework/css/SiteBuilder.css" type="text/css" rel="stylesheet" />
    <title><%= Resources.ManagerResources.ArcGISServerManager %></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Login ID="Login1" runat="server" OnLoggingIn="Login1_LoggingIn" OnLoggedIn="Login1_LoggedIn"
            DestinationPageUrl="~/Default.aspx" FailureText="<%$ Resources:ManagerResources, InvalidUserPassword %>">
            <LayoutTemplate>
                <table cellpadding="4">
                    <tr><td colspan="2"><asp:Label ID="lblInstruction" runat="server" /></td></tr>
                    <tr>
                        <td><asp:Label ID="lblUserName" runat="server" AssociatedControlID="UserName" Text="<%$ Resources:ManagerResources, UserNamePrompt %>" /></td>
                        <td><asp:TextBox ID="UserName" runat="server" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="lblPassword" runat="server" AssociatedControlID="Password" Text="<%$ Resources:ManagerResources, PasswordPrompt %>" /></td>
                        <td><asp:TextBox ID="Password" runat="server" TextMode="Password" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="lblHost" runat="server" AssociatedControlID="txtAGS" Text="<%$ Resources:ManagerResources, HostPrompt %>" /></td>
                        <td><asp:TextBox ID="txtAGS" runat="server" /></td>
                    </tr>
                    <tr><td colspan="2"><asp:Literal ID="FailureText" runat="server" EnableViewState="false" /></td></tr>
                    <tr><td colspan="2"><asp:Button ID="LoginButton" runat="server" CommandName="Login" Text="<%$ Resources:ManagerResources, LogIn %>" /></td></tr>
                </table>
            </LayoutTemplate>
        </asp:Login>
    </form>
</body>
</html>
