<%@ Page Language="C#" Inherits="ASP.modules_applications_nonsitebuilder_ogcservices_aspx" ClassName="OGCServicesPage" %>
