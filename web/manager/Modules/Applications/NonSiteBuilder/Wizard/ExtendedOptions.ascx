<%@ Control Language="C#" Inherits="ASP.modules_applications_nonsitebuilder_wizard_extendedoptions_ascx" ClassName="ExtendedOptionsControl" %>
