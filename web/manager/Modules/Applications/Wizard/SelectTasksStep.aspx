<%@ Page Language="C#" Inherits="ASP.modules_applications_wizard_selecttasksstep_aspx" ClassName="SelectTasksStepPage" %>
