<%@ Control Language="C#" Inherits="ASP.modules_security_usercontrols_searchfor_ascx" ClassName="SecuritySearchForControl" %>
