<%@ Page Language="C#" AutoEventWireup="true" Inherits="DebugConsole" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title><%= Resources.ManagerResources.DebugConsole %></title></head>
<body>
    <form id="form1" runat="server">
        <pre id="messages"></pre>
    </form>
    <script type="text/javascript">
        function WriteInitialMessage(msg) { document.getElementById('messages').appendChild(document.createTextNode(msg)); }
    </script>
</body>
</html>
