<%@ Control Language="C#" Inherits="ASP.modules_applications_nonsitebuilder_wizard_servicesandlayers_ascx" ClassName="ServicesAndLayersControl" %>
