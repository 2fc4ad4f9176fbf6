<%@ Control Language="C#" Inherits="ASP.modules_security_wizard_securitysettingswizard_ascx" ClassName="SecurityWizardControl" %>
