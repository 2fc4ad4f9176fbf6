<%@ Page Language="C#" Inherits="ASP.modules_security_user_aspx" ClassName="SecurityUserPage" %>
