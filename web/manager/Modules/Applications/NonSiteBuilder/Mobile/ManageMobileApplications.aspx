<%@ Page Language="C#" Inherits="ASP.modules_applications_nonsitebuilder_mobile_managemobileapplications_aspx" ClassName="ManageMobileApplicationsPage" %>
