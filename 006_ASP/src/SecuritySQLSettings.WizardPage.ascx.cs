/*
 * Code-behind for the SQL store wizard step. On first load it reads the database creation state
 * from the SecuritySettings wizard control and shows either the create label or the repair label.
 * A FileNotFoundException while building child controls becomes a wizard message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class modules_security_usercontrols_wizard_securitysqlsettings_ascx : NAMUserControl, IWizardPage
{
    public System.Web.UI.WebControls.WebControl Next
    {
        get
        {
            return NextStep;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
            return;

        SecuritySettingsWizard sw = (SecuritySettingsWizard)Wizard1.FindControl("SecuritySettings");
        int configState = sw.DBCreationState;

        // A state of 2 shows only the repair label; any other value shows only the create label.
        lblCreateNewDatabase.Visible = configState != 2;
        lblRepairDatabase.Visible = configState == 2;
    }

    protected override void CreateChildControls()
    {
        try
        {
            base.CreateChildControls();
        }
        catch (FileNotFoundException)
        {
            SecurityWizard.DisplayMessage(this, WizardMessages.SqlStoreRequirementsFailed);
        }
    }
}
