<%@ Page Language="C#" Inherits="ASP.modules_gisserver_viewlogfiles_aspx" ClassName="ViewLogFilesPage" %>
