<%@ Page Language="C#" Inherits="ASP.modules_applications_wizard_selectlayersstep_aspx" ClassName="SelectLayersStepPage" %>
