<%@ Control Language="C#" Inherits="ASP.modules_security_usercontrols_providersettingslist_ascx" ClassName="SecurityProviderListControl" %>
