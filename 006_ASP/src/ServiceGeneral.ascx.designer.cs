// The controls of the service wizard's General tab that its code reads, as the precompiled control class
// (ASP.modules_services_wizard_servicegeneral_ascx) builds them.
public partial class Services_UserControls_ServiceGeneral
{
    protected System.Web.UI.WebControls.Label ServiceGeneralLabel;
    protected System.Web.UI.WebControls.DropDownList ddlServiceType;
}
