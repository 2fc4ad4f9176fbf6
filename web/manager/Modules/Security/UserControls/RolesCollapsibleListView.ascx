<%@ Control Language="C#" Inherits="ASP.modules_security_usercontrols_rolescollapsiblelistview_ascx" ClassName="SecurityRolesListControl" %>
