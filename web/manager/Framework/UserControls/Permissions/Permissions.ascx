<%@ Control Language="C#" Inherits="ASP.framework_usercontrols_permissions_permissions_ascx" ClassName="PermissionsDialog" %>
