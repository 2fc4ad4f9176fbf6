<%@ Page Language="C#" Inherits="ASP.modules_services_servicewizard_aspx" ClassName="ServiceWizardPage" %>
