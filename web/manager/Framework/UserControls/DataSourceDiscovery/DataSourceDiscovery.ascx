<%@ Control Language="C#" Inherits="ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx" ClassName="DataSourceDiscoveryControl" %>
