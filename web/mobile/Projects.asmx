<%@ WebService Language="C#" Class="MobileProjects.Projects, MobileProjects" %>
