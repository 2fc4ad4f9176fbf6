<%@ Page Language="C#" Inherits="ASP.modules_applications_settings_aspx" ClassName="ApplicationBuilderSettingsPage" %>
