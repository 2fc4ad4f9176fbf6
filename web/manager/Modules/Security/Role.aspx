<%@ Page Language="C#" Inherits="ASP.modules_security_role_aspx" ClassName="SecurityRolePage" %>
