<%@ Page Language="C#" Inherits="ASP.default_aspx" ClassName="ManagerShellPage" %>
