<%@ Page Language="C#" Inherits="ASP.modules_applications_nonsitebuilder_mobile_selectmobileservicesstep_aspx" ClassName="SelectMobileServicesStepPage" %>
