/*
 * Code-behind for the SMTP store step of the security wizard. It exposes its NextStep control to
 * the wizard through IWizardPage.Next, and turns a FileNotFoundException thrown while building
 * child controls into a wizard message instead of a failed page.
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

public partial class modules_security_usercontrols_wizard_securitysmtpsettings_ascx : NAMUserControl, IWizardPage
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

    }

    protected override void CreateChildControls()
    {
        try
        {
            base.CreateChildControls();
        }
        catch (FileNotFoundException)
        {
            SecurityWizard.DisplayMessage(this, WizardMessages.SMTPStoreRequirementsFailed);
        }
    }
}
